/*
 * Turns each processing request for a display, files or recordings into a modal dialog titled
 * Automation whose text names what was asked. ShowProgress stores the requested state in
 * ProgressShown on the single shared instance.
 */
using System.Windows.Forms;
using TimeDisplayLib;

namespace Perception.Processing
{
    /// <summary>The automated processing of displays, files and recordings, and its progress window.</summary>
    public class AutomationProcess
    {
        private static readonly AutomationProcess s_instance = new AutomationProcess();

        public static AutomationProcess Instance { get { return s_instance; } }

        public bool ProgressShown { get; private set; }

        public void ShowProgress(bool show, IWin32Window owner)
        {
            ProgressShown = show;
        }

        public static void HandleProcessDisplay(ITimeDisplay display, IWin32Window owner)
        {
            // A null display gives a fixed message instead of reading Name; a display named Run1
            // gives "Processing Run1".
            Show(owner, display == null ? "No display to process." : "Processing " + display.Name);
        }

        public static void HandleDisplayPostProcessingSetup(ITimeDisplay display, IWin32Window owner)
        {
            Show(owner, display == null ? "No display to set up." : "Post processing of " + display.Name);
        }

        public static void HandleFilePostProcessingSetup(IWin32Window owner)
        {
            Show(owner, "File post processing");
        }

        /// <summary>Sets up the processing of recordings; the settings given are its previous setup.</summary>
        public static void HandleRecordingAutomatedProcessingSetup(string settings, IWin32Window owner)
        {
            // Null or empty settings are reported as not set up.
            Show(owner, string.IsNullOrEmpty(settings) ? "Automated processing of recordings: not set up." : "Automated processing of recordings: " + settings);
        }

        private static void Show(IWin32Window owner, string text)
        {
            // The using block disposes the dialog once ShowDialog returns, because closing a form
            // shown modally does not dispose it.
            using (var dialog = new Perception.Dialogs.SimpleDialog("Automation", text))
                dialog.ShowDialog(owner);
        }
    }
}
