/*
 * Checks the eDrive setup sheet through the routes the program uses. Two tests hand a named job to
 * ProgramJobTests. One stores a default ePower template through the sheet's IeDriveSetup side and
 * reads it back into ApplicationModeForm. One runs the startup action on a first and a later start
 * with stub sheets in the sheet manager. The settings and the sheet manager are shared singletons,
 * so each test records what it changes and restores it in its finally block.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Perception.Common;
using Perception.Interfaces;
using Perception.Interfaces.InfoComment;
using Perception.PowerWizard.Interfaces;
using Perception.Sheets;
using Perception.Sheets.eDrive;
using Perception.Tests.Sheets;
using Xunit;

namespace Perception.Tests.eDriveSheet
{
    using eDriveSettings = Perception.Sheets.eDrive.Settings;
    using StartAction = Perception.Sheets.eDrive.Action;

    /// <summary>
    /// What the program reaches of the eDrive sheet behind its licence check: the getting started command, the template the
    /// selection offers, the first start's layout. The panel (the Power Wizard setup editor, WPF inside) does not load under Mono.
    /// </summary>
    public class eDriveStartAndTemplateTests
    {
        [Fact]
        public void TheSheetLoadedBesideTheProgramServesItsGettingStartedCommand()
        {
            Main.ProgramJobTests.AssertJob("gettingstarted");
        }

        [Fact]
        public void TheMainWindowGivesTheSheetNoWindowAndNoEntryWhenItsLicenceIsRefused()
        {
            Main.ProgramJobTests.AssertJob("edrivelicence");
        }

        [Fact]
        public void TheSelectionOffersTheTemplateStoredThroughTheSheetAndEPowerMeterWhenNoneWasChosen()
        {
            var sheet = (eDriveSetupSheet)SheetManager.Instance.Create(typeof(eDriveSetupSheet));
            IeDriveSetup setup = sheet;
            int previous;
            // Records the stored template so the finally block can put it back, since saving
            // writes to the shared settings.
            setup.GetCurrentePowerTemplate(out previous);
            try
            {
                Assert.Equal(eDriveCallBackResult.Ok, setup.SaveDefaultePowerTemplate((int)PWTemplateType.Mains_Star));
                // Reload rereads the persisted settings, so the value read next is what the save
                // actually stored rather than an in-memory copy.
                eDriveSettings.Default.Reload();
                int stored;
                setup.GetCurrentePowerTemplate(out stored);
                // Given true and the stored template, the form starts with Mains_Star selected.
                using (var form = new ApplicationModeForm(true, (PWTemplateType)stored))
                    Assert.Equal(PWTemplateType.Mains_Star, form.GetTemplateType());

                // Without the basic power method its templates are not offered; a template never chosen is ePowerMeter.
                using (var form = new ApplicationModeForm(false, (PWTemplateType)(-1)))
                {
                    // The form has exactly one list box, and its items are the offered templates.
                    var offered = form.Controls.OfType<ListBox>().Single().Items.Cast<PWTemplateType>().ToList();
                    Assert.DoesNotContain(PWTemplateType.Basic_Mains, offered);
                    Assert.DoesNotContain(PWTemplateType.Basic_eMachine, offered);
                    Assert.Equal(PWTemplateType.ePowerMeter, form.GetTemplateType());
                }
            }
            finally
            {
                setup.SaveDefaultePowerTemplate(previous);
                SheetManager.Instance.Destroy(sheet);
            }
        }

        [Fact]
        public void OnTheFirstStartTheSheetStaysAloneWithTheInfoSheetsHiddenAndLaterStartsKeepTheSheets()
        {
            bool firstTime = eDriveSettings.Default.FirstTimeStarted;
            var program = new TestProgram(UserMode.Normal);
            var eDrive = (eDriveSetupSheet)SheetManager.Instance.Create(typeof(eDriveSetupSheet));
            var info = new InfoSheet();
            var other = new OtherSheet();
            SheetManager.Instance.Add(info);
            SheetManager.Instance.Add(other);
            try
            {
                // Forces the first-start path whatever earlier runs left in the settings.
                eDriveSettings.Default.FirstTimeStarted = true;
                // Initialize terminates for lack of the licence, yet the startup action below
                // still runs on the sheet.
                Assert.Equal(InitializeState.Terminate, eDrive.Initialize(program));

                // What the program does with its application sheets once the main window shows.
                SheetManager.Instance.GetAllOfType<IApplicationSheet>().ForEach(s => s.PerformAction(ActionState.Post, StartAction.Startup));
                // On the first start the sheet list is cut down to the eDrive sheet and the info
                // sheet, and OtherSheet is gone.
                Assert.Equal(new ISheet[] { eDrive, info }, SheetManager.Instance.Sheets);
                // The eDrive sheet is set to always show at startup and the info sheet to stay
                // hidden.
                Assert.Equal(SheetStartupBehavior.AlwaysVisible, SheetManager.Instance.GetStartupBehavior(typeof(eDriveSetupSheet)));
                Assert.Equal(SheetStartupBehavior.AlwaysHidden, SheetManager.Instance.GetStartupBehavior(typeof(InfoSheet)));

                // After a reload the flag reads false, which shows the first start persisted it.
                eDriveSettings.Default.Reload();
                Assert.False(eDriveSettings.Default.FirstTimeStarted);
                // OtherSheet is added back, and a second startup action leaves it in place.
                SheetManager.Instance.Add(other);
                ((IApplicationSheet)eDrive).PerformAction(ActionState.Post, StartAction.Startup);
                Assert.Contains(other, SheetManager.Instance.Sheets);
            }
            finally
            {
                // Restores and saves the original flag, since the startup action saved false to
                // the shared settings.
                eDriveSettings.Default.FirstTimeStarted = firstTime;
                eDriveSettings.Default.Save();
                SheetManager.Instance.Remove(info);
                SheetManager.Instance.Remove(other);
                SheetManager.Instance.Destroy(eDrive);
            }
        }

        /// <summary>
        /// A bare ISheet whose members do nothing and whose event accessors drop handlers. It plays
        /// any sheet that is neither the eDrive sheet nor an info sheet.
        /// </summary>
        private class OtherSheet : ISheet
        {
            public string UserName { get; set; } = "Other";
            public Icon Icon => null;
            public UIState UIState { get; set; }
            public void PostLoad() { }
            public void DeleteActiveItem() { }
            public InitializeState Initialize(IProgram iProgram) { return InitializeState.Initialized; }
            public ToolStripItem[] GetDynamicMenu() { return null; }
            public ToolStripItem[] GetDynamicToolBar() { return null; }
            public event EventHandler UserNameChanged { add { } remove { } }
            public event EventHandler ToolItemsUpdated { add { } remove { } }
            public event EventHandler RebuildDynamicMenuRequested { add { } remove { } }
        }

        /// <summary>
        /// Implementing IInfoSheet is what makes the first start keep this sheet but mark it always
        /// hidden.
        /// </summary>
        private class InfoSheet : OtherSheet, IInfoSheet
        {
            public ICommentDataSource CommentDataSource => null;
        }
    }
}
