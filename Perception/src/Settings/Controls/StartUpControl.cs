using System;

namespace Perception.Settings.Controls
{
    /// <summary>The editor of the StartUp page: the start dialog and the quick-start workbench.</summary>
    internal class StartUpControl : SettingsPanel
    {
        public StartUpControl()
        {
            AddCheck("ShowStartDialog", "Show the start dialog");
            AddCheck("UseQuickStart", "Start with the quick-start workbench");
            AddButton("NewQuickStartFile", "Use the current workbench for quick start", (s, e) =>
            {
                CreateNewQuickStartFile = true;
                NewQuickStartFileCreationDate = DateTime.Now;
            });
            Setting_ShowStartDialog = Perception.Properties.Settings.Default.AskForPerceptionStartSelection;
            Setting_UseQuickStart = Perception.Properties.Settings.Default.UseQuickStart;
        }

        internal bool Setting_ShowStartDialog { get { return GetBool("ShowStartDialog"); } set { SetBool("ShowStartDialog", value); } }
        internal bool Setting_UseQuickStart { get { return GetBool("UseQuickStart"); } set { SetBool("UseQuickStart", value); } }

        /// <summary>Set when the user asked for the current workbench to become the quick-start file.</summary>
        internal bool CreateNewQuickStartFile { get; set; }

        /// <summary>The date the new quick-start file carries.</summary>
        internal DateTime NewQuickStartFileCreationDate { get; set; } = DateTime.Now;
    }
}
