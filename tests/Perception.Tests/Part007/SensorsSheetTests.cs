using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Perception.Controls.NavigatorTrees;
using Perception.Controls.Search;
using Perception.SensorManagement;
using Perception.Sheets.Sensors;
using PerceptionCommon;
using Xunit;

namespace Perception.Tests.Part007
{
    public class SensorsSheetTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "SensorsSheetTests_" + Guid.NewGuid().ToString("N"));
        private readonly Form _form = new Form();
        private readonly SensorsSheet _sheet;

        public SensorsSheetTests()
        {
            Directory.CreateDirectory(_folder);
            _sheet = (SensorsSheet)SheetManager.Instance.Create(typeof(SensorsSheet));
            _sheet.Dock = DockStyle.Fill;
            _form.Controls.Add(_sheet);
            _form.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            _form.Close();
            SheetManager.Instance.Destroy(_sheet);
            _form.Dispose();
            foreach (ISensorDatabase database in SensorManager.Instance.DatabaseCollections.ToList())
                SensorManager.Instance.Close(database.Path);
            Directory.Delete(_folder, true);
        }

        /// <summary>Opens the file as the user database through the sheet's tree and waits until it is loaded.</summary>
        private ISensorDatabase OpenUserDataBase(string path)
        {
            Assert.True(_sheet.Tree.OpenUserDataBase(path));
            for (int i = 0; i < 600 && SensorManager.Instance.LoadingDB; i++)
                Thread.Sleep(50);
            Application.DoEvents();
            _sheet.Tree.RefreshTree();
            return SensorManager.Instance.DatabaseCollections.Single(d => d.Path == path);
        }

        private static void Click(object sideBar, string handler)
        {
            sideBar.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(sideBar, new object[] { null, EventArgs.Empty });
        }

        private DataBaseNode DataBaseNode()
        {
            return _sheet.Tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).OfType<DataBaseNode>().Single();
        }

        [Fact]
        public void SheetManagerListsTheSensorsSheetAndOpensItNamed()
        {
            string folder = Path.GetDirectoryName(typeof(SensorsSheet).Assembly.Location);
            Assert.Contains(SheetManager.FindSheetTypes(folder), t => t.FullName == typeof(SensorsSheet).FullName);
            Assert.NotEqual(ManuallyCreateType.MustNotCreate, Misc.IsManuallyCreatableSheet(typeof(SensorsSheet)));

            Assert.Contains(_sheet, SheetManager.Instance.Sheets);
            Assert.Equal("Sensors", _sheet.UserName);
            Assert.IsType<RootSensorGroupNode>(_sheet.Tree.Nodes[0]);
        }
    }
}
