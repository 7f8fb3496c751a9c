/*
 * Finds help documents and hands them to PDFHelper to open. The user manual and the cabling
 * document are found by file-name prefix in the English manuals install folder. Context help files
 * are fixed PDF names in a Help folder beside this assembly. Help topics map to named destinations
 * inside the manual. When a document cannot be located, a warning is shown and nothing is opened;
 * IsHelpAvailable runs the same manual search silently.
 */
using Perception.Common;
using Perception.Common.Helpers;
using Perception.Controls.Generic.Properties;
using Perception.Interfaces.Help;
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using Perception.Core.Binding;
using Perception.Win32;

namespace Perception.Controls.Generic.Help
{
    public class PerceptionHelp
    {
        /// <summary>
        /// An empty destination is passed through unchanged, so the reader is launched with an
        /// empty nameddest value.
        /// </summary>
        public static void OpenPerceptionManual_at_NamedDestination(string namedDestination)
        {
            // GetPerceptionUserManual has already warned when it returns empty, so returning here
            // needs no further message.
            var helpFile = GetPerceptionUserManual();
            if (string.IsNullOrEmpty(helpFile)) return;

            PDFHelper.OpenPDF_at_NamedDestination(helpFile, namedDestination);
        }

        public static void OpenPerceptionManual_at_PageNumber(int pageNumber)
        {
            var helpFile = GetPerceptionUserManual();
            if (string.IsNullOrEmpty(helpFile)) return;

            // Same lookup and warning as the named-destination variant, but the manual opens at a
            // page.
            PDFHelper.OpenPDF_at_PageNumber(helpFile, pageNumber);
        }

