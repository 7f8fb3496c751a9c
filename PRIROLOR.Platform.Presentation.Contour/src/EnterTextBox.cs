/*
 * A TextBox that pushes its text to the bound source when Return is pressed. The constructor hooks
 * PreviewKeyDown.
 */
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// TextBox that binds text when ENTER-key is pressed.
    /// </summary>
    public class EnterTextBox : TextBox
    {
        /// <summary>
        /// Constructs a EnterTextBox.
        /// </summary>
        public EnterTextBox()
            : base()
        {
            PreviewKeyDown +=
                new KeyEventHandler(OnPreviewKeyDown);
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // A plain binding on Text is tried first, then a MultiBinding. If neither exists,
                // nothing is written, but the key is still consumed.
                BindingExpression singleBind = this.GetBindingExpression(TextBox.TextProperty);
                if (singleBind != null)
                {
                    singleBind.UpdateSource();
                }
                else
                {
                    MultiBindingExpression multiBindiung = BindingOperations.GetMultiBindingExpression(this, TextBox.TextProperty);
                    if (multiBindiung != null)
                        multiBindiung.UpdateSource();
                }

                // Marking Return handled stops later KeyDown handling, including the TextBox's
                // own, from seeing that key.
                e.Handled = true;
            }
        }
    }
}
