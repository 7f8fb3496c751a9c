/*
 * Lets WPF run inside a host that may not have a WPF Application. The first call adopts the
 * current Application or creates one, merges a shared resource dictionary and switches rendering
 * to software. Later calls return at once. RequeryCanExecute runs this setup, then queues a
 * command requery on the dispatcher.
 */
using Perception.Core.Binding;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace Perception.Controls.Generic.Helpers
{
    public class WpfInFormsHelper
    {
        public static void RequeryCanExecute()
        {
            EnableWpfInFormsApp();

            InvokeDelegate invoker = () => CommandManager.InvalidateRequerySuggested();
            _application.Dispatcher.BeginInvoke(invoker);
        }

        public static void EnableWpfInFormsApp()
        {
            // If we are executing in Perception or if it has already been called
            if (_application != null)
                return;

            _application = Application.Current;
            if (_application == null)
            {
                _application = new Application();
                // By default the last closed WPF window would end the created Application while
                // the host keeps running.
                _application.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            }
            _application.Resources.MergedDictionaries.Add(SELDAVIKSharedResourceDictionary.Instance);

            RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;
        }

        private delegate void InvokeDelegate();

        private static Application _application;
    }
}
