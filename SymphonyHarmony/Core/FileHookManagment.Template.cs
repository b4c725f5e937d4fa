/*
 * Declares a 256-byte log buffer layout and a private template, whose default image
 * RecordImage.Create builds from "A255 I1" (255 + 1 = 256 bytes).
 */
using System.Runtime.InteropServices;

namespace Symphony.Harmony.Core
{
	public partial class FileHookManagment
	{
		[StructLayout(LayoutKind.Explicit, Size = 256)]
		public struct LogBuffer
		{
		}

		[StructLayout(LayoutKind.Explicit, Size = 256)]
		private struct LogBufferTemplate
		{
		}

		private static LogBufferTemplate LogBufferDefaults = RecordImage.Create<LogBufferTemplate>("A255 I1");
	}
}
