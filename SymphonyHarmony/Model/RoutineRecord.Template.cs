/*
 * Supplies an 800-byte default image that is all blanks, used to reset RoutineRecord data.
 */
namespace Symphony.Harmony.Model
{
	using System.Runtime.InteropServices;

	public sealed partial class RoutineRecord
	{
		[StructLayout(LayoutKind.Explicit, Size = 800)]
		private struct DefaultImage
		{
		}

		private static DefaultImage Defaults = RecordImage.Create<DefaultImage>("A800");
	}
}
