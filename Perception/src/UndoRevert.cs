using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using Perception.Common;
using Perception.Core.FileSystem;
using Perception.Win32;
using Perception.Dialogs;
using Perception.Dialogs.Threads;

namespace Perception
{
	/// <summary>
	/// Creates a backup of the open workbench upon beginning an update event.
	/// </summary>
	class VWBReverter
	{
		/// <summary>
		/// Empty whenever no usable backup exists; RevertBackUp treats an empty backup path as
		/// "start a new workbench".
		/// </summary>
		string m_strSourceFile;
		string m_strBackUpFile;

		/// <summary>
		/// Make a backup of a source file
		/// </summary>
		/// <param name="strSourceFile">Source of the backup file</param>
		public void MakeBackup(String strSourceFile)
		{
			// but first we need to remove the previous memory of a backup file
			RemoveBackUp();

			string ext = Path.GetExtension(strSourceFile);

			// Make sure we are trying to revert a workbench. 
			// If we aren't a workbench, there is no point in reverting.
			bool bIsVWB = Workbench.IsWorkbench(strSourceFile);
			if (!bIsVWB) // is not a workbench
			{
				// nothing to do
				return;
			}

			// Set only once the file is known to be a workbench, so a non-workbench call leaves
			// both paths empty and RevertBackUp falls back to New.
			m_strSourceFile = strSourceFile;
			string tempFile = Path.GetTempFileName();
			// GetTempFileName creates an empty .tmp file; the backup takes the source's extension
			// instead, so the .tmp file is deleted before the copy.
			m_strBackUpFile = Path.ChangeExtension(tempFile, ext);

			try
			{
				File.Delete(tempFile);
				File.Copy(m_strSourceFile, m_strBackUpFile, true);
				// The copy keeps the source's attributes; resetting to Normal clears read-only so
				// RemoveBackUp can delete it later.
				File.SetAttributes(m_strBackUpFile, FileAttributes.Normal);
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                // A failed copy clears both paths, so a later revert opens a new workbench rather
                // than a partial backup.
                RemoveBackUp();
			}

			return;
		}

		/// <summary>
		/// Remove the memory of the backup file if we still have it.
		/// </summary>
		public void RemoveBackUp()
		{
			if (!string.IsNullOrEmpty(m_strBackUpFile))
			{
				try
				{
					if (File.Exists(m_strBackUpFile))
					{
						File.Delete(m_strBackUpFile);
					}
				}
				catch (Exception ex)
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				}
			}

			m_strBackUpFile = string.Empty;
			m_strSourceFile = string.Empty;
		}

		/// <summary>
		/// Reverts the workbench back to the old backup file
		/// </summary>
		/// <param name="workbench">The workbench we need to revert</param>
		public void RevertBackUp(Workbench workbench)
		{
			Misc.HideWorkbooks();

			ProgressInfo progressInfo = new ProgressInfo(false);
			progressInfo.Message = Properties.Resources.IDS_MSG_REVERT_PROGRESS;
			Image imgStdLifeBelt = Common.ImageHelper.GetResizedImageFromIcon(Perception.Properties.Resources.Revert_lifebelt, 32, 32);
			var frm = new ProgressWaitDialog(null, progressInfo, true, imgStdLifeBelt);
			frm.Text = Properties.Resources.IDS_MSG_REVERT_PROGRESS_CAPTION;
			ThreadStart tsAction = () =>
			{
				try
				{
					frm.ShowDialog();
				}
				catch (Exception ex)
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				}
				finally
				{
					imgStdLifeBelt.Dispose();
					imgStdLifeBelt = null;
				}
			};
			// The progress dialog runs its own message loop on a separate UI thread so it keeps
			// painting while this thread is blocked opening the workbench.
			Thread t = PerceptionThread.CreateUIThread(tsAction, "Revert_Thread");
			// Background so a dialog still open cannot keep the process alive at exit.
			t.IsBackground = true;
			t.Start();

			// supress all dialogue boxs when opening the new workbook
			Misc.SupressDialogs = true;

