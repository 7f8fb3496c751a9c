/*
 * Vertical cursor named "Play" that adds nothing to VerticalCursor except cloning itself as a
 * fresh instance.
 */
using System.Windows;

namespace PRIROLOR.Platform.Presentation.Contour
{
    internal class PlayCursor : VerticalCursor, IPlayCursor
    {
        public PlayCursor() :
            base("Play")
        {
        }

        protected override ICursor OnClone()
        {
            return new PlayCursor();
        }
    }
}
