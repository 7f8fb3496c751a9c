namespace Perception
{
    /// <summary>The measurement-uncertainty sheet as other parts of the program call it.</summary>
    public interface IMU
    {
        bool DoCalculations(PageSelect pageSelect);
        bool GetPowerResults(PageSelect pageSelect, out double P, out double PRange, out double u, out double w);
        bool LoadTestData(PageSelect pageSelect, string testData);
        bool GetEfficiencyResults(EfficiencyType efficiencyType, out double P1, out double P2, out double efficiency, out double u, out double w);
    }
}
