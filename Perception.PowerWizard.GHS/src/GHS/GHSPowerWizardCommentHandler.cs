/*
 * Supplies the wizard's comment text by binding to the comment data source of an info sheet in the
 * running program, creating and hiding a new info sheet when none exists. The constructor tries to
 * bind at once. If an update action is under way, binding waits until EndDeferUpdates reports that
 * no action remains, and then it retries. Until a data source is attached the text lives only in a
 * local field. After binding, reads come from the data source and writes go to both the field and
 * the data source. Disposal detaches the data source and its change handler.
 */
using Perception.Common;
using Perception.Core.Property;
using Perception.Interfaces.InfoComment;
using Perception.PowerWizard.Interfaces;
using Perception.Sheets;
using System;
using System.ComponentModel.Composition;

namespace Perception.PowerWizard.GHS
{
    [Export(typeof(IPWCommentHandler))]
    public class GHSPowerWizardCommentHandler : PropertyChanged, IPWCommentHandler, IDisposable
    {
        /// <summary>
        /// Assign only through CommentDataSource, so the OriginalTextChanged subscription follows
        /// the value.
        /// </summary>
        private ICommentDataSource _commentDataSource;

        private string _comment = string.Empty;

        public GHSPowerWizardCommentHandler()
        {
            InitGHSPowerWizardCommentProvider();
        }

        /// <summary>
        /// Binds only once: if a data source is already attached, nothing happens. After binding,
        /// a non-empty locally held comment is pushed to the sheet, so text set before binding is not lost.
        /// </summary>
        private void InitGHSPowerWizardCommentProvider()
        {
            if (CommentDataSource != null)
                return;

            IInfoSheet currentInfoSheet = GetInfoSheet();

            CommentDataSource = (currentInfoSheet == null) ? null : currentInfoSheet.CommentDataSource;

            if (!string.IsNullOrEmpty(_comment))
                SetCommentDataSourceComment(_comment);
        }

        private IInfoSheet GetInfoSheet()
        {
            // While any update action is current, no sheet is looked up. The handler subscribes
            // for the end of deferral and returns null, so the caller leaves the data source unset
            // for now.
            if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
            {
                UpdatePerformanceManager.EndDeferUpdates += UpdatePerformanceManager_EndDeferUpdates;

                return null;
            }

            var program = ProgramProvider.Program;

            if (program == null)
                return null;

            var infoSheets = program.SheetManager.GetAllOfType<IInfoSheet>();

            // When several info sheets exist, the first is used.
            if (infoSheets.Count > 0)
                return infoSheets[0];

            //No info sheet exists, let's see if we can create one
            var infoSheetTypes = program.SheetManager.GetAllLoadedTypes<IInfoSheet>();

            if (infoSheetTypes.Count > 0)
            {
                // The active sheet is captured before creating the info sheet, so it can be shown
                // again after the new sheet is hidden.
                ISheet currentSheet = GetActiveSheet(program);

                program.SheetManager.Create(infoSheetTypes[0]);

                // The sheets are queried again because the result of Create is not used.
                infoSheets = program.SheetManager.GetAllOfType<IInfoSheet>();

                if (infoSheets.Count > 0)
                {
                    program.SheetManager.Hide(infoSheets[0]);

                    SetAsActiveSheet(currentSheet, program);

                    return infoSheets[0];
                }
            }

            return null;
        }

        private void UpdatePerformanceManager_EndDeferUpdates(UpdatePerformanceManager.Action action)
        {
            // EndDeferUpdates can fire while another action is still current. The handler stays
            // subscribed until none remains, then unsubscribes and retries the binding once.
            if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
                return;

            UpdatePerformanceManager.EndDeferUpdates -= UpdatePerformanceManager_EndDeferUpdates;

            InitGHSPowerWizardCommentProvider();
        }

        private ISheet GetActiveSheet(IProgram program)
        {
            if (program == null)
                return null;

            if (program.SheetManager == null)
                return null;

            return program.SheetManager.GetActiveSheet();
        }

        private void SetAsActiveSheet(ISheet sheet, IProgram program)
        {
            if (sheet == null)
                return;

            ISheet activeSheet = GetActiveSheet(program);

            // The sheet is shown only when it differs from the current active sheet.
            if (sheet == activeSheet)
                return;

            if (program != null && program.SheetManager != null)
                program.SheetManager.Show(sheet);
        }

        private string Comment
        {
            get
            {
                var cds = _commentDataSource;

                return (cds == null) ? _comment : cds.OriginalText;
            }
            set
            {
                // This compares against the getter, which reads the data source when one is
                // attached. Setting the text the sheet already holds therefore writes nothing and
                // raises no notification.
                if (Comment == value)
                    return;

                // The local copy is updated even while bound, so it matches what was last written.
                _comment = value;

                SetCommentDataSourceComment(_comment);

                NotifyPropertyChanged(nameof(Comment));
            }
        }

        private void SetCommentDataSourceComment(string comment)
        {
            var cds = _commentDataSource;

            if (cds == null)
                return;

            // A read-only data source is activated before its text is written.
            if (cds.ReadOnlyDS == true)
                cds.ActivateDataSource();

            cds.OriginalText = comment;
        }

        private ICommentDataSource CommentDataSource
        {
            get
            {
                return _commentDataSource;
            }
            set
            {
                // The old source is unsubscribed first, so its text changes no longer raise
                // Comment after it is replaced or cleared.
                if (_commentDataSource != null)
                {
                    _commentDataSource.OriginalTextChanged -= CommentDataSource_OriginalTextChanged;
                }

                _commentDataSource = value;

                if (_commentDataSource != null)
                {
                    _commentDataSource.OriginalTextChanged += CommentDataSource_OriginalTextChanged;
                }
            }
        }

        /// <summary>
        /// Text changes coming from the data source are reported as a Comment change, and the
        /// getter returns the data source text while one is attached.
        /// </summary>
        private void CommentDataSource_OriginalTextChanged(object sender, EventArgs e)
        {
            NotifyPropertyChanged(nameof(Comment));
        }

        #region IPWCommentHandler Members
        string IPWCommentHandler.Comment
        {
            get
            {
                return Comment;
            }
            set
            {
                Comment = value;
            }
        }
        #endregion

        #region IDisposable Members
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Setting null here also removes the OriginalTextChanged subscription.
                CommentDataSource = null;
            }

            base.DisposeInternal(disposing);
        }
        #endregion
    }
}