        /// <summary>
        /// Runs the same search as the open methods but shows no message, so it can be queried
        /// without anything appearing on screen.
        /// </summary>
        public static bool IsHelpAvailable
        {
            get {
                if (string.IsNullOrEmpty(GetPerceptionUserManualLocation()))
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Returns the first top-level file in the install folder whose name starts with A02689, or
        /// empty when the install path is empty or nothing matches. GetFiles promises no order, so
        /// which file wins among several matches is not fixed. A non-empty path to a folder that
        /// does not exist makes GetFiles throw, and that exception is not caught here.
        /// </summary>
        private static string GetPerceptionUserManualLocation()
        {
            var perceptionUserManualDirectory = InstallHelper.GetPerceptionEnglishManualsInstallPath();
            string[] foundPerceptionUserManuals = null;
            if(!string.IsNullOrEmpty(perceptionUserManualDirectory))
                foundPerceptionUserManuals = Directory.GetFiles(perceptionUserManualDirectory, "A02689*", SearchOption.TopDirectoryOnly); // find the english manual
            if (foundPerceptionUserManuals == null || foundPerceptionUserManuals.Length == 0)
                return string.Empty;
            return foundPerceptionUserManuals[0];
        }

        /// <summary>
        /// Each topic maps to &lt;assembly folder&gt;\Help\&lt;member name&gt;.pdf; for example,
        /// StorageMode gives ...\Help\StorageMode.pdf. Adding a topic needs a case and a file with
        /// that exact name. A topic without a case yields an empty string. File existence is not
        /// checked here.
        /// </summary>
        private static string GetPerceptionContextHelpFilesLocation(ContextHelpTopicType helpTopicType)
        {
            // The base folder is that of this assembly, not the working directory, so the result
            // does not depend on where the process started.
            var searchDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var foundPerceptionHelpFiles = string.Empty;
            switch (helpTopicType)
            {
                case ContextHelpTopicType.AutomergeOfMainframeRecordings:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "AutomergeOfMainframeRecordings.pdf");
                    break; 
                case ContextHelpTopicType.ePowerTorqueTransducerMeasuringTime:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "ePowerTorqueTransducerMeasuringTime.pdf");
                    break;
                case ContextHelpTopicType.RecordingCreation:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "RecordingCreation.pdf");
                    break;
                case ContextHelpTopicType.SampleSelectionForDesignatedMeanStdDevSignals:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "SampleSelectionForDesignatedMeanStdDevSignals.pdf");
                    break;
                case ContextHelpTopicType.SetpointAndMeterAveraging:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "SetpointAndMeterAveraging.pdf");
                    break;
                case ContextHelpTopicType.SetpointMap:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "SetpointMap.pdf");
                    break;
                case ContextHelpTopicType.StorageMode:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "StorageMode.pdf");
                    break;
                case ContextHelpTopicType.SetCycleDetectParametersFromFieldbuses:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "SetCycleDetectParametersFromFieldbuses.pdf");
                    break;
                case ContextHelpTopicType.OptionalAnalysisSettings:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "OptionalAnalysisSettings.pdf");
                    break;
                case ContextHelpTopicType.MeasurementUncertaintySettingsEfficiencies:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "MeasurementUncertaintySettingsEfficiencies.pdf");
                    break;
                case ContextHelpTopicType.MeasurementUncertaintySettingsElectricalPower:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "MeasurementUncertaintySettingsElectricalPower.pdf");
                    break;
                case ContextHelpTopicType.MeasurementUncertaintySettingsMechanicalPower:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "MeasurementUncertaintySettingsMechanicalPower.pdf");
                    break;
                case ContextHelpTopicType.PostToExcel:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "PostToExcel.pdf");
                    break;
                case ContextHelpTopicType.PostUserTableToExcel:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "PostUserTableToExcel.pdf");
                    break;
                case ContextHelpTopicType.AcqModesOptions:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "AcqModesOptions.pdf");
                    break;
                case ContextHelpTopicType.StartSweep:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "StartSweep.pdf");
                    break;
                case ContextHelpTopicType.StopSweep:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "StopSweep.pdf");
                    break;
                case ContextHelpTopicType.RecordingFileSettings:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "RecordingFileSettings.pdf");
                    break;
                case ContextHelpTopicType.DQ0TransformSettings:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "DQ0TransformSettings.pdf");
                    break;
                case ContextHelpTopicType.OffsetAngleEvaluationRoutine:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "OffsetAngleEvaluationRoutine.pdf");
                    break;
                case ContextHelpTopicType.SetpointCollectionEditor:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "SetpointCollectionEditor.pdf");
                    break;
                case ContextHelpTopicType.RosetteFormulaCreator:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "RosetteFormulaCreator.pdf");
                    break;
                case ContextHelpTopicType.SpectrogramDisplay:
                    foundPerceptionHelpFiles = Path.Combine(searchDirectory, "Help", "SpectrogramDisplay.pdf");
                    break;
            }

            return foundPerceptionHelpFiles;
        }


        /// <summary>
        /// Adds the user-facing warning to the silent search; callers treat an empty result as
        /// already reported and stop.
        /// </summary>
        private static string GetPerceptionUserManual()
        {
            var perceptionUserManual = GetPerceptionUserManualLocation();
            if (string.IsNullOrEmpty(perceptionUserManual))
            {
                ShowManualNotFoundMessage();
                return string.Empty;
            }
            return perceptionUserManual;
        }

        private static void ShowManualNotFoundMessage()
        {
            // Environment.NewLine is the first format argument, so the resource text can place
            // line breaks.
            var message = string.Format(Resources.IDS_PERCEPTION_MANUAL_NOT_FOUND_MESSAGE, Environment.NewLine);
            var caption = Resources.IDS_PERCEPTION_MANUAL_NOT_FOUND_CAPTION;
            PerceptionMessageBox.Show(null, message, caption, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Opens the Perception help manual from your installation specific location.
        /// The manual is located in the English manuals install directory
        /// </summary>
        public static void OpenPerceptionManual(IPerceptionHelp perceptionHelper)
        {
            // A null helper still opens the manual, only with an empty destination instead of a
            // topic.
            var namedDestination = string.Empty;
            if (perceptionHelper != null)
                namedDestination = GetNamedDestination(perceptionHelper.HelpTopic);
            OpenPerceptionManual_at_NamedDestination(namedDestination);
        }

        public static void OpenPerceptionHelpFile(ContextHelpTopicType helpTopicType)
        {
            
            // Existence is checked and reported inside OpenPDFUsingDefaultReader, not here.
            var filepath = GetPerceptionContextHelpFilesLocation(helpTopicType);

            PDFHelper.OpenPDFUsingDefaultReader(filepath);
        }
        
        /// <summary>
        /// Maps a help topic to a fixed destination name in the manual; for example, PERCREC_DIALOG
        /// gives "dms16204". An unmapped topic is reported through PERC_ASSERT with its name, and
        /// the method then returns an empty destination.
        /// </summary>
        private static string GetNamedDestination(HelpTopicType helpTopic)
        {
            switch (helpTopic)
            {
                case HelpTopicType.PERCFAST_DIALOG:
                    return "dms16202";
                case HelpTopicType.PROG_OPTIONS_DIALOG:
                    return "dms16206";
                case HelpTopicType.PERCREC_DIALOG:
                    return "dms16204";
                case HelpTopicType.TQSensorProperties:
                    return "dms16208";
                case HelpTopicType.PERCMERGE_DIALOG:
                    return "dms16212";
                case HelpTopicType.PROPEDIT_DIALOG:
                    return "dms16214";
                case HelpTopicType.PantographWizardHelpTopic:
                    return "dms3353300";
                default:
                    var assertMsg = string.Format("No named destination present for helptopic '{0}'",helpTopic);
                    percLib32.PERC_ASSERT(false, assertMsg);
                    return string.Empty;
            }
        }


        public static void OpenCTcablingDocument()
        {
            // GetCTcablingDocumentPath has already warned when it returns empty.
            var document = GetCTcablingDocumentPath();
            if (string.IsNullOrEmpty(document)) return;

            // The cabling document contains only a single page.
            PDFHelper.OpenPDF_at_PageNumber(document, 1);
        }

        /// <summary>
        /// Separates two failures with their own warnings: no manuals install path is known, or
        /// that folder has no top-level file starting with A04775. With several matches, the first
        /// entry GetFiles returns is used.
        /// </summary>
        private static string GetCTcablingDocumentPath()
        {
            var perceptionUserManualDirectory = InstallHelper.GetPerceptionEnglishManualsInstallPath();
            if (!string.IsNullOrEmpty(perceptionUserManualDirectory))
            {
                var foundPerceptionUserManuals = Directory.GetFiles(perceptionUserManualDirectory, "A04775*", SearchOption.TopDirectoryOnly); // Cabling document
                if (foundPerceptionUserManuals == null || foundPerceptionUserManuals.Length == 0)
                {
                    ShowCT_CablingDocument_NotFoundMessage();
                    return string.Empty;
                }

                return foundPerceptionUserManuals[0];
            }

            ShowCT_PerceptionEnglishManuals_NotFoundMessage();
            return string.Empty;
        }

        /// <summary>
        /// Shown when the manuals path is known but no cabling document matches in it.
        /// </summary>
        private static void ShowCT_CablingDocument_NotFoundMessage()
        {
            var message = string.Format(Resources.IDS_EDRIVE_CTDOC_NOT_FOUND_MESSAGE, Environment.NewLine);
            var caption = Resources.IDS_EDRIVE_CTDOC_NOT_FOUND_CAPTION;
            PerceptionMessageBox.Show(null, message, caption, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Shown when the manuals install path is empty.
        /// </summary>
        private static void ShowCT_PerceptionEnglishManuals_NotFoundMessage()
        {
            var message = string.Format(Resources.IDS_EDRIVE_CTMANUALS_NOT_FOUND_MESSAGE, Environment.NewLine);
            var caption = Resources.IDS_EDRIVE_CTMANUALS_NOT_FOUND_CAPTION;
            PerceptionMessageBox.Show(null, message, caption, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1);
        }
    }
}
