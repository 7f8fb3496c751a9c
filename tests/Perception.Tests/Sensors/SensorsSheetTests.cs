/*
 * Drives the sensors sheet the way a user would. Each test opens the sheet in a shown form with a
 * normal-mode test program, then opens a user database in a temporary folder through the sheet's
 * tree. The tests then call side-bar click handlers, fill the private boxes of the sheet's
 * sections and change the selected tree node. Selecting another node is what commits the edits to
 * the sensor. Several tests save or close the database and reopen it to find the sensor again
 * through the search bar. Dispose closes the form, destroys the sheet, closes every open database
 * and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Perception.Controls.NavigatorTrees;
using Perception.Controls.Search;
using Perception.Interfaces;
using Perception.SensorManagement;
using Perception.Sheets.Sensors;
using Perception.Tests.Sheets;
using PerceptionCommon;
using Xunit;

namespace Perception.Tests.Sensors
{
    public class SensorsSheetTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "SensorsSheetTests_" + Guid.NewGuid().ToString("N"));
        private readonly Form _form;
        private readonly SensorsSheet _sheet;

        public SensorsSheetTests()
        {
            Directory.CreateDirectory(_folder);
            _sheet = (SensorsSheet)SheetHost.Open(typeof(SensorsSheet), new TestProgram(UserMode.Normal));
            // The sheet is shown before any test runs, so its tree and sections exist when the
            // tests reach them.
            _form = SheetHost.Show(_sheet);
        }

        public void Dispose()
        {
            _form.Close();
            SheetManager.Instance.Destroy(_sheet);
            _form.Dispose();
            // The sensor manager is shared, so every database it still holds is closed before the
            // folder is deleted.
            foreach (ISensorDatabase database in SensorManager.Instance.DatabaseCollections.ToList())
                SensorManager.Instance.Close(database.Path);
            Directory.Delete(_folder, true);
        }

        /// <summary>Opens the file as the user database through the sheet's tree and waits until it is loaded.</summary>
        private ISensorDatabase OpenUserDataBase(string path)
        {
            Assert.True(_sheet.Tree.OpenUserDataBase(path));
            // Loading runs in the background. The loop polls every 50 ms for at most 600 turns,
            // about 30 seconds, then goes on even if loading has not finished.
            for (int i = 0; i < 600 && SensorManager.Instance.LoadingDB; i++)
                Thread.Sleep(50);
            // DoEvents lets the form handle messages queued during loading before the tree is
            // rebuilt.
            Application.DoEvents();
            _sheet.Tree.RefreshTree();
            // Single throws unless exactly one open database has this path.
            return SensorManager.Instance.DatabaseCollections.Single(d => d.Path == path);
        }

        private static void Click(object sideBar, string handler)
        {
            // The handlers are private click methods, called with a null sender and empty event
            // arguments.
            sideBar.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(sideBar, new object[] { null, EventArgs.Empty });
        }

        private DataBaseNode DataBaseNode()
        {
            // The database node is searched among the children of the root nodes. Single requires
            // exactly one database node.
            return _sheet.Tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).OfType<DataBaseNode>().Single();
        }

        [Fact]
        public void SheetManagerListsTheSensorsSheetAndOpensItNamedAndTheWorkbenchKeepsItsName()
        {
            Assert.NotEqual(ManuallyCreateType.MustNotCreate, Misc.IsManuallyCreatableSheet(typeof(SensorsSheet)));
            Assert.Contains(_sheet, SheetManager.Instance.Sheets);
            Assert.Equal("Sensors", _sheet.UserName);
            Assert.IsType<RootSensorGroupNode>(_sheet.Tree.Nodes[0]);

            _sheet.UserName = "Bench sensors";
            // SaveAndRestore yields a new sheet, and only its user name is checked. That copy is
            // disposed here because Dispose handles only the original sheet.
            var restored = (SensorsSheet)SheetHost.SaveAndRestore(_sheet);
            Assert.Equal("Bench sensors", restored.UserName);
            restored.Dispose();
        }

        private static T Field<T>(object owner, string name)
        {
            // Without DeclaredOnly or a walk up the base types, a private field of a base class is
            // not found. The field must belong to the runtime type or be non-private.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>The unit, range and excitation boxes of the transducer section and the boxes of its two-point panel.</summary>
        private string[] TransducerBoxes()
        {
            var section = _sheet.Transducer;
            var twoPoint = Field<Perception.Sheets.Sensors.Sections.Linearization.TwoPointLinearization>(section, "m_ucTwoPointUsedLinearization");
            return new Control[] { Field<ComboBox>(section, "cmbUnits"), Field<TextBox>(section, "tbMin"), Field<TextBox>(section, "tbMax"), Field<ComboBox>(Field<object>(section, "excitation_settings"), "cmbExcitation"),
                Field<TextBox>(twoPoint, "txtX1"), Field<TextBox>(twoPoint, "txtY1"), Field<TextBox>(twoPoint, "txtX2"), Field<TextBox>(twoPoint, "txtY2") }.Select(c => c.Text).ToArray();
        }

        [Fact]
        public void BridgeSensorEditedInTheSheetIsSavedToANewDatabaseAndShownAgainAfterReopening()
        {
            string path = Path.Combine(_folder, "User.sdf");
            OpenUserDataBase(path);
            // AddNewGroup leaves the new group selected, and that selection is where the side-bar
            // buttons add their sensors.
            DataBaseNode().AddNewGroup();
            Assert.IsType<SensorGroupNode>(_sheet.Tree.SelectedNode);

            Click(_sheet.SensorsBar, "btnBridge_Click");
            var node = Assert.IsType<SensorNode>(_sheet.Tree.SelectedNode);
            Assert.IsType<BridgeSensor>(node.Sensor);
            node.Sensor.Name = "Load cell LC1";
            node.Sensor.SerialNumber = "SN-1";
            var section = _sheet.Transducer;
            var cmbLinearization = Field<ComboBox>(section, "cmbLinearization");
            // Choosing the two-point item makes the section use its two-point panel, whose boxes
            // are filled below.
            cmbLinearization.SelectedItem = cmbLinearization.Items.Cast<Perception.Sheets.Sensors.Sections.SensorLinConversionTypeWrapper>().Single(w => w.Type == SensorLinConversionType.TwoPoint);
            var twoPoint = Field<Perception.Sheets.Sensors.Sections.Linearization.TwoPointLinearization>(section, "m_ucTwoPointUsedLinearization");
            Field<ComboBox>(section, "cmbUnits").Text = "kN";
            Field<TextBox>(section, "tbMin").Text = "0";
            Field<TextBox>(section, "tbMax").Text = "50";
            Field<ComboBox>(Field<object>(section, "excitation_settings"), "cmbExcitation").Text = "5";
            Field<TextBox>(twoPoint, "txtX1").Text = "0";
            Field<TextBox>(twoPoint, "txtY1").Text = "0";
            Field<TextBox>(twoPoint, "txtX2").Text = "2";
            Field<TextBox>(twoPoint, "txtY2").Text = "50";
            // Selecting the parent group commits the edited sections to the sensor before the
            // database is saved.
            _sheet.Tree.SelectedNode = node.Parent;

            string saved = Path.Combine(_folder, "Saved.sdf");
            // Saving may load the database in the background, so LoadingDB is polled before the
            // file is closed and reopened.
            Assert.True(_sheet.Tree.SaveUserDataBase(saved));
            for (int i = 0; i < 600 && SensorManager.Instance.LoadingDB; i++)
                Thread.Sleep(50);
            SensorManager.Instance.Close(saved);
            OpenUserDataBase(saved);

            // The search ignores case: "load CELL" finds "Load cell LC1", and only that sensor.
            List<ISearchControlResultObject> found = _sheet.SearchBar.GetObjects("load CELL");
            var result = Assert.Single(found);
            Assert.Equal("Load cell LC1", result.ToString());
            // Selecting the search result selects the sensor's node in the tree, which loads the
            // sensor into the sections read next.
            _sheet.SearchBar.SelectedObject = result;
            var selected = Assert.IsType<SensorNode>(_sheet.Tree.SelectedNode);
            Assert.Equal("SN-1", selected.Sensor.SerialNumber);
            var bridge = Assert.IsType<BridgeSensor>(selected.Sensor);
            // After reopening, the range and the y values of the two points are shown with the
            // unit kN and the excitation with V. The x values of the two points are shown bare.
            Assert.Equal(new[] { "kN", "0 kN", "50 kN", "5 V", "0", "0 kN", "2", "50 kN" }, TransducerBoxes());

            // An amplifier channel whose bridge excitation reaches from 0.5 to 10 V takes the sensor; one without bridge excitation doesn't.
            var channel = new SensorManagement.SensorMatchTests.Channel();
            channel.Ranges[903] = new[] { 0.5, 10.0 };
            // Only the boolean result is checked; the reason, capability and clipping outputs are
            // not.
            Assert.True(SensorManager.Instance.SensorSupportedByTargetEx(channel, bridge, out SensorManager.SensorNotSupportedByTargetReason reason, out Array caps, out Array values, out Dictionary<int, List<double>> unsupported, out Array clipped, false, false));
            // A fresh channel with no ranges set refuses the same sensor.
            Assert.False(SensorManager.Instance.SensorSupportedByTargetEx(new SensorManagement.SensorMatchTests.Channel(), bridge, out reason, out caps, out values, out unsupported, out clipped, false, false));
        }

        [Fact]
        public void ProbeButtonsAddTheirSubtypeToTheGroupOfTheSelectedSensor()
        {
            OpenUserDataBase(Path.Combine(_folder, "User.sdf"));
            DataBaseNode().AddNewGroup();
            Click(_sheet.SensorsBar, "btnVoltage_Click");
            // The group is taken from the new voltage sensor's parent, since the probe buttons add
            // to the group of the selected sensor.
            var group = (SensorGroupNode)_sheet.Tree.SelectedNode.Parent;

            // Each button adds a sensor and selects it, so the selected node is read right after
            // each click.
            Click(_sheet.SensorsBar, "btnVoltageProbe_Click");
            var probe = Assert.IsType<VoltageSensor>(((SensorNode)_sheet.Tree.SelectedNode).Sensor);
            Assert.Equal(VoltageSensor.VoltageSensorType.Probe10X, probe.VoltageSensorSubType);
            Click(_sheet.SensorsBar, "btnCurrentProbeAout_Click");
            var current = Assert.IsType<CurrentSensor>(((SensorNode)_sheet.Tree.SelectedNode).Sensor);
            Assert.Equal(CurrentSensor.CurrentSensorType.Probe100MV, current.CurrentSensorSubType);

            // The group now holds the voltage sensor and the two probes, and each of them points
            // back to that group.
            Assert.Equal(3, group.SensorGroup[0].Sensors.Cast<ISensor>().Count());
            Assert.All(group.SensorGroup[0].Sensors.Cast<ISensor>(), s => Assert.Same(group.SensorGroup[0], s.Group));
        }

        [Fact]
        public void SearchMatchesGroupsOnlyForAQueryAndSkipsRemovedSensors()
        {
            OpenUserDataBase(Path.Combine(_folder, "User.sdf"));
            DataBaseNode().AddNewGroup();
            Click(_sheet.SensorsBar, "btnVoltage_Click");
            ISensor kept = ((SensorNode)_sheet.Tree.SelectedNode).Sensor;
            Click(_sheet.SensorsBar, "btnVoltage_Click");
            var removed = (SensorNode)_sheet.Tree.SelectedNode;
            kept.Name = "Grip force";
            removed.Sensor.Name = "Grip torque";
            removed.Delete();

            // "grip" matches both names, but only the sensor that was not deleted is returned.
            Assert.Equal(new[] { "Grip force" }, _sheet.SearchBar.GetObjects("grip").Select(r => r.ToString()).ToArray());
            Assert.Contains("Group", _sheet.SearchBar.GetObjects("GROUP").Select(r => r.ToString()));
            // An empty query must not return the group, although a query that names it does.
            Assert.DoesNotContain(_sheet.SearchBar.GetObjects(string.Empty), r => r.ToString() == "Group");
        }

        [Fact]
        public void SensorsBarIsOffForTheRootAndForUsersWithoutWriteRights()
        {
            OpenUserDataBase(Path.Combine(_folder, "User.sdf"));
            // With the root node selected there is no group to add to, so the bar is off.
            _sheet.Tree.SelectedNode = _sheet.Tree.Nodes[0];
            Assert.False(_sheet.SensorsBar.Enabled);
            DataBaseNode().AddNewGroup();
            Assert.True(_sheet.SensorsBar.Enabled);

            // Restricting the user turns the bar off again, even with a group selected.
            _sheet.SensorsBar.Restrictions = RestrictionsType.Restricted_User;
            Assert.False(_sheet.SensorsBar.Enabled);
        }
    
        [Fact]
        public void NameEditedInGeneralInfoIsStoredWhenAnotherNodeIsSelected()
        {
            string path = Path.Combine(_folder, "User.sdf");
            OpenUserDataBase(path);
            DataBaseNode().AddNewGroup();
            Click(_sheet.SensorsBar, "btnTemperatureTC_Click");
            var node = (SensorNode)_sheet.Tree.SelectedNode;
            // tbName is a private field of the general-info section, so reflection reads it.
            var tbName = (TextBox)typeof(Perception.Sheets.Sensors.Sections.GeneralInfoUserControl).GetField("tbName", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_sheet.GeneralInfo);
            Assert.Equal(node.Sensor.Name, tbName.Text);

            tbName.Text = "Exhaust TC";
            // Setting Text from code leaves Modified false, so it is set by hand to mark the box
            // as edited.
            tbName.Modified = true;
            _sheet.Tree.SelectedNode = node.Parent;
            Assert.Equal("Exhaust TC", node.Sensor.Name);

            // Closing and reopening the same file shows that the new name was written to it, not
            // only to the sensor in memory.
            SensorManager.Instance.Close(path);
            OpenUserDataBase(path);
            Assert.Single(_sheet.SearchBar.GetObjects("exhaust"));
            Assert.IsType<Thermo_TC_Sensor>(SensorManager.Instance.GetWritableDatabase().Sensors.Cast<ISensor>().Single());
        }
    
        [Fact]
        public void UnitsAndTabularLinearizationSetInTheTransducerSectionAreWrittenToTheSensor()
        {
            OpenUserDataBase(Path.Combine(_folder, "User.sdf"));
            DataBaseNode().AddNewGroup();
            Click(_sheet.SensorsBar, "btnVoltage_Click");
            var node = (SensorNode)_sheet.Tree.SelectedNode;
            Type section = typeof(Perception.Sheets.Sensors.Sections.TransducerCharacteristicsUserControl);
            var cmbUnits = (ComboBox)section.GetField("cmbUnits", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_sheet.Transducer);
            var cmbLinearization = (ComboBox)section.GetField("cmbLinearization", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_sheet.Transducer);

            cmbUnits.Text = "bar";
            // Choosing the tabular item must make the section show its tabular panel, which the
            // next line checks.
            cmbLinearization.SelectedItem = cmbLinearization.Items.Cast<Perception.Sheets.Sensors.Sections.SensorLinConversionTypeWrapper>().Single(w => w.Type == SensorLinConversionType.Tabular);
            Assert.IsType<Perception.Sheets.Sensors.Sections.Linearization.TabularLinearization>(section.GetField("m_ucTabularUsedLinearization", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_sheet.Transducer));
            _sheet.Tree.SelectedNode = node.Parent;

            node.Sensor.GetSetting(SensorSettingType.GenericTransducer_UnitsString, out object units);
            Assert.Equal("bar", units);
            node.Sensor.GetLinearizationSettings(out SensorLinearizationType type, out Array data, out SensorLinConversionType conversion);
            Assert.Equal(SensorLinConversionType.Tabular, conversion);
            // No points were entered, so the default table (0,0), (1,1) is written.
            Assert.Equal(new double[] { 0, 0, 1, 1 }, data.Cast<double>().ToArray());
        }

        [Fact]
        public void AnImageClearedOnOneSensorStaysWithItAndTheNextSensorKeepsItsOwn()
        {
            var first = (Sensor)SensorManager.Instance.CreateSensor(SensorType.Voltage, "First", false);
            var second = (Sensor)SensorManager.Instance.CreateSensor(SensorType.Voltage, "Second", false);
            first.SensorImage = new System.Drawing.Bitmap(10, 10);
            // The two images differ in size, so each sensor has its own.
            second.SensorImage = new System.Drawing.Bitmap(20, 20);
            var info = _sheet.GeneralInfo;

            info.SetCurrentSensor(first);
            // Clearing takes effect on Apply and leaves the first sensor with no image.
            info.ClearSensorImage();
            Assert.True(info.Apply());
            Assert.Null(first.SensorImage);

            info.SetCurrentSensor(second);
            // Loading the second sensor must not carry the cleared state over, so Apply keeps its
            // image.
            Assert.True(info.Apply());
            Assert.NotNull(second.SensorImage);
        }
    }
}
