/*
 * Enumerates physical units with explicit values from 0 to 45 and no gaps, grouped by quantity in
 * declaration order. Kelvin is 0, so an unset PhyscialUnits field reads as Kelvin rather than as
 * an unknown unit.
 */
namespace Perception.SensorManagement
{
    #region Definitions for Unit IDs
    /// <summary>
    /// Physical units lookup enumeration used to determine sensor units.
    /// </summary>
    internal enum PhyscialUnits
    {
        //Temperatura
        Kelvin = 0,
        /// <summary>
        /// Values are contiguous, so each member is one more than the one before it; for example,
        /// Celsius is 1 and Strain is 2.
        /// </summary>
        Celsius = 1,

        //Fuerza
        Strain = 2,
        Microstrain = 3,
        Newton = 4,
        Pound = 5,
        Kilogram_Force = 6,

        //Aceleración
        MeterPerSecondSquared = 7,
        Giga_Annum = 8,
    
        //Par de torsión
        NewtonMeterPerRadian = 9,
        NewtonMeter = 10,
        Ounce = 11,
    
        //Presión
        Pascal = 12,
        PoundforcePerSquareInch = 13,
    
        //Massa
        Kilogram = 14,
    
        //Gravedad
        GravitationalConstante = 15,
    
        //Distiancia
        Meter = 16,
        Millimeter = 17,
        Inch = 18,
    
        //Velocidad
        MeterPerSecond = 19,
        MilesPerHour = 20,
        FeetPerSecond = 21,
    
        //Ángulo
        Radians = 22,
        Degrees = 23,
    
        //Velocidad angular
        RadiansPerSecond = 24,
        RadiansPerMinute = 25,
    
        //Frecuencia
        Herz = 26,
    
        //Densidad
        GramsPerLiter = 27,
        KilogramsPerCubicMeter = 28,
    
        //Concentración
        MolPerCubicMeter = 29,
        MolPerLiter = 30,
        CubicMeterPerCubicMeter = 31,
        LiterPerLiter = 32,
    
        //FlowRate
        KilogramsPerSecond = 33,
        CubicMeterPerSecond = 34,
        CubicMeterPerHour = 35,
        GallonsPerMinute = 36,
        CubicFootPerminute = 37,
        LiterPerMinute = 38,
    
        //Humedad
        RelativeHumidity = 39,
        Percentage = 40,
    
        //Electrica
        Volts = 41,
        Volts_RMS = 42,
        Amperes = 43,
        Amperes_RMS = 44,
        /// <summary>
        /// Watts has the highest value, 45. A unit added after it without an explicit value would
        /// get 46.
        /// </summary>
        Watts = 45,
    }
    #endregion
}