			try
			{
				UpdatePerformanceManager.FireBeginDeferUpdatesEvent(UpdatePerformanceManager.Action.Revert);

				// if there is no backup file, use New
				if ( string.IsNullOrEmpty(m_strBackUpFile) )
				{
					Vwb.Instance.New();
				}
				else
				{
					String backup = m_strBackUpFile;
					String destination = m_strSourceFile;
					// copy the back up file into the original file location
					try
					{
						// A failed copy is only logged; the open below still runs on whatever is
						// at the destination.
						File.Copy(backup, destination, true);

					}
					catch ( Exception ex)
					{
						percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
					}

					Vwb.Instance.Open(destination, NssRegion.eAllExceptData, false, true);
					GlobalManager.Instance.DefinerMode = false;

					// workbench has to be hijacked
					workbench.CurrentVwb = destination;
					// Both the given workbench and the internal one are pointed at the restored
					// file so later saves and reverts use the original path, not the backup.
					GlobalManager.Instance.InternalWorkbench.CurrentVwb = destination;
					workbench.BackUpVWB = destination;
					GlobalManager.Instance.InternalWorkbench.BackUpVWB = destination;
				}
			}
			catch ( Exception e )
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
			finally
			{
				// Reset in finally so a failed revert never leaves dialogs suppressed for the rest
				// of the session.
				Misc.SupressDialogs = false;

				Misc.ShowWorkbooks();
				// Runs even when the open failed, so the progress dialog and deferred updates are
				// always wound up.
				Workbench.FinalizeOpenWorkbook(m_strSourceFile);

				if (frm != null)
				{
					frm.SafeDispose();
					frm = null;
				}
			}

