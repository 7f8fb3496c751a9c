/*
 * Hands out the program's standard icons, each taken straight from the system icon set on every
 * read.
 */
using System.Drawing;

namespace Perception.Common
{
    /// <summary>The program's standard icons.</summary>
    public static class StandardIcons
    {
        public static Icon Perception { get { return SystemIcons.Application; } }
        public static Icon VistaInformation { get { return SystemIcons.Information; } }
    }
}
