/*
 * Default image for the 130-byte PulseRecord: 8 '0' digits, 72 zero bytes, 30 '0' digits, then 20
 * zero bytes.
 */
namespace Symphony.Harmony.Model
{
    public sealed partial class PulseStats
    {
        private static PulseRecord Defaults = RecordImage.Create<PulseRecord>("D8 I72 D30 I20");
    }
}
