/*
 * Tests the GHS data source manager and comment handler of the Power Wizard. The data sources
 * track the shared data pool while the manager is alive: they are the Real and Curve entries whose
 * names start with "Active.RTFormulas.", whether added before or after the manager was created,
 * and they drop out when removed. The comment handler reads and writes the comment of the Info
 * sheet registered with the SheetManager and raises PropertyChanged for "Comment" when the sheet's
 * text changes. WithInfoSheet installs a normal-mode program and registers the sheet around each
 * handler test, then restores both.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataSrcManager;
using Perception.Common;
using Perception.Interfaces;
using Perception.Interfaces.InfoComment;
using Perception.PowerWizard.GHS;
using Perception.PowerWizard.Interfaces;
using Perception.Sheets;
using Perception.Tests.Sheets;
using Xunit;

namespace Perception.Tests.PowerWizardGHS
{
    public class GHSDataSourceAndCommentTests
    {
        [Fact]
        public void TheDataSourcesAreTheActiveRealTimeFormulasOfThePool()
        {
            // The pool is shared, so every entry this test adds is removed again in the finally
            // block or earlier in the test.
            PoolEntries pool = DataManagerWrapper.DataManager.PoolEntries;
            // Added before the manager exists, so the assertion below shows that entries already
            // in the pool are listed too.
            pool.Add("Active.RTFormulas.GHS_Before", PoolEntryType.Real);
            try
            {
                using (var manager = new GHSPowerWizardDataSourceManager())
                {
                    IPWDataSourceManager sources = manager;
                    pool.Add("Active.RTFormulas.GHS_P", PoolEntryType.Curve);
                    // A Value entry under the same prefix and a Curve entry under a different
                    // prefix; neither appears among the data sources asserted below.
                    pool.Add("Active.RTFormulas.GHS_Flag", PoolEntryType.Value);
                    pool.Add("Formula.GHS_P", PoolEntryType.Curve);

                    // The IDs are sorted before the comparison because the assertion does not
                    // depend on the order of DataSources.
                    Assert.Equal(new[] { "Active.RTFormulas.GHS_Before", "Active.RTFormulas.GHS_P" }, sources.DataSources.Select(d => d.ID).OrderBy(n => n).ToArray());

                    // Removing the entry from the pool removes it from DataSources with no other
                    // call on the manager.
                    pool.Remove("Active.RTFormulas.GHS_P");
                    Assert.Equal(new[] { "Active.RTFormulas.GHS_Before" }, sources.DataSources.Select(d => d.ID).ToArray());
                }
            }
            finally
            {
                // GHS_P was already removed inside the try block, so only the three remaining
                // names are cleaned up here.
                foreach (string name in new[] { "Active.RTFormulas.GHS_Before", "Active.RTFormulas.GHS_Flag", "Formula.GHS_P" })
                    pool.Remove(name);
            }
        }

        [Fact]
        public void TheCommentIsTheInfoSheetsComment()
        {
            var sheet = new InfoSheet();
            WithInfoSheet(sheet, handler =>
            {
                IPWCommentHandler comments = handler;
                int changes = 0;
                ((INotifyPropertyChanged)handler).PropertyChanged += (s, e) => changes += e.PropertyName == "Comment" ? 1 : 0;

                comments.Comment = "Run 7, 400 V";
                Assert.Equal("Run 7, 400 V", sheet.Comment.OriginalText);
                // CommentSource starts read-only, and only ActivateDataSource clears that, so
                // writing through the handler activated the sheet's comment.
                Assert.False(sheet.Comment.ReadOnlyDS);

                // Reset so that only the notification caused by the sheet edit below is counted.
                changes = 0;
                sheet.Comment.OriginalText = "edited on the Info sheet";
                // One change of the sheet's text gives exactly one Comment notification.
                Assert.Equal(1, changes);
            });
        }

        [Fact]
        public void AHandlerKeepsAndReadsTheCommentTheInfoSheetHolds()
        {
            var sheet = new InfoSheet();
            // The text is set before any handler exists, as a comment already kept with the sheet.
            sheet.Comment.OriginalText = "stored with the workbench";
            WithInfoSheet(sheet, handler =>
            {
                IPWCommentHandler comments = handler;
                // Creating the handler leaves the stored text as it was.
                Assert.Equal("stored with the workbench", sheet.Comment.OriginalText);
                Assert.Equal("stored with the workbench", comments.Comment);

                sheet.Comment.OriginalText = "edited on the Info sheet";
                // The handler reads the sheet's current text, not a copy taken when it was
                // created.
                Assert.Equal("edited on the Info sheet", comments.Comment);
            });
        }

        /// <summary>Runs the body with a comment handler while the sheet is open in a normal-mode program.</summary>
        private static void WithInfoSheet(InfoSheet sheet, Action<GHSPowerWizardCommentHandler> body)
        {
            IProgram previous = ProgramProvider.Program;
            // The normal-mode program is installed before the sheet is added and before the
            // handler is created.
            ProgramProvider.Program = new TestProgram(UserMode.Normal);
            Perception.SheetManager.Instance.Add(sheet);
            try
            {
                using (var handler = new GHSPowerWizardCommentHandler())
                    body(handler);
            }
            finally
            {
                // Teardown runs in reverse order: the sheet is removed first, then the previous
                // program comes back.
                Perception.SheetManager.Instance.Remove(sheet);
                ProgramProvider.Program = previous;
            }
        }

        /// <summary>An Info sheet with its comment, read-only until activated.</summary>
        private class InfoSheet : IInfoSheet
        {
            /// <summary>
            /// The same object is exposed twice: as CommentSource for the test's assertions and as
            /// ICommentDataSource for the handler.
            /// </summary>
            public CommentSource Comment { get; } = new CommentSource();
            public ICommentDataSource CommentDataSource => Comment;
            public string UserName { get; set; } = "Info";
            public Icon Icon => null;
            public UIState UIState { get; set; }
            public void PostLoad() { }
            public void DeleteActiveItem() { }
            public InitializeState Initialize(IProgram iProgram) { return default(InitializeState); }
            public ToolStripItem[] GetDynamicMenu() { return new ToolStripItem[0]; }
            public ToolStripItem[] GetDynamicToolBar() { return new ToolStripItem[0]; }
            /// <summary>
            /// These events have empty accessors, so handlers attached to them are dropped and
            /// never called.
            /// </summary>
            public event EventHandler UserNameChanged { add { } remove { } }
            public event EventHandler ToolItemsUpdated { add { } remove { } }
            public event EventHandler RebuildDynamicMenuRequested { add { } remove { } }
        }

        private class CommentSource : ICommentDataSource
        {
            private string _text = string.Empty;
            /// <summary>
            /// Starts read-only; ActivateDataSource is the only member that makes it writable.
            /// </summary>
            public bool ReadOnlyDS { get; private set; } = true;
            public void ActivateDataSource() { ReadOnlyDS = false; }
            public string OriginalText
            {
                get { return _text; }
                // Raises OriginalTextChanged on every assignment, even when the text is the same.
                set { _text = value; OriginalTextChanged?.Invoke(this, EventArgs.Empty); }
            }
            public event EventHandler OriginalTextChanged;
        }
    }
}
