/*
 * Holds two optional colours, two prefixes and a result string, set once through the constructor
 * and read back through get-only properties, so an instance cannot change after it is built.
 */
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    internal class FormattedDiff
    {
        private readonly Color? color1;
        private readonly string prefix1;
        private readonly Color? color2;
        private readonly string prefix2;
        private readonly string result;
        /// <summary>
        /// Each argument is stored as passed, with no checks, so null prefixes, result or colours
        /// come back unchanged from the properties.
        /// </summary>
        public FormattedDiff(Color? color1, string prefix1, Color? color2, string prefix2, string result)
        {
            this.color1 = color1;
            this.color2 = color2;
            this.prefix1 = prefix1;
            this.prefix2 = prefix2;
            this.result = result;
        }
        public Color? Color1
        {
            get { return color1; }
        }
        public string Prefix1
        {
            get { return prefix1; }
        }
        public Color? Color2
        {
            get { return color2; }
        }
        public string Prefix2
        {
            get { return prefix2; }
        }
        public string Result
        {
            get { return result; }
        }
    }
}
