// Stand-in for the engine's COM type library PerceptionCommon: the enumeration SensorLinearizationType with the members the program uses.
namespace PerceptionCommon
{
    public enum SensorLinearizationType
    {
        Characteristic = MultiLinearSegment,
        FactoryCalibration = 2,
        Interpolation = 3,
        LinType_None = 4,
        Linear = Standard,
        LinearizationNone = Standard,
        LinearizationTwoPoint = 7,
        MultiLinearSegment = 8,
        NO_LIN = 9,
        NoScaling = 10,
        Parabola = 11,
        Polynomial = 12,
        SLT_None = 13,
        SLT_Polynomial = 14,
        SLT_Tabular = 15,
        SensLinearizationTypePolynomial = 16,
        SensorLinearizationTypeInterpolationLinear = Standard,
        SensorLinearizationTypePolynomialWithTransferPointsLinear = 18,
        Standard = 19,
        TwoPointLinear = 20,
        eLIN_TYPE_INVALID = 21,
        eLIN_TYPE_POLYNOMIAL = Polynomial,
        eSensorLinearizationType_None = Standard,
        eSensorLinearizationType_User = 24,
        Sensor_Lin_Type_Linear = 25,
        Sensor_Lin_Type_ZeroSens = 26,
    }
}
