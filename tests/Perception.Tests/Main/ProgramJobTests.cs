/*
 * Runs each of the main program's window-opening scenarios as a job in a separate host process and
 * checks its verdict. The job name, and for some jobs a file path, is passed on the host's command
 * line. A job passes only when the process ends within a minute, the last line of its output is
 * "ok" and its exit code is zero. Jobs that need connected devices go through
 * AssertJobWithDevices, which installs a driver with devices first and removes it afterwards.
 * Membership in the DriverStartTests collection makes xUnit run these tests one after another with
 * that collection's tests, not in parallel with them.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Perception.Tests.Main
{
    /// <summary>
    /// The main program's jobs that open windows, each run by Perception.Tests.ProgramHost in a process of its
    /// own (under Mono, windows of a test's own UI thread make later dialog tests of the same process hang).
    /// </summary>
    [Collection(nameof(DriverCommonAPI.DriverStartTests))]
    public class ProgramJobTests
    {
        /// <summary>
        /// Internal so other test classes can run host jobs too. The job string is appended
        /// unquoted, so any space in it starts a further argument for the host.
        /// </summary>
        internal static void AssertJob(string job)
        {
            // This process holds its own display connection first: Xvfb resets when its last client ends, and a
            // connection tried while it resets fails for the rest of the run.
            Assert.True(System.Windows.Forms.SystemInformation.DoubleClickTime > 0);
            // The host executable is expected next to the test assembly.
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Perception.Tests.ProgramHost.exe");
            // The Mono.Runtime type exists only when running under Mono.
            bool mono = Type.GetType("Mono.Runtime") != null;
            // For the job "menu" this gives the command mono with the arguments "<exe>" menu under
            // Mono, and the exe with the argument menu elsewhere.
            var start = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + job)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            // UseShellExecute must be false for StandardOutput to be redirected.
            using (Process process = Process.Start(start))
            {
                // Reading starts before the wait. Without it, a host that fills the pipe buffer
                // would block on writing and never exit, and the wait below would time out.
                var output = process.StandardOutput.ReadToEndAsync();
                // Waits at most 60000 ms. On timeout the host is killed before the failure, so a
                // hung window does not outlive the test.
                if (!process.WaitForExit(60000))
                {
                    process.Kill();
                    Assert.Fail(job + " did not end");
                }
                // Mono writes its loader warnings (WPF types it lacks) to the same output before the job's verdict.
                Assert.EndsWith("\nok", "\n" + output.Result.Trim());
                Assert.Equal(0, process.ExitCode);
            }
        }

        /// <summary>The job, with two stand-in devices (Left with two channels, Right with one) the program's start connects.</summary>
        private static void AssertJobWithDevices(string job)
        {
            // Returns the folder of the installed driver, which the finally block deletes.
            string drivers = DriverCommonAPI.DriverStartTests.InstallDriverWithDevices("MX1609,Left,127.0.0.2,2;MX471,Right,127.0.0.3,1");
            try
            {
                AssertJob(job);
            }
            finally
            {
                // Runs even when the job fails, so later tests in this process do not see the
                // devices setting.
                Environment.SetEnvironmentVariable(Hbm.Api.Common.DaqEnvironment.DevicesSetting, null);
                Directory.Delete(drivers, true);
            }
        }

        /// <summary>
        /// Each extension is a separate job name, and each runs in its own host process.
        /// </summary>
        [Theory]
        [InlineData("workbench.pVWB")]
        [InlineData("workbench.cVWB")]
        public void ASavedWorkbenchOpensAgainWithItsLayout(string job)
        {
            AssertJob(job);
        }

        [Fact]
        public void LogfileEnableSwitchesManualEntriesAndTheMenuShowsIt()
        {
            AssertJob("menu");
        }

        [Fact]
        public void ASecondStartHandsItsWorkbenchFileToTheFirst()
        {
            AssertJob("handover");
        }

        [Fact]
        public void AWorkbenchFileOnTheCommandLineIsOpenedAtStart()
        {
            AssertJob("startfile");
        }

        [Fact]
        public void FileOpenOfAWorkbenchKeepsTheMainWindow()
        {
            AssertJob("fileopen");
        }

        [Fact]
        public void FileNewEmptiesTheWorkbenchInTheSameMainWindow()
        {
            AssertJob("filenew");
        }

        [Fact]
        public void TheFileMenuListsTheLoadedExperimentsAndOpensOne()
        {
            AssertJob("recentexperiments");
        }

        [Fact]
        public void SaveExperimentAsOpensTheFileDialogForExperiments()
        {
            AssertJob("saveexperimentas");
        }

        [Fact]
        public void LogfileAppendWritesTheChosenValuesIntoTheLogFile()
        {
            // append, balance and reboot are the jobs here that need the devices connected at
            // start.
            AssertJobWithDevices("append");
        }

        [Fact]
        public void LogfileConfigurationKeepsTheFileEntriesAndSwitches()
        {
            AssertJob("logconfig");
        }

        [Fact]
        public void LogfileClearLogEmptiesTheLogFile()
        {
            AssertJob("clearlog");
        }

        [Fact]
        public void LogfileOpenInExcelTellsTheSpreadsheetProgramIsNotThereNamingTheFile()
        {
            AssertJob("openinexcel");
        }

        [Fact]
        public void TheScriptManagerOffersTheProgramsOpenActions()
        {
            AssertJob("scriptmanager");
        }

        [Fact]
        public void FilePreferencesShowsItsPagesAndApplyWritesASetting()
        {
            AssertJob("preferences");
        }

        [Fact]
        public void ManageSheetsCreatesTheFormulaSheet()
        {
            AssertJob("formulasheet");
        }

        [Fact]
        public void AWorkbenchWithFourKindsOfSheetsSavesAndOpensWithAllFour()
        {
            AssertJob("sheets");
        }

        [Fact]
        public void AUserKeyPaneOffersTheThreeKindsOfKeysAndKeepsThemWithTheWorkbench()
        {
            AssertJob("userkeys");
        }

        [Fact]
        public void FileExportRecordingWritesTheDisplayedTracesWithTheRecordingsValuesIntoACsvFile()
        {
            AssertJob("export");
        }

        [Fact]
        public void NavigationKeysPropertiesSetsAKeyThatMovesTheDisplayCursorToTheNextLevelCrossing()
        {
            AssertJob("navigationkeys");
        }

        [Fact]
        public void ControlBalanceZeroesAChannelAndUndoGivesItsValueBack()
        {
            AssertJobWithDevices("balance");
        }

        [Fact]
        public void ControlVoiceMarkTwiceMarksTheActiveRecordingWhereTheNextVoiceMarkKeyFindsIt()
        {
            AssertJob("voicemark");
        }

        [Fact]
        public void ControlRebootRebootsTheCheckedDeviceAlone()
        {
            AssertJobWithDevices("reboot");
        }

        [Fact]
        public void AnExperimentLoadedChangedAndSavedKeepsTheChangeAndClosesWithItsMenuItem()
        {
            AssertJob("experiment");
        }

        [Fact]
        public void LoadExperimentFromTheFileMenuShowsItsResultOwnedByTheMainWindow()
        {
            AssertJob("loadexperiment");
        }

        [Fact]
        public void DefinerModeRefusesAWrongPasswordAndGoesOnToItsLicenceWithTheRightOne()
        {
            AssertJob("definerpassword");
        }

        [Fact]
        public void ChangePasswordRefusesAWrongOldPassword()
        {
            AssertJob("changepassword");
        }

        [Fact]
        public void ControlRestrictionsRestrictThePowerWizardItemPicked()
        {
            AssertJob("controlrestrictions");
        }

        [Fact]
        public void F1OpensNoHelpWithViewHelpRestrictedWhichTheDefinerModeShowsShaded()
        {
            AssertJob("helprestricted");
        }

        [Fact]
        public void TheSavedPasswordAndMenuRestrictionAreInForceAfterTheNextStart()
        {
            // The GUID in "N" format gives a file name that no other run shares. File.Delete does
            // not throw if the save job never created the file.
            string file = Path.Combine(Path.GetTempPath(), "perception-restrictions-" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                // Saving and reading happen in two separate host processes, so the read job sees
                // only what the file carries across a fresh start.
                AssertJob("restrictionssave " + file);
                AssertJob("restrictionsread " + file);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ASheetPrintsItsDisplaysAndCopiesPastesAndDeletesThemThroughClipboardAndFile()
        {
            AssertJob("usersheetedit");
        }

        [Fact]
        public void PrintSettingsFromFileShowsTheRecordingsSettingsAsTables()
        {
            AssertJob("printsettingsfile");
        }
    }
}
