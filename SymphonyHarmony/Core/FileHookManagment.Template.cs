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
		private struct bq
		{
		}

		private static bq xs = RecordImage.Create<bq>("A255 I1");
	}
}
