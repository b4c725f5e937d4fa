/*
 * Checks that DebugView.Write reaches the Trace listeners only after a DebugLogging is registered
 * while SYMPHONY_DEBUG_VIEW is set, and that a write flagged always still gets through once the
 * variable is cleared. A StringWriter trace listener captures the output and is removed in
 * finally.
 */
using System;
using System.Diagnostics;
using System.IO;
using Symphony.ConductorWPF;
using Symphony.Core;
using Xunit;

namespace Symphony.Tests
{
	public class DebugViewTests
	{
		[Fact]
		public void WritesAreLoggedWhenTheSwitchIsOnAndOnlyDoAlwaysOnesWhenItIsOff()
		{
			var output = new StringWriter();
			var listener = new TextWriterTraceListener(output);
			Trace.Listeners.Add(listener);
			try
			{
				Environment.SetEnvironmentVariable("SYMPHONY_DEBUG_VIEW", "1");
				// A null registration leaves writes unlogged even with the variable set.
				DebugView.RegisterDebugLogging(null);
				DebugView.Write("before registration");
				DebugView.RegisterDebugLogging(new DebugLogging());
				DebugView.Write("switched on");

				Environment.SetEnvironmentVariable("SYMPHONY_DEBUG_VIEW", null);
				DebugView.RegisterDebugLogging(new DebugLogging());
				DebugView.Write("switched off");
				DebugView.Write("always", true);
			}
			finally
			{
				Trace.Listeners.Remove(listener);
			}
			Assert.Equal("switched on" + Environment.NewLine + "always" + Environment.NewLine, output.ToString());
		}
	}
}
