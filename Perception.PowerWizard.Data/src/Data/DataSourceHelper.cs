/*
 * Reads the current value of a named data source from the shared data manager pool and converts it
 * to a boolean or a double. Both public readers first call GetDataSrc, which returns null when any
 * link in the lookup is missing. They then turn a missing source or value into false or NaN rather
 * than throwing. Conversion depends on the source's declared data type.
 */
using System;
using RecordingInterface;

namespace Perception.PowerWizard.Data
{
    public class DataSourceHelper
    {
        /// <summary>
        /// Boolean sources are true for the text True or Yes in any case, or for any nonzero
        /// number. Float sources are true when they parse to a nonzero number. Every other type,
        /// and text that fails to parse, gives false; for example a float of 0.0 gives false and
        /// 2.5 gives true.
        /// </summary>
        public static bool GetBooleanDataSourceValue(string dssName)
        {
            IDataSrc ds = GetDataSrc(dssName);
            if (ds == null) return false;

            object oValue = ds.Value;
            if (oValue == null) return false;

            var dt = ds.DataType;
            string valueText = oValue.ToString();

            if (dt == DataSourceDataType.enumBoolean)
            {
                if (valueText.Equals("True", StringComparison.OrdinalIgnoreCase)) return true;
                if (valueText.Equals("Yes", StringComparison.OrdinalIgnoreCase)) return true;
                double result;
                if (double.TryParse(valueText, out result))
                {
                    return (result != 0.0);
                }
                return false;
            }
            else if (dt == DataSourceDataType.enumFloat)
            {
                double result;
                if (double.TryParse(valueText, out result))
                {
                    return (result != 0.0);
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// An unknown name gives NaN with empty units; otherwise both value and units come from
        /// GetValueAsDouble.
        /// </summary>
        public static double GetDoubleDataSourceValue(string dssName, out string units)
        {
            units = string.Empty;
            IDataSrc ds = GetDataSrc(dssName);
            if (ds == null) return double.NaN;
            object oValue = ds.Value;
            return GetValueAsDouble(ds, oValue, out units);
        }

        public static double GetValueAsDouble(IDataSrc dataSource, object oValue, out string units)
        {
            units = string.Empty;
            if (oValue == null)
            {
                return double.NaN;
            }
            if (dataSource == null)
            {
                return double.NaN;
            }
            var dt = dataSource.DataType;
            if (dt == DataSourceDataType.enumBoolean)
            {
                Double Result;
                if (Double.TryParse(oValue.ToString(), out Result))
                {
                    return Result;
                }
                else
                {
                    return double.NaN;
                }
            }
            else if (dt == DataSourceDataType.enumFloat)
            {
                units = dataSource.YUnit;
                return GetDouble(oValue);
            }
            else
            {
                double Result;
                if (double.TryParse(oValue.ToString(), out Result))
                {
                    return Result;
                }
                else
                {
                    return double.NaN;
                }
            }
        }

        private static IDataSrc GetDataSrc(string dssName)
        {
            DataSrcManager.DataManager dm = Perception.Common.DataManagerWrapper.DataManager;
            if (dm == null) return null;
            DataSrcManager.PoolEntries entries = dm.PoolEntries;
            if (entries == null) return null;
            // Checking EntryExists first means an unknown name returns null without indexing the
            // pool by a missing key.
            if (!entries.EntryExists(dssName)) return null;
            DataSrcManager.PoolEntry entry = entries[dssName];
            if (entry == null) return null;
            return entry.DataSource;
        }

        /// <summary>
        /// Any conversion failure, such as non-numeric text or overflow, is swallowed and reported
        /// as NaN.
        /// </summary>
        private static double GetDouble(object BoxedResult)
        {
            if (BoxedResult == null) return double.NaN;
            try
            {
                return Convert.ToDouble(BoxedResult);
            }
            catch
            {
            }
            return double.NaN;
        }
    }
}
