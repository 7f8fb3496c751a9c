/*
 * Assigns integer codes to sensor and conditioning variants as compile-time constants, spread over
 * 25 to 29 and 350 to 612, with no two names sharing a value. The codes form numeric blocks, often
 * a lead code followed by consecutive variants. The declaration order does not always follow
 * numeric order, and the blocks leave gaps. Within a block the numbers do not follow any physical
 * order. Code that turns these values into a wire count, range, frequency or thermocouple letter
 * therefore needs an explicit table rather than arithmetic on an offset.
 */
using System;

namespace Perception.SensorManagement
{
    #region Constant words corresponding to the known sensor types for SELDAVIK

    internal static class SELDAVIKSensorTypes
    {
        // 3-Leiter-Viertelbruecke
        internal const int IDS_3Leiter = 25;
        // 4-Leiter-Viertelbruecke
        internal const int IDS_4Leiter = 26;

        internal const int IDS_2Leiter = 27;

        internal const int IDS_5Leiter = 28;

        internal const int IDS_6Leiter = 29;

        internal const int IDS_VoBr = 350;  // "Vollbruecke"
        internal const int IDS_HaBr = 351;  // "Halbbruecke"
        internal const int IDS_VIERTELBR = 352;  //"Viertelbruecke"
        internal const int IDS_DMS_VOLL = 353;  // "PC03_DMS_Vollbrücke"
        internal const int IDS_DMS_HALB = 354;  // "PC03_DMS_Halbbrücke"
        internal const int IDS_DMS_VIERTEL = 355;  // "PC03_DMS_Viertelbrücke"
        internal const int IDS_IND_VOLL = 356;  // "PC03_Ind_Vollbrücke"
        internal const int IDS_IND_HALB = 357;  // "PC03_Ind_Halbbrücke"
        internal const int IDS_LOW_VOLL = 358;  // "LowOhm_Vollbrücke"
        internal const int IDS_LOW_HALB = 359;  // "LowOhm_Halbbrücke"
        internal const int IDS_HIGH_VOLL = 360;  // "HighOhm_Vollbrücke"
        internal const int IDS_HIGH_HALB = 361;  // "HighOhm_Halbbrücke"

        internal const int IDS_DMS_VOLL_120 = 362;  // "PC03_DMS_Vollbrücke_120"
        internal const int IDS_DMS_VOLL_350 = 363;  // "PC03_DMS_Vollbrücke_350"

        internal const int IDS_DMS_VOLL_700 = 364;  // "PC03_DMS_Vollbrücke_700"
        internal const int IDS_DMS_HALB_120 = 365;  // "PC03_DMS_Halbbrücke_120"
        internal const int IDS_DMS_HALB_350 = 366;  // "PC03_DMS_Halbbrücke_350"
        internal const int IDS_DMS_HALB_700 = 367;  // "PC03_DMS_Halbbrücke_700"

        /// <summary>
        /// The 120, 350 and 700 variants sit at 368 to 370, but the 1000 and user variants with the
        /// same name prefix sit at 376 and 377, after the IDS_3L_VIERTEL block. A range test over
        /// 368 to 377 therefore takes in both name groups.
        /// </summary>
        internal const int IDS_4L_VIERTEL_120 = 368;  // "PC03_3L_Viertelbr_120"
        internal const int IDS_4L_VIERTEL_350 = 369;  // "PC03_3L_Viertelbr_350"
        internal const int IDS_4L_VIERTEL_700 = 370;  // "PC03_3L_Viertelbr_700"

        internal const int IDS_3L_VIERTEL_120 = 371;  // "PC03_ 4L_Viertelbr_120"
        internal const int IDS_3L_VIERTEL_350 = 372;  // "PC03_ 4L_Viertelbr_350"
        internal const int IDS_3L_VIERTEL_700 = 373;  // "PC03_ 4L_Viertelbr_700"
        internal const int IDS_3L_VIERTEL_1000 = 374;  // "PC03_ 4L_Viertelbr_1000"
        internal const int IDS_3L_VIERTEL_USER = 375;  // "PC03_ 4L_Viertelbr_Vref"

        internal const int IDS_4L_VIERTEL_1000 = 376;  // "PC03_3L_Viertelbr_1000"
        internal const int IDS_4L_VIERTEL_USER = 377;  // "PC03_3L_Viertelbr_Vref"

        internal const int IDS_LVDT = 380;  // "Induktiver Aufnehmer"

