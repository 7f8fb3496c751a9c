/*
 * Defines the regions of a workbench file as flags, plus a converter that maps a region value to a
 * description naming its store and stream, and back again. ConvertTo builds both names from the
 * enum's text, and ConvertFrom reuses it to match a description's store against each defined
 * value.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Perception.Interfaces.Attributes;

namespace Perception
{
    /// <summary>
    /// The regions of a workbench (NSS) file. Each region converts to its storage and stream names
    /// (NssRegionDescriptionAttribute); combined flags name one store and stream.
    /// </summary>
    [Flags]
    [TypeConverter(typeof(NssRegionConverter))]
    public enum NssRegion
    {
        None = 0,
        AcquisitionSetup = 0x1,
        Metric = 0x2,
        Section = 0x4,
        Relief = 0x8,
        eNssRegionGlobalSettings = 0x10,
        eNssRegionReportTemplateInfo = 0x20,
        /// <summary>
        /// The union of all six flags above: 0x1 | 0x2 | 0x4 | 0x8 | 0x10 | 0x20 = 0x3F.
        /// </summary>
        eAllExceptData = 0x3F,
    }

    /// <summary>Converts NssRegion values to and from their storage/stream description.</summary>
    public class NssRegionConverter : EnumConverter
    {
        public NssRegionConverter() : base(typeof(NssRegion))
        {
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(NssRegionDescriptionAttribute) || base.CanConvertTo(context, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(NssRegionDescriptionAttribute) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(NssRegionDescriptionAttribute) && value is NssRegion)
            {
                // Combined flags that are not a defined member join their names: AcquisitionSetup
                // | Metric gives "AcquisitionSetup_Metric", stored as stream
                // "AcquisitionSetup_Metric.data"; 0x3F gives "eAllExceptData".
                string name = ((NssRegion)value).ToString().Replace(", ", "_");
                return new NssRegionDescriptionAttribute(name, name + ".data");
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>A description converts back to the region whose store it names; other stores give null.</summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var description = value as NssRegionDescriptionAttribute;
            if (description == null)
                return base.ConvertFrom(context, culture, value);
            // Only defined members are tried, so a store naming an undefined combination such as
            // "AcquisitionSetup_Metric" matches nothing; the match ignores case.
            foreach (NssRegion region in Enum.GetValues(typeof(NssRegion)))
            {
                // None is skipped, so a "None" store also ends in null.
                if (region == NssRegion.None)
                    continue;
                var own = (NssRegionDescriptionAttribute)ConvertTo(context, culture, region, typeof(NssRegionDescriptionAttribute));
                if (string.Equals(own.Store, description.Store, StringComparison.OrdinalIgnoreCase))
                    return region;
            }
            return null;
        }
    }
}
