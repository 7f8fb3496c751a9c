// Stand-in for the engine's COM type library PerceptionCommon: the enumeration AmplifierType with the members the program uses.
namespace PerceptionCommon
{
    [System.Flags]
    public enum AmplifierType
    {
        AMP_NOT_APPLICABLE = 1,
        ATYPE_AN_8IN1OUT = 2,
        ATYPE_QB23 = 3,
        ATYPE_QB7507 = 4,
        ATYPE_QBD401 = 5,
        CANOI = 6,
        CLS = 7,
        Charge = 8,
        DIFF = 9,
        FREQUENCY = 10,
        FieldCurrent = 11,
        IEPE = 12,
        INDUCTIVE = 13,
        QUARTER_BRIDGE = 14,
        Standard = 15,
        Strain = 16,
        TC = 17,
        ThermoCouple = 18,
        AmplifierType_PT100 = 0x400,
        AmplifierType_S = 0x200,
        AmplifierType_V = 0x100,
    }
}