        internal const int IDS_POTI = 385;  // "Poti"
        internal const int IDS_TORQUE1 = 386;  // "Drehmoment 1"
        internal const int IDS_SPEED1 = 387;  // "Drehzahl 1"
        internal const int IDS_TURNANGLE = 388;  // "Drehwinkel"
        /// <summary>
        /// Value 389 is unassigned, so the torque and speed codes from 386 to 400 are not one
        /// unbroken range.
        /// </summary>
        internal const int IDS_TORQUE2 = 390;  // "Drehmoment 2"
        internal const int IDS_SPEED2 = 391;  // "Drehzahl 2"
        internal const int IDS_TORQUESTATE = 392;  // "Moment Status"
        internal const int IDS_POWER = 393;  // "Leistung"
        internal const int IDS_TORQUE_SPEED1 = 394;  // "Drehmoment und Drehzahl 1"
        internal const int IDS_TORQUE_SPEED2 = 395;  // "Drehmoment und Drehzahl 2"
        internal const int IDS_TORQUE1_TURNANGLE = 396;  // "Drehmoment 1 und Drehwinkel"
        internal const int IDS_ROTORTEMPERATURE = 397;  // "Rotortemperatur"
        internal const int IDS_POWER_ROTORTEMPERATURE = 398;  // "Leistung und Rotortemp."
        internal const int IDS_TORQUE_SPEEDSTATE = 399;  // "Drehmoment Drehzahl Status"
        internal const int IDS_SPEED1_TURNANGLE = 400;  // "Drehzahl 1 und Drehwinkel"

        internal const int IDS_DCVo = 420;  // "PC04_DC_Volt"
        internal const int IDS_DCAm = 421;  // "PC04_DC_Ampere"
        internal const int IDS_2_TRANSMIT = 422;  // "2_Transmit"

        /// <summary>
        /// The range variants from 425 to 436 are not in order of range: 10V is 426, 2V is 428, 60V
        /// is 433 and 1V is 434.
        /// </summary>
        internal const int IDS_DC75MV = 425;  // "PC04_DC_75mV"
        internal const int IDS_DC10V = 426;  // "PC04_DC_10V"
        internal const int IDS_DC20MA = 427;  // "PC04_DC_20mA"
        internal const int IDS_DC2V = 428;  // "PC04_DC_2V"
        internal const int IDS_DC0V1 = 429;  // "PC04_DC_0,1V"
        internal const int IDS_DCUSER = 430;  // "PC04_DC_Vsens"
        internal const int IDS_TF = 431;  // "Transformer"
        internal const int IDS_DC = 432;  // "PC04_DC"
        internal const int IDS_DC60V = 433;  // "PC04_DC_60V"
        internal const int IDS_DC1V = 434;  // "PC04_DC_1V"
        internal const int IDS_DC4_20MA = 435;  // "PC04_DC_4_20mA"
        internal const int IDS_DC2000MA = 436;  // "PC04_DC_2000mA"

        internal const int IDS_Thermo = 449;  // "Thermocouple"
        /// <summary>
        /// Thermocouple letters run J, K, T, S, B, E, R, N, C from 450 to 458. That order differs
        /// from TemperatureType (B is 1, E is 2, J is 3) and from ThermoCoupleTypeTeds (B is 0).
        /// For example, IDS_ThmB minus 449 gives 5, while TemperatureType.B is 1, so subtraction
        /// cannot convert between them.
        /// </summary>
        internal const int IDS_ThmJ = 450;   //J
        internal const int IDS_ThmK = 451;   //   K
        internal const int IDS_ThmT = 452;
        internal const int IDS_ThmS = 453;
        internal const int IDS_ThmB = 454;
        internal const int IDS_ThmE = 455;
        internal const int IDS_ThmR = 456;
        internal const int IDS_ThmN = 457;
        internal const int IDS_ThmC = 458;


        internal const int IDS_Resi = 475;  // "Resistance"
        internal const int IDS_500_OHM = 476;  // "PC04_Resi_500Ohm"
        internal const int IDS_5000_OHM = 477;  // "PC04_Resi_5kOhm"
        internal const int IDS_2500_OHM = 478;  // "PC04_Resi_2500Ohm"
        internal const int IDS_50_OHM = 479;  // "PC04_Resi_50Ohm"

        /// <summary>
        /// PT codes run 10, 100, 500, 1000, 2000 from 500 to 504. TemperatureType instead puts
        /// PT1000 (11) before PT500 (12), so the two do not line up by offset.
        /// </summary>
        internal const int IDS_PT10 = 500;  // "PC04_PT10"
        internal const int IDS_PT100 = 501;  // "PC04_PT100"
        internal const int IDS_PT500 = 502;  // "PC04_PT500"
        internal const int IDS_PT1000 = 503;  // "PC04_PT1000"
        internal const int IDS_PT2000 = 504;  // "PC04_PT2000"
        /// <summary>
        /// IDS_ThmI, at 510, lies outside the 449 to 458 thermocouple block, so a range test over
        /// that block does not include it.
        /// </summary>
        internal const int IDS_ThmI = 510;

