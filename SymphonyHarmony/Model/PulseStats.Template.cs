namespace Symphony.Harmony.Model
{
    public sealed partial class PulseStats
    {
        private static PulseRecord ban = RecordImage.Create<PulseRecord>("D8 I72 D30 I20");
    }
}
