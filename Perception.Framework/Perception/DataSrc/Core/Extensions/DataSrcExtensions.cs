using System.Drawing;
using System.Reflection;
using RecordingInterface;

namespace Perception.DataSrc.Core.Extensions
{
    /// <summary>What the program reads from a data source beyond its interface.</summary>
    public static class DataSrcExtensions
    {
        /// <summary>
        /// The colour the data source is drawn in: its PrimaryColor (a Color, or an OLE colour,
        /// which is BGR ordered). False and Color.Empty when it has none.
        /// </summary>
        public static bool GetPrimaryColor(this IDataSrc dataSrc, out Color color)
        {
            color = Color.Empty;
            PropertyInfo property = dataSrc?.GetType().GetProperty("PrimaryColor", BindingFlags.Public | BindingFlags.Instance);
            object value = property?.GetValue(dataSrc);
            if (value is Color)
                color = (Color)value;
            else if (value is int || value is uint)
                color = ColorTranslator.FromOle(unchecked((int)System.Convert.ToInt64(value)));
            return !color.IsEmpty;
        }
    }
}