        internal const int IDS_Freq = 520;  // "Frequency"
        internal const int IDS_FuD = 521;  // "Frq_from_DC"
        internal const int IDS_2P1F = 522;  // "2_Pulse_1_Freq"
        internal const int IDS_2P2F = 523;  // "2_Pulse_2_Freq"
        internal const int IDS_DURATION = 524;  // "Pulse_Duration"

        internal const int IDS_Cnt = 525;  // "Counter"
        internal const int IDS_kCnt = 526;  // "kCounter"
        internal const int IDS_PWM = 527;  // "PWM"
        internal const int IDS_DigIO16 = 528;  // "16kHz_Impulse_Duration"
        /// <summary>
        /// Frequency variants from 530 to 538 are not in order of frequency: 2kHz is 530, 1MHz is
        /// 533, 1kHz is 536 and 500kHz is 538.
        /// </summary>
        internal const int IDS_FREQ_2KHZ = 530;
        internal const int IDS_FREQ_20KHZ = 531;
        internal const int IDS_FREQ_200KHZ = 532;
        internal const int IDS_FREQ_1MHz = 533;
        internal const int IDS_FREQ_100kHz = 534;
        internal const int IDS_FREQ_10kHz = 535;
        internal const int IDS_FREQ_1kHz = 536;
        internal const int IDS_FREQ_2MHZ = 537;
        internal const int IDS_FREQ_500KHZ = 538;


        internal const int IDS_DTRON_0p1 = 550;  // "PC02_Deltatron 0,1nC"
        internal const int IDS_DTRON_1p0 = 551;  // "PC02_Deltatron 1,0nC"
        internal const int IDS_DTRON_10 = 552;  // "PC02_Deltatron 10nC"

        /// <summary>
        /// Value 555 stands apart from 550 to 552, and 553 and 554 are unassigned.
        /// </summary>
        internal const int IDS_DELTATRON = 555;  // "Deltatron"

        internal const int IDS_LADUNG = 570;  // "Charge"
        internal const int IDS_Q_0p1NC = 571;  // "PC02_Q_0,1nC"
        internal const int IDS_Q_1NC = 572;  // "PC02_Q_1nC"
        internal const int IDS_Q_10NC = 573;  // "PC02_Q_10nC"
        internal const int IDS_Q_100NC = 574;  // "PC02_Q_100nC"

        internal const int IDS_SSI = 580;  // "PC02_SSI"
        internal const int IDS_Time = 581;  // "PC02_Time"
        internal const int IDS_Pressure = 582;  // "PC05_Measurement Range"
        internal const int IDS_noAP = 599;  // "Applikation nicht vorinstalliert"

        /// <summary>
        /// These codes, 539 to 541, are declared after 599 but follow the 530 to 538 frequency
        /// block in numeric order.
        /// </summary>
        internal const int IDS_XPWM_PWM = 539;
        internal const int IDS_XPWM_PULSEWIDTH = 540;
        internal const int IDS_XPWM_PERIOD = 541;

        /// <summary>
        /// Values 590 and 591 are declared here, out of numeric sequence with the constants around
        /// them.
        /// </summary>
        internal const int IDS_IND_INCREMENTAL = 590;
        internal const int IDS_IND_FREQ = 591;

        // AP43, PC43
        internal const int IDS_CurrentProbe = 601;
        /// <summary>
        /// Codes 601 to 603 are declared before 600. The probe codes then continue from 604 to 611
        /// and end with 612, so every value from 600 to 612 is used.
        /// </summary>
        internal const int IDS_ACVo = 602;
        internal const int IDS_ACAm = 603;

        internal const int IDS_VoltageProbe_PAS_SE = 600;
        internal const int IDS_VoltageProbe_PAS_SE_ISO = 604;
        internal const int IDS_VoltageProbe_PAS_SE_ISO_XT = 605;
        internal const int IDS_VoltageProbe_PAS_DIFF = 606;
        internal const int IDS_VoltageProbe_ACT_DIFF = 607;
        internal const int IDS_VoltageProbe_Current = 608;
        internal const int IDS_Voltage_Transformer = 609;
        internal const int IDS_VoltageProbe_PAS_DIFF_SAFETY_EARTHED = 610;
        internal const int IDS_VoltageProbe_PAS_FLOATING_DIFF = 611;

        internal const int IDS_ResistanceSensor_RTD = 612;

    }
    #endregion
}
