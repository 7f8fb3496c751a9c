using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Helper class that builds tooltips
    /// </summary>
    public class ToolTipBuilder
    {
        /// <summary>
        /// A set, so duplicate lines are ignored. HashSet does not guarantee enumeration order, so
        /// lines may not appear in the order they were appended.
        /// </summary>
        private readonly HashSet<string> stringSet = new HashSet<string>();

        /// <summary>
        /// Appends the line.
        /// </summary>
        /// <param name="s">The s.</param>
        public bool AppendLine(string s)
        {
            if (string.IsNullOrEmpty(s))
                return false;

            // Returns false for null, empty or already present lines.
            return stringSet.Add(s);
        }

        public bool IsEmpty => !stringSet.Any();

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        public override string ToString()
        {
            if (!stringSet.Any())
                return string.Empty;

            var sb = new StringBuilder();

            foreach (var s in stringSet)
            {
                sb.AppendLine(s);
            }

            var result = sb.ToString();

            // ok, trim tail..
            return result.TrimEnd(new[] {'\n', '\r'});
        }
    }
}
