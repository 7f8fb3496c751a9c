/*
 * Text box that reports when editing should end: Return or Tab raise CloseKeyPressed with accept
 * true, while Escape and losing focus raise it with accept false. The handlers are attached in the
 * constructor and detached by Dispose, after which these notifications stop.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;


namespace PRIROLOR.Platform.Presentation.Contour
{
    public class IntermediateTextBox : TextBox, IDisposable
    {
        private bool disposed;

        public IntermediateTextBox()
        {
            LostFocus += OnLostFocus;
            PreviewKeyDown += OnPreviewKeyDown;
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            DebugSettings.TraceVerbose("IntermediateTextBox.OnLostFocus");
            NotifyCloseKeyPressed(false);
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // RETURN or TAB -> accept, others -> reject the context
            if (e.Key == Key.Return || e.Key == Key.Tab || e.Key == Key.Escape)
            {
                DebugSettings.TraceVerbose($"IntermediateTextBox.OnPreviewKeyDown {e.Key}");
                NotifyCloseKeyPressed(e.Key == Key.Return || e.Key == Key.Tab);
            }
        }

        public delegate void CloseKeyPressedEventHandler(object sender, CloseKeyPressedEventArgs e);

        public event CloseKeyPressedEventHandler CloseKeyPressed;

        private void NotifyCloseKeyPressed(bool acceptContext)
        {
            DebugSettings.TraceVerbose($"IntermediateTextBox.NotifyCloseKeyPressed() accept={acceptContext}");
            CloseKeyPressed?.Invoke(this, new CloseKeyPressedEventArgs(acceptContext));
        }

        public void Dispose()
        {
            DebugSettings.TraceVerbose("IntermediateTextBox.Dispose()");

            // Only the first call detaches the handlers; later calls return at once.
            if (disposed)
                return;
            disposed = true;

            LostFocus -= OnLostFocus;
            PreviewKeyDown -= OnPreviewKeyDown;
        }
    }
}
