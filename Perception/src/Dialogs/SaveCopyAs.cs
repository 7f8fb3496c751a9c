/*
 * Saves a copy of the active recording by embedding this control as an extra panel inside a custom
 * save-file dialog. ShowDialog checks for an active recording and a Workbook owner, fills in the
 * folder and a default name, and on OK hands the chosen path to Save. Save runs the copy on a
 * separate thread while a modal progress form blocks the caller. The static name builder and
 * advanced dialog are shared by every instance, so the folder and advanced settings carry over
 * between uses. The folder and selection events and the Advanced button keep the builder, the name
 * field and the label in step.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RecordingInterface;
using System.IO;
using System.Threading;
using Perception.Core.FileSystem;
using Perception.Common;
using Perception.Interfaces;
using Perception.Controls;
using Perception.ManagedExport.ExportFramework;
using Perception.Win32;

namespace Perception.Dialogs
{
    internal class SaveCopyAs : UserControl
    {
        const string s_MyRecordingsFolder = "My Recordings";

        static FileNameBuilder s_FileNameBuilder = null;
        /// <summary>
        /// Created lazily on first use and never replaced, so the folder and file settings stored
        /// in it persist across dialogs.
        /// </summary>
        static FileNameBuilder FileNameBuilder
        {
            get
            {
                if (s_FileNameBuilder == null)
                    s_FileNameBuilder = new FileNameBuilder();
                return s_FileNameBuilder;
            }
        }

        static SaveCopyAsAdvanced s_ConfigureDialog = null;
        /// <summary>
        /// A single lazily created advanced dialog that is limited to the experiment extension and
        /// shares the same name builder.
        /// </summary>
        static SaveCopyAsAdvanced AdvancedSave
        {
            get
            {
                if (s_ConfigureDialog == null)
                    s_ConfigureDialog = new SaveCopyAsAdvanced(new List<string>() { Perception.Properties.Resources.IDS_EXPERIMENT_EXTENSION}, FileNameBuilder);
                return s_ConfigureDialog;
            } 
        }

        CustomFileSaveDialog m_CustomSaveFileDialog = null;
        /// <summary>
        /// Base name without extension, used by the Advanced button to seed the builder's file
        /// name.
        /// </summary>
        string m_strFileName = string.Empty;
        /// <summary>
        /// The default folder, under the user's documents, used only while the builder has no
        /// folder yet.
        /// </summary>
        static string m_strInitialDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), s_MyRecordingsFolder);

        private System.ComponentModel.IContainer components;
        private Label label1;
        private Label lblSavewhat;
        private Button btnAdvanced;

        /// --------------------------------------------------------------------------
        /// <summary>
		/// Default Constructor
        /// </summary>
        /// --------------------------------------------------------------------------
        public SaveCopyAs()
        {
            InitializeComponent();
        }

        /// --------------------------------------------------------------------------
        /// <summary>
        /// Just makes sure the user hasn't done something weird like hit ok when 
        /// there isn't an active recording
        /// </summary>
        /// --------------------------------------------------------------------------
        internal void ShowDialog(System.Windows.Forms.IWin32Window owner, IProgram aIProgram)
        {
               
            // With no active recording, or an owner that is not a Workbook, the method returns
            // without showing anything.
            IRecording active = RecordingHelper.GetActiveRecording();
            if (active == null)
                return;

            Workbook w = owner as Workbook;
            if (w == null)
                return;

            // The workbook's first child control parents the dialog when there is one; otherwise
            // the workbook itself does.
            Control parent = (w.Controls.Count > 0) ? w.Controls[0] : w;

            m_CustomSaveFileDialog = new CustomFileSaveDialog();
            m_CustomSaveFileDialog.Title = Perception.Properties.Resources.IDS_SAVE_A_COPY_AS_CAPTION;
            m_CustomSaveFileDialog.CheckFileExists = false;
            m_CustomSaveFileDialog.FolderChanged += new DialogItemEventHandler<string>(mySaveFileDialog_FolderChanged);
            m_CustomSaveFileDialog.FileSelectionChanged += new DialogItemEventHandler<string[]>(mySaveFileDialog_FileSelectionChanged);

			// Only on the first use; later calls start in whichever folder the user last moved to.
			if (string.IsNullOrEmpty(FileNameBuilder.FormattedFolder))
			{
				FileNameBuilder.FormattedFolder = m_strInitialDir;
			}

			// For a recording titled "Run1" the suggested name is "Run1_Copy".
			m_strFileName = active.Title + "_Copy";
            m_CustomSaveFileDialog.InitialDirectory = FileNameBuilder.FormattedFolder;
            m_CustomSaveFileDialog.FileName = m_strFileName;

            m_CustomSaveFileDialog.Filter = Properties.Resources.IDS_EXPERIMENT_SAVE_FILTER;

            // The builder needs the recording's info before the advanced dialog is set up, and the
            // label is then refreshed from that dialog.
            FileNameBuilder.BuilderInfo = new Perception.ManagedExport.ExportFramework.FileNameBuildInfoFromRecording(active);
            AdvancedSave.SetupControl();
            SetSettings(FileNameBuilder, AdvancedSave);

            m_CustomSaveFileDialog.Panel = this;
            // The Advanced button can close this dialog with OK, which also leads to Save.
            DialogResult result = m_CustomSaveFileDialog.ShowDialog(parent);
            if (result == DialogResult.OK)
            {
                Save(m_CustomSaveFileDialog.FileName, AdvancedSave);
            }
        }

        void Save(string strFileName, SaveCopyAsAdvanced configureDialog)
        {
            // An empty name does nothing.
            if (string.IsNullOrEmpty(strFileName) == true)
                return;

            PerceptionProgressForm ppf = null;
            try
            {
                // Unblocking in the finally releases the block even if setting up the copy throws.
                StartManager.Instance.Block(this, "Copying recording...");
                var copier = new Perception.CopyRecording(strFileName, configureDialog);

                ppf = new PerceptionProgressForm(copier);

                // Copy errors are reported through the assert helper, not rethrown, and the
                // progress form is closed either way, which ends its modal wait.
                ThreadStart ts = delegate ()
                {
                    try
                    {
                        copier.Save();
                    }
                    catch (Exception ex)
                    {
                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    }
                    finally
                    {
                        if (ppf != null)
                            ppf.SafeClose();
                    }
                };

                Thread t = PerceptionThread.CreateUIThread(ts, "SaveRecordingAs");
                t.Start();

                // Blocks here until the worker thread closes the form.
                ppf.ShowDialog(this);
                copier = null;
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            finally
            {
                StartManager.Instance.Unblock(this);
                if (ppf != null)
                    ppf.Dispose();
                ppf = null;
            }
        }
        void mySaveFileDialog_FileSelectionChanged(object Sender, string[] Item)
        {
            // A selection of a path that does not exist leaves the current name unchanged.
            if (Item == null || Item.Length == 0)
            {
                m_strFileName = string.Empty;
            }
            else 
            {
				if (File.Exists(Item[0]))
				{
					m_strFileName = Path.GetFileNameWithoutExtension(Item[0]);
				}
			}
        }

        void mySaveFileDialog_FolderChanged(object Sender, string Item)
        {
            // Stored in the shared builder, so the next dialog opens in this folder.
            FileNameBuilder.FormattedFolder = Item;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // With Left 0 this centres the button, for example Width 300 and button width 80 give
            // 110; a nonzero Left shifts it, so Left 10 gives 105.
            btnAdvanced.Left = (Width + Left - btnAdvanced.Width) / 2 - Left;
        }

        private void btnAdvanced_Click(object sender, EventArgs e)
        {
            // The save dialog exists only after ShowDialog has run.
            if (m_CustomSaveFileDialog == null || FileNameBuilder == null || AdvancedSave == null)
				return;

			string strFormattedFile = FileNameBuilder.FormattedFile;
			// The builder keeps its own file name while it still contains the current name, for
			// example "Run1_Copy_2" for "Run1_Copy"; otherwise it is reset to that name.
			if(string.IsNullOrEmpty(strFormattedFile) || strFormattedFile.Contains(m_strFileName) == false)
			{
				FileNameBuilder.FormattedFile = m_strFileName;
			}

            // The label is refreshed even when the advanced dialog is cancelled.
            bool bEnableReset = AdvancedSave.ShowDialog(this) == DialogResult.OK;
            SetSettings(FileNameBuilder, AdvancedSave);

            if (!bEnableReset)
                return;

            // Builds the full path from the advanced settings, the recording info and the storage
            // location, then closes the save dialog with OK so the copy proceeds under that name.
            m_CustomSaveFileDialog.FileName = FileNameBuilder.Build(AdvancedSave.FileNameBuilder, FileNameBuilder.BuilderInfo, RecordingHelper.GetRecordingStorageLocation());
            m_strFileName = Path.GetFileNameWithoutExtension(m_CustomSaveFileDialog.FileName);
            m_CustomSaveFileDialog.SetFileName(Path.GetFileName(m_CustomSaveFileDialog.FileName));

            //need'em both in sync again.
            SetSettings(FileNameBuilder, AdvancedSave);
            
            m_CustomSaveFileDialog.CloseDialog(DialogResult.OK);
        }

        /// <summary>
        /// Shows the advanced dialog's description of what will be saved.
        /// </summary>
        void SetSettings(FileNameBuilder fnb, SaveCopyAsAdvanced scac)
        {
            if (scac != null)
                lblSavewhat.Text = scac.SaveWhat;
        }

        /// <summary>
        /// The shared builder and advanced dialog are static and are not disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_CustomSaveFileDialog != null)
                    m_CustomSaveFileDialog.Dispose();
                m_CustomSaveFileDialog = null;

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveCopyAs));
            this.label1 = new Label();
            this.lblSavewhat = new Label();
            this.btnAdvanced = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lblSavewhat
            // 
            resources.ApplyResources(this.lblSavewhat, "lblSavewhat");
            this.lblSavewhat.Name = "lblSavewhat";
            // 
            // btnAdvanced
            // 
            resources.ApplyResources(this.btnAdvanced, "btnAdvanced");
            this.btnAdvanced.Name = "btnAdvanced";
            this.btnAdvanced.Click += new EventHandler(this.btnAdvanced_Click);
            // 
            // SaveCopyAs
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.btnAdvanced);
            this.Controls.Add(this.lblSavewhat);
            this.Controls.Add(this.label1);
            this.Name = "SaveCopyAs";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
