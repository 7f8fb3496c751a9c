/*
 * Covers the TALNOREN formula sheet: its registration and creation through the sheet manager,
 * saving and loading its result table as a ".Table" XML file with its error cases, laying out the
 * operation form's display and user-key tabs for each test type, and keeping display, table and
 * keys in saved sheet state. The Setup helper gives every channel a name equal to its property
 * name, so trace names can be checked directly against those names. Each test instance gets its
 * own temporary file path, which Dispose deletes after every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Perception.IEC62271;
using Perception.Sheets.TALNOREN.Formulas;
using Xunit;

namespace Perception.Tests.TALNORENFormulasSheet
{
    public class TALNORENSheetTests : IDisposable
    {
        /// <summary>
        /// The "N" GUID format gives 32 hex digits with no hyphens, so each instance gets a file
        /// name no other instance uses.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), "talnoren_" + Guid.NewGuid().ToString("N") + ".Table");

        public void Dispose()
        {
            // File.Delete does not throw when the file was never made, so tests that never write
            // it still end cleanly.
            File.Delete(_file);
        }

        /// <summary>
        /// Walks the whole control tree depth-first, returning each child before that child's own
        /// descendants.
        /// </summary>
        private static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                    yield return grandChild;
            }
        }

        /// <summary>
        /// Returns the first match in that walk order; First throws if the form has no control of
        /// that type.
        /// </summary>
        private static T Find<T>(Control parent)
        {
            return AllControls(parent).OfType<T>().First();
        }

        /// <summary>
        /// Both travel-signal flags are always on; test type, single phase, grouping and user-key
        /// overruling come from the arguments.
        /// </summary>
        private static TALNORENSetup Setup(TALNOREN_MeasurementType type, bool singlePhase = false, bool grouped = false, bool overruling = false)
        {
            var setup = new TALNORENSetup();
            setup.CommonSetup.TestType = type;
            setup.CommonSetup.SinglePhase = singlePhase;
            setup.CommonSetup.UseTravelSignal = true;
            setup.CommonSetup.UseOpenCloseControllingTravelSignal = true;
            var oco = setup.TALNORENSwitchGearOCO;
            oco.I1 = "I1"; oco.I2 = "I2"; oco.I3 = "I3"; oco.U1 = "U1"; oco.U2 = "U2"; oco.U3 = "U3";
            oco.Travel = "Travel"; oco.ItrOpen = "ItrOpen"; oco.ItrClose = "ItrClose";
            oco.DisplayGroupVoltagesCurrents = grouped;
            oco.UseUserKeyOverruling = overruling;
            var noLoad = setup.TALNORENSwitchGearNoLoad;
            noLoad.Ucs1 = "Ucs1"; noLoad.Ucs2 = "Ucs2"; noLoad.Ucs3 = "Ucs3"; noLoad.Travel = "Travel"; noLoad.ItrOpen = "ItrOpen"; noLoad.ItrClose = "ItrClose";
            return setup;
        }

        [Fact]
        public void TheSheetManagerListsTheSheetAndOpensItWithTheDefaultTableOfItsTest()
        {
            string folder = Path.GetDirectoryName(typeof(TALNOREN_SheetControl).Assembly.Location);
            Assert.Contains(typeof(TALNOREN_SheetControl), SheetManager.FindSheetTypes(folder));
            Assert.Equal("IDS_USERNAME", SheetManager.GetInformationProvider(typeof(TALNOREN_SheetControl)).Name);

            // The sheet is made through the singleton manager and destroyed in the finally block,
            // so a failing assertion does not leave it in the manager's Sheets.
            var sheet = (TALNOREN_SheetControl)SheetManager.Instance.Create(typeof(TALNOREN_SheetControl));
            try
            {
                Assert.Contains(sheet, SheetManager.Instance.Sheets);
                Assert.NotNull(sheet.Icon);
                TALNOREN_Table table = Find<TALNOREN_Table>(sheet);
                // The table indexer is [row, column]: the 2 by 3 table below is written at [1, 2]
                // and reads back 2 rows and 3 columns.
                Assert.Equal(6, table.table1.RowCount);
                Assert.Equal("OCO", table.table1[0, 0]);
                Assert.Equal("Peak current", table.table1[4, 0]);
            }
            finally
            {
                SheetManager.Instance.Destroy(sheet);
            }
        }

        [Fact]
        public void ResultTableSavedToATableFileLoadsBack()
        {
            using (var table = new TALNOREN_Table())
            {
                // SetSize takes rows first, then columns.
                table.table1.SetSize(2, 3);
                table.table1[1, 2] = "42 ms";
                string error;
                Assert.True(table.SaveToFile(_file, out error));
                // The saved file is XML whose root element is TableRoot.
                Assert.Equal("TableRoot", LoadXml(_file).DocumentElement.Name);

                using (var loaded = new TALNOREN_Table())
                {
                    Assert.True(loaded.LoadFromFile(_file, out error));
                    Assert.Equal(2, loaded.table1.RowCount);
                    Assert.Equal(3, loaded.table1.ColumnCount);
                    Assert.Equal("42 ms", loaded.table1[1, 2]);
                }
            }
        }

        private static XmlDocument LoadXml(string file)
        {
            var doc = new XmlDocument();
            doc.Load(file);
            return doc;
        }

        [Fact]
        public void TableFilesThatAreMissingOrHoldNoTableAreRefused()
        {
            using (var table = new TALNOREN_Table())
            {
                string error;
                // The file has not been written yet at this point, so the missing-file error comes
                // first.
                Assert.False(table.LoadFromFile(_file, out error));
                Assert.Contains("does not exist", error);

                // Well-formed XML with another root element is still refused, with an error about
                // a user table.
                File.WriteAllText(_file, "<Other/>");
                Assert.False(table.LoadFromFile(_file, out error));
                Assert.Contains("user table", error);
            }
        }

        [Fact]
        public void TableFilesThatCannotBeParsedOrWrittenGiveAnError()
        {
            using (var table = new TALNOREN_Table())
            {
                string error;
                // An unclosed root element cannot be parsed.
                File.WriteAllText(_file, "<TableRoot>");
                Assert.False(table.LoadFromFile(_file, out error));
                Assert.NotEmpty(error);

                // The target path treats a file as a folder, so the save cannot succeed.
                Assert.False(table.SaveToFile(Path.Combine(_file, "copy.Table"), out error));
                Assert.NotEmpty(error);
            }
        }

        [Fact]
        public void TheDisplayIsLaidOutForTheTestType()
        {
            using (var form = new TALNOREN_OperationForm())
            {
                // The pane collection is taken once, and later assertions show the same collection
                // following each ConfigureUI call.
                var panes = form.Display.pDisplay.TimeDisplay.Panes;

                form.ConfigureUI(Setup(TALNOREN_MeasurementType.OCO));
                // Without grouping, OCO gives eight panes, one per signal, with ItrClose as a
                // second trace beside ItrOpen in the last pane.
                Assert.Equal(new[] { "I1", "I2", "I3", "U1", "U2", "U3", "Travel", "ItrOpen" }, panes.Select(p => p.Traces[0].Name));
                Assert.Equal("ItrClose", panes[7].Traces[1].Name);
                Assert.True(panes[0].Traces[0].ShowZeroLine);

                form.ConfigureUI(Setup(TALNOREN_MeasurementType.OCO, grouped: true));
                // Grouping puts three traces in each of the first two panes, then one, then two:
                // four panes in all.
                Assert.Equal(new[] { 3, 3, 1, 2 }, panes.Select(p => p.Traces.Count));

                form.ConfigureUI(Setup(TALNOREN_MeasurementType.NoLoad, singlePhase: true));
                // Single-phase NoLoad keeps only the first phase voltage, followed by travel and
                // ItrOpen.
                Assert.Equal(new[] { "Ucs1", "Travel", "ItrOpen" }, panes.Select(p => p.Traces[0].Name));

                form.ConfigureUI(Setup(TALNOREN_MeasurementType.SymmetricalPowerFactor));
                // For this test type the display gets no panes at all.
                Assert.Empty(panes);

                // A setup that leaves the display alone keeps its layout.
                form.ConfigureUI(Setup(TALNOREN_MeasurementType.OCO));
                TALNORENSetup keep = Setup(TALNOREN_MeasurementType.NoLoad);
                keep.CommonSetup.ModifyDisplay = false;
                form.ConfigureUI(keep);
                // With ModifyDisplay off, the eight OCO panes from the call before stay in place.
                Assert.Equal(8, panes.Count);
            }
        }

        [Fact]
        public void TheSecondUserKeyTabShowsOnlyForOcoWithOverruling()
        {
            using (var form = new TALNOREN_OperationForm())
            {
                TabControl tabs = Find<TabControl>(form);
                form.ConfigureUI(Setup(TALNOREN_MeasurementType.OCO, overruling: true));
                // OCO with overruling shows two user-key tabs.
                Assert.Equal(2, tabs.TabPages.Count);

                form.ConfigureUI(Setup(TALNOREN_MeasurementType.NoLoad, overruling: true));
                Assert.Equal(1, tabs.TabPages.Count);
                // Any other type falls back to a single tab with empty text.
                Assert.Equal(string.Empty, tabs.TabPages[0].Text);
            }
        }

        [Fact]
        public void TheSheetStateKeepsDisplayTableAndUserKeys()
        {
            var doc = new XmlDocument();
            XmlNode root = doc.AppendChild(doc.CreateElement("SHEET"));
            using (var form = new TALNOREN_OperationForm())
            {
                form.ConfigureUI(Setup(TALNOREN_MeasurementType.OCO, grouped: true));
                Find<TALNOREN_Table>(form).table1[0, 1] = "kept";
                Find<UserKeyContainer>(form).Keys.Buttons[0].Text = "Key kept";
                // SaveToXml writes child nodes under the given root, checked below by their paths.
                form.SaveToXml(doc, root);
            }
            Assert.NotNull(root.SelectSingleNode("DISPLAY1"));
            Assert.NotNull(root.SelectSingleNode("TABLE1"));
            Assert.NotNull(root.SelectSingleNode("Splitter/SplitterPanel2Width"));

            using (var form = new TALNOREN_OperationForm())
            {
                // A new form restores the grouped layout, table cell and key text from the node
                // alone, with no ConfigureUI call.
                form.LoadFromXml(root);
                Assert.Equal(new[] { 3, 3, 1, 2 }, form.Display.pDisplay.TimeDisplay.Panes.Select(p => p.Traces.Count));
                Assert.Equal("kept", Find<TALNOREN_Table>(form).table1[0, 1]);
                Assert.Equal("Key kept", Find<UserKeyContainer>(form).Keys.Buttons[0].Text);
            }
        }
    }
}
