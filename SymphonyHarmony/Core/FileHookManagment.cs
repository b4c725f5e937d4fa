/*
 * Looks up a logical name through SysRoutines.s_getlog. When the logical has a value, that value
 * is treated as a .NET type name: the code finds that type's instance constructor taking a single
 * int and calls it with the channel number. HookClassAssigned reports whether that construction
 * succeeded. LogBinding maps a 255-character alpha descriptor over a 256-byte LogBufferHolder so
 * that the routine can write the value into it.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Symphony.Core;
using Synergex.SynergyDE;
using _NS_SymphonyHarmony;

namespace Symphony.Harmony.Core
{
	public partial class FileHookManagment
	{
		private bool mHookClassAssigned;

		public FileHookManagment([In] int channel)
		{
			var logBuffer = default(LogBufferHolder);
			var logContext = new LogContext(ref logBuffer);
			int hlen = 0;

			mHookClassAssigned = false;

			// hlen receives the length of the returned value. Zero means the logical is not set,
			// and no hook is loaded.
			SysRoutines.s_getlog(Literals.AlphaLiteral89, logContext.Binding.logValue, IntegerDesc.WrapDesc(ref hlen));

			// Harmony is using an IO Hook so let's try and load it
			if (hlen != 0)
			{
				// RelRange(1, hlen) keeps only the returned characters, so trailing buffer content
				// is not part of the type name.
				Type lclIohookObj = Type.GetType(logContext.Binding.logValue.RelRange(1, hlen).ToString());

				if (lclIohookObj == null)
					throw new DataException("HARMONY-NOIOHOOK", (Literals.AlphaLiteral90 + SysRoutines.f_atrim(logContext.Binding.logValue)).ToString());

				try
				{
					System.Reflection.TypeInfo lclIOhookTypeInfo = lclIohookObj.GetTypeInfo();
					if (lclIOhookTypeInfo != null)
					{
						// First() throws when no matching constructor exists. That exception and
						// any thrown by the constructor itself are rethrown below as a
						// HARMONY-NOIOHOOK DataException.
						System.Reflection.ConstructorInfo lclConstInfo = (from i in lclIOhookTypeInfo.DeclaredConstructors
																		  where !i.IsStatic && i.GetParameters().Length == 1 && i.GetParameters()[0].ParameterType == typeof(int)
																		  select i).First();
						object lclInst = lclConstInfo.Invoke(new object[] { channel });
						mHookClassAssigned = true;
					}
				}
				catch (Exception ex)
				{
					throw new DataException("HARMONY-NOIOHOOK", "Unable to assign IO Hook class: " + ex.Message);
				}
			}
		}

		public bool HookClassAssigned
		{
			get { return mHookClassAssigned; }
		}

		private sealed class LogContext
		{
			public LogBinding Binding;

			public LogContext(ref LogBufferHolder holder) => Binding = new LogBinding(ref holder.Buffer);
		}

		public sealed partial class LogBinding
		{
			public AlphaDesc logValue;
			private nint basePointer;

			[SpecialName]
			public static void InitializeLogStatics()
			{
			}

			public LogBinding(ref LogBuffer ptr)
			{
				nint bufferPointer = SysUtil2.MakePtr<LogBuffer>(ref ptr);
				logValue = new AlphaDesc(bufferPointer, 0, 255);
				basePointer = bufferPointer;
				InitializeLogBuffer(0, 256, 3);
			}

			public unsafe void InitializeLogBuffer(int pos, int len, int flg) =>
				SysRoutines.init((nint)((byte*)basePointer + pos), SysUtil2.MakePtr<LogBufferTemplate>(ref LogBufferDefaults), pos, len);
		}

		[StructLayout(LayoutKind.Explicit, Size = 256)]
		private struct LogBufferHolder
		{
			[FieldOffset(0)]
			public LogBuffer Buffer;
		}
	}
}
