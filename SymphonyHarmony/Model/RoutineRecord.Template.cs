namespace Symphony.Harmony.Model
{
	using System.Runtime.InteropServices;

	public sealed partial class RoutineRecord
	{
		[StructLayout(LayoutKind.Explicit, Size = 800)]
		private struct hz
		{
		}

		private static hz bbh = RecordImage.Create<hz>("A800");
	}
}
