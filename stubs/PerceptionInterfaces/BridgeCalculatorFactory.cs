// Stand-in for the engine's COM type library PerceptionInterfaces: the factory of the bridge calculator.
namespace PerceptionInterfaces
{
    public static class BridgeCalculatorFactory
    {
        public static BridgeCalculator Create()
        {
            return new BridgeCalculatorClass();
        }

        private class BridgeCalculatorClass : BridgeCalculator
        {
            public void CalculateAutoCalGain(double fullScaleVolt, double bridgeOutputVolt, out double gain)
            {
                gain = bridgeOutputVolt == 0.0 ? double.NaN : fullScaleVolt / bridgeOutputVolt;
            }

            public void CalculateSensitivityStrain(double activeGages, double gageFactor, double transverseRatio, out double sensitivityMicroVperV)
            {
                // Bridge output per strain: k * n / 4, for 1000 µm/m in µV/V.
                sensitivityMicroVperV = gageFactor * activeGages / 4.0 * (1.0 - transverseRatio) * 1000.0;
            }
        }
    }
}
