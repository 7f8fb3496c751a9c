/*
 * Scroll bar that starts fully transparent and fades in over 500 ms when the mouse enters it, then
 * fades out when the mouse leaves. Fades start only while both mouse buttons are released, so
 * moving in or out during a drag leaves the opacity as it is.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
namespace PRIROLOR.Platform.Presentation.Contour
{
    public class PopupScrollBar : ScrollBar
    {
        public PopupScrollBar()
        {
            Opacity = 0;
        }
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // The property is matched by its name string, so any property named IsMouseOver
            // triggers this.
            if(e.Property.Name=="IsMouseOver" && Mouse.LeftButton == MouseButtonState.Released && Mouse.RightButton == MouseButtonState.Released)
            {
                AnimateOpasity(IsMouseOver);
            }
        }
        private void AnimateOpasity(bool visible)
        {
            Duration duration = new Duration(new TimeSpan(0, 0, 0, 0, 500));
            // The fade always starts from the fixed value 0 or 1, not from the current opacity.
            // HoldEnd keeps the final opacity once the animation completes.
            DoubleAnimation animation = visible ? new DoubleAnimation(0, 1, duration, FillBehavior.HoldEnd) : new DoubleAnimation(1, 0, duration, FillBehavior.HoldEnd);
            BeginAnimation(OpacityProperty, animation);
        }
    }
}
