// Stand-in for the engine's COM type library PerceptionInterfaces: BridgeCalculator, the amplifier gain
// calculations for bridge sensors.
namespace PerceptionInterfaces
{
    public interface BridgeCalculator
    {
        /// <summary>The gain that brings a bridge output (volts per technical unit at the nominal value) to the full scale.</summary>
        void CalculateAutoCalGain(double fullScaleVolt, double bridgeOutputVolt, out double gain);

        /// <summary>The sensitivity in µV/V per µm/m of a strain gage bridge with the active gages and gage factor (a transverse ratio aside).</summary>
        void CalculateSensitivityStrain(double activeGages, double gageFactor, double transverseRatio, out double sensitivityMicroVperV);
    }
}
