/*
 * Numeric identifiers for probe status sheet restrictions, running from 1 to 22 with no gaps,
 * where each unit or display setting is listed just before its choices.
 */
namespace Perception.Sheets.ProbeStatus
{



    internal enum ProbeStatusSheetRestrictionID
    {
        TemperatureUnits = 1,
        Celsius = 2,
        Fahrenheit = 3,
        Kelvin = 4,
        ShowAdvancedStatus = 5,
        OpticalPowerUnits = 6,
        dBm = 7,
        mW = 8,
        ShowHeader = 9,
        BothImageAndText = 10,
        Image = 11,
        Text = 12,
        ShowSettings = 13,
        Basic = 14,
        Advanced = 15,
        ShowHeaderButton = 16,
        ShowSettingsButton = 17,
        BothImageAndTextButton = 18,
        ImageButton = 19,
        TextButton = 20,
        BasicButton = 21,
        AdvancedButton = 22
    }

}
