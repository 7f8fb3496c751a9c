/*
 * Names manufacturer identifiers as enum members, each with an explicit integer value from 17 to
 * 105. Because every value is explicit, reordering the members does not change any number. Any int
 * casts to Manufacturers without error, but values with no member, such as 0, 72 or 90 to 95,
 * match no name. For those values Enum.IsDefined returns false and ToString returns the digits
 * instead of a name.
 */
namespace Perception.SensorManagement
{
    #region Enums

    /// <summary>
    /// Manufacturers enumeration
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <item>Bruel_And_Kjaer</item>
    /// <item>The_ModalShop_Inc</item>
    /// <item>Kistler_Instrument_Corporation</item>
    /// <item>Macro_Sensors</item>
    /// <item>Wilcoxon_Research</item>
    /// <item>Endevco_Corporation</item>
    /// <item>PCB_Piezotronics_Inc</item>
    /// <item>GRAS_Sound_And_Vibration</item>
    /// <item>Larson_Davis</item>
    /// <item>Key_Transducers_Inc</item>
    /// <item>Oceana_Sensor_Technologies</item>
    /// <item>Entek_IRD</item>
    /// <item>Scitefair_International_Inc</item>
    /// <item>National_Instruments</item>
    /// <item>SELDAVIK</item>
    /// <item>TEAC</item>
    /// <item>RION_CO</item>
    /// <item>Esensors</item>
    /// <item>Dytran_Instruments</item>
    /// <item>SincoTec</item>
    /// <item>Lebow</item>
    /// <item>Celesco</item>
    /// <item>Weed_Instrument</item>
    /// <item>Sensotec</item>
    /// <item>Watlow</item>
    /// <item>Transducer_Techniques</item>
    /// <item>Measurement_Specialties</item>
    /// <item>Fuji_Ceramics_Corp</item>
    /// <item>Telemonitor</item>
    /// <item>Lion_Precision</item>
    /// <item>LEM</item>
    /// <item>RDP_Electronics</item>
    /// <item>Sensorex</item>
    /// <item>Waycon</item>
    /// <item>AVL_List_GmbH</item>
    /// <item>Pressure_Systems</item>
    /// <item>ONO_SOKKI</item>
    /// <item>imc_Meßsysteme_GmbH</item>
    /// <item>Futek_Advanced_Sensor_Technology_Inc</item>
    /// <item>Knick_Elektron_Messgerate_GmbH_And_Co_KG</item>
    /// <item>Lorenz_Messtechnik_GmbH</item>
    /// <item>Kyowa_Electronic_Instruments_Co_Ltd</item>
    /// <item>Interface_Inc</item>
    /// <item>Sherborne_Sensors_Limited</item>
    /// <item>Metra_Mess_und_Frequenztechnik_Radebeul</item>
    /// <item>Ametek_Denmark_A_S</item>
    /// <item>Mettler_Toledo_GmbH</item>
    /// <item>MTS_Systems_Corp</item>
    /// <item>Viatran_Corporation</item>
    /// <item>Sinocera_Piezotronics_Inc</item>
    /// <item>MSC_Automotive_Ltd</item>
    /// <item>VIP_Sensors</item>
    /// <item>SENSY_SA</item>
    /// <item>Druck_Ltd</item>
    /// <item>Tokyo_Sokki_Kenkyujo_Co_Ltd</item>
    /// <item>ETAS</item>
    /// <item>BSWA_Technology_Co_Ltd</item>
    /// <item>SENSORDATA_TECHNOLOGIES_INC</item>
    /// </list>
    /// </remarks>
    internal enum Manufacturers
    {
        /// <summary>
        /// Numbering starts at 17, so default(Manufacturers), which is 0, names no member, and an
        /// unset field of this type shows as 0 rather than as any manufacturer.
        /// </summary>
        Bruel_And_Kjaer = 17,
        The_ModalShop_Inc = 18,
        Kistler_Instrument_Corporation = 19,
        Macro_Sensors = 20,
        Wilcoxon_Research = 21,
        Endevco_Corporation = 22,
        PCB_Piezotronics_Inc = 23,
        GRAS_Sound_And_Vibration = 24,
        Larson_Davis = 25,
        Key_Transducers_Inc = 26,
        Oceana_Sensor_Technologies = 27,
        Entek_IRD = 28,
        Scitefair_International_Inc = 29,
        National_Instruments = 30,
        SELDAVIK = 31,
        TEAC = 32,
        RION_CO = 33,
        Esensors = 34,
        Dytran_Instruments = 35,
        SincoTec = 36,
        Lebow = 37,
        Celesco = 38,
        Weed_Instrument = 39,
        Sensotec = 40,
        Watlow = 41,
        Transducer_Techniques = 42,
        Measurement_Specialties = 43,
        Fuji_Ceramics_Corp = 44,
        Telemonitor = 45,
        Lion_Precision = 46,
        LEM = 47,
        RDP_Electronics = 48,
        Sensorex = 49,
        Waycon = 50,
        AVL_List_GmbH = 51,
        Pressure_Systems = 52,
        ONO_SOKKI = 53,
        /// <summary>
        /// This member name contains a non-ASCII letter, so ToString and Enum.Parse use that exact
        /// spelling, and a plain ASCII spelling of the text will not parse to it.
        /// </summary>
        imc_Meßsysteme_GmbH = 54,
        Futek_Advanced_Sensor_Technology_Inc = 55,
        Knick_Elektron_Messgerate_GmbH_And_Co_KG = 56,
        Lorenz_Messtechnik_GmbH = 57,
        Kyowa_Electronic_Instruments_Co_Ltd = 58,
        Interface_Inc = 59,
        Sherborne_Sensors_Limited = 60,
        Metra_Mess_und_Frequenztechnik_Radebeul = 61,
        Ametek_Denmark_A_S = 62,
        Mettler_Toledo_GmbH = 63,
        MTS_Systems_Corp = 64,
        Viatran_Corporation = 65,
        Sinocera_Piezotronics_Inc = 66,
        MSC_Automotive_Ltd = 67,
        VIP_Sensors = 68,
        SENSY_SA = 69,
        Druck_Ltd = 70,
        Tokyo_Sokki_Kenkyujo_Co_Ltd = 71,
        /// <summary>
        /// Value 72 has no member, because the sequence jumps from 71 to 73 here.
        /// </summary>
        ETAS = 73,
        BSWA_Technology_Co_Ltd = 74,
        SENSORDATA_TECHNOLOGIES_INC = 75,
        The_Pinax_Group_Inc = 76,
        Kulite_Semiconductor_Products_Inc = 77,
        Showa_Measuring_Instruments_Co_Ltd = 78,
        CEA = 79,
        Microtech_Gefell_GmbH = 80,
        Aikoh_Engineering = 81,
        Studio_Technologies_Inc = 82,
        DEWETRON_Ges_mbH = 83,
        Natee_Sensors_GmbH = 84,
        ADCON_TELEMETRY_GmbH = 85,
        LCM_Systems_Limited = 86,
        SVANTEK_Sp_zoo = 87,
        Streamline_Automation_LLC = 88,
        NTI_AG = 89,
        /// <summary>
        /// Values 90 to 95 are unassigned, and the sequence resumes at 96.
        /// </summary>
        Ridgetop_Group_Inc = 96,
        Fenda_Technology_Ltd = 97,
        AST_Angewandte_System_Technik_GmbH = 98,
        Monitran = 99,
        Test_GmbH = 100,
        ACO_Co_LTD = 101,
        B_And_W_Sensing_Technologies = 102,
        ETH_messtechnik_gmbh = 103,
        Procter_And_Chester_Measurements_LTD = 104,
        /// <summary>
        /// A member added after this one without an explicit value would get 106, one more than the
        /// member before it.
        /// </summary>
        Head_acoustics_GmbH = 105


    }
    #endregion
}
