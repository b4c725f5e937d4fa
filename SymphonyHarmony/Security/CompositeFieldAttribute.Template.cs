/*
 * Default image for the nested parse-state block: the single I912 run sets all 912 bytes to zero,
 * with no blanks or digits.
 */
using System.Runtime.InteropServices;

namespace Symphony.Harmony.Security
{
	public sealed partial class CompositeFieldAttribute
	{
		private sealed partial class ParseDescriptors
		{
			[StructLayout(LayoutKind.Explicit, Size = 912)]
			private struct ParseStateTemplate
			{
			}

			private static ParseStateTemplate ParseStateDefaults = RecordImage.Create<ParseStateTemplate>("I912");
		}
	}
}
