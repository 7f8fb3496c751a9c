/*
 * Defines a templated control whose default style is keyed by its own type and which exposes
 * read-only text that only the constructor can set. StaticText stays empty when the parameterless
 * constructor is used.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public class WaterMark : Control
    {
        static WaterMark()
        {
            DefaultStyleKeyProperty.OverrideMetadata( typeof( WaterMark ),
                new FrameworkPropertyMetadata( typeof( WaterMark ) ) );
        }

        private string staticText = string.Empty;

        public WaterMark()
        {
        }

        public WaterMark(string text):this()
        {
            staticText = text;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        public string StaticText
        {
            get { return staticText; }
        }
    }
}