			return;
		}
	}

	/// <summary>
	/// Saves the recovery file to the temp folder, and reloads the recovery file if necessary
	/// </summary>
	class VWBRecoverer
	{
		/// <summary>
		/// Saves the current workbench as the recovery VWB file
		/// </summary>
		public void MakeRecoveryFile()
		{
			Stopwatch sw = new Stopwatch();
			sw.Start();
			// Removing first means a failed save leaves no recovery file rather than the previous
			// one.
			RemoveRecoveryFile();
			if (sw.ElapsedMilliseconds > 1000)
			{
				percLib32.PERC_LOG(string.Format("Removing previous recoveryFile took {0} ms", sw.ElapsedMilliseconds));
			}
			try
			{
				Vwb.Instance.SaveAs(RecoveryFile, NssRegion.eAllExceptData);
                // GetAttributes is combined with Hidden so attributes SaveAs set are kept.
                File.SetAttributes(RecoveryFile, File.GetAttributes(RecoveryFile) | FileAttributes.Hidden);
            }
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				// RemoveRecoveryFile to avoid come back to a corrupt file
				RemoveRecoveryFile();
			}
			sw.Stop();
			if (sw.ElapsedMilliseconds > 1000)
			{
				percLib32.PERC_LOG(string.Format("MakeRecoveryFile took {0} ms", sw.ElapsedMilliseconds));
			}
		}

		/// <summary>
		/// Removes the temp recovery file
		/// </summary>
		public void RemoveRecoveryFile()
		{
			if (!string.IsNullOrEmpty(RecoveryFile))
			{
				try
				{
					if (File.Exists(RecoveryFile))
					{
						File.Delete(RecoveryFile);
					}
				}
				catch (Exception ex)
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				}
			}
		}

		/// <summary>
		/// Opens a recovery VWB file, if it exists.
		/// </summary>
		public bool Recover()
		{
			if (!RecoveryRequired)
				return false;
			DoRecovery();
			return true;
		}

		/// <summary>
		/// Virtual so the location can be overridden; the default is a fixed name in the common
		/// application data folder.
		/// </summary>
		internal virtual string RecoveryFile
		{
			get { return Path.Combine(Folders.CommonApplicationData, Perception.Properties.Resources.IDS_RECOVERY_VWB_FILENAME); }
		}

		/// <summary>
		/// Returns whether or not a recovery file exists that needs to be loaded
		/// </summary>
		public bool RecoveryRequired
		{
			get { return File.Exists(RecoveryFile); }
		}

		/// <summary>
		/// Returns whether or not a recovery file exists that can be loaded
		/// </summary>
		public bool RecoveryValid
		{
			// Both the global settings and report template info regions must open and parse as
			// XML; a missing region counts as invalid.
			get
			{
				if (!RecoveryRequired)
					return false;
				Nss nss = null;
				Stream SettingsStream = null;
				Stream ReportTemplateInfoData = null;
				try
				{
					nss = Nss.OpenNssFile(this.RecoveryFile);
					if (nss == null)
						return false;
					bool bOpen = nss.Open(NssRegion.eNssRegionGlobalSettings, out SettingsStream);
					if (!bOpen)
						return false;
					// make sense to check SettingsStream so that Workbench constructor doesn't crash with exceptions due to corrupt file
					bool IsValidSettingsStream = IsValidXMLStream(SettingsStream);
					if (!IsValidSettingsStream)
						return false;

					// Read report template info if it exists
					bOpen = nss.Open(NssRegion.eNssRegionReportTemplateInfo, out ReportTemplateInfoData);
					if (!bOpen)
						return false;
					// make sense to check ReportTemplateInfoData so that Workbench constructor doesn't crash with exceptions due to corrupt file
					return IsValidXMLStream(ReportTemplateInfoData);
				}
				catch (Exception ex)
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
					return false;
				}
				finally
				{
					// Streams are closed before the Nss container that produced them is disposed.
					if (ReportTemplateInfoData != null)
						ReportTemplateInfoData.Close();
					ReportTemplateInfoData = null;
					if (SettingsStream != null)
						SettingsStream.Close();
					SettingsStream = null;
					if (nss != null)
						nss.Dispose();
					nss = null;
				}
			}
		}

		bool IsValidXMLStream(Stream streamSettings)
		{
			try
			{
				// parse output file as xml to be sure file is valid
				XmlDocument doc = new XmlDocument();
				// No resolver, so loading never fetches external DTDs or entities named in the
				// file.
				doc.XmlResolver = null;
				doc.Load(streamSettings);
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Loads the recovery file
		/// </summary>
		void DoRecovery()
		{
			percLib32.PERC_ASSERT_INFO(false, Properties.Resources.IDS_LOADING_RECOVERY_VWB);
			Trace.TraceInformation(Properties.Resources.IDS_LOADING_RECOVERY_VWB);

			ProgressInfo progressInfo = new ProgressInfo(false);
			progressInfo.Message = Properties.Resources.IDS_MSG_RECOVER_PROGRESS;
			Image imgStdLifeBelt = Common.ImageHelper.GetResizedImageFromIcon(Perception.Properties.Resources.Revert_lifebelt, 32, 32);
			var frm = new ProgressWaitDialog(null, progressInfo, true, imgStdLifeBelt);
			frm.Text = Properties.Resources.IDS_MSG_RECOVER_PROGRESS_CAPTION;
			ThreadStart tsAction = () =>
			{
				try
				{
					frm.ShowDialog();
				}
				catch (Exception ex)
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				}
				finally
				{
					imgStdLifeBelt.Dispose();
					imgStdLifeBelt = null;
				}
			};
			Thread t = PerceptionThread.CreateUIThread(tsAction, "Recover_Thread");
			t.IsBackground = true;
			t.Start();

			// supress all dialogue boxs when opening the new workbook
			Misc.SupressDialogs = true;

			try
			{
				UpdatePerformanceManager.FireBeginDeferUpdatesEvent(UpdatePerformanceManager.Action.Revert);
				// get a temp vwb file name the way Workbench.Open does
				//so that open doesn't overwrite the original file
				string path = Path.GetTempFileName();
				// The recovery file is opened through a temp copy so the open never writes over
				// the recovery file itself.
				path = Path.ChangeExtension(path, Path.GetExtension(RecoveryFile));
				// We expect that there was a crash/problem between last save and this attempt to recover document
				// so we do not call MakeBackup for it (if happened, saved file could be bad)
				File.Copy(RecoveryFile, path, true);
				Vwb.Instance.Open(path, NssRegion.eAllExceptData, false, true);
				// as we call internal Open we need to set CurrentVWB back to empty to avoid any save
				GlobalManager.Instance.InternalWorkbench.CurrentVwb = string.Empty;
				// Deleted only after a successful open, so a failed recovery leaves the file for
				// another attempt.
				RemoveRecoveryFile();
			}
			catch ( Exception ex )
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
			}
			finally
			{
				Misc.SupressDialogs = false;
				Workbench.FinalizeOpenWorkbook(RecoveryFile);
				if (frm != null)
				{
					frm.SafeDispose();
					frm = null;
				}
			}
		}
	}
}
