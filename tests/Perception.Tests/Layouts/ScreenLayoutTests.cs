using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Perception.Interfaces;
using Perception.SensorImporter;
using Perception.Tests.Sheets;
using Perception.UserKeys.Scripts;
using Xunit;

namespace Perception.Tests.Layouts
{
    /// <summary>
    /// The screens whose designer code takes its layout from the .resx (ApplyResources), shown in the room the program
    /// gives them in a 1280 x 900 main window: the sheets in its sheet area, the sensor import screen in its window, the
    /// script manager at its own size. On every tab of every tab control, no two visible controls of a form lie on top
    /// of each other, and every button can be scrolled into view.
    /// </summary>
    public class ScreenLayoutTests
    {
        private static readonly Size SheetArea = new Size(1266, 811);

        public static IEnumerable<object[]> Screens()
        {
            yield return new object[] { "Perception.Sheets.Sensors.SensorsSheet, Perception.Sheets.Sensors" };
            yield return new object[] { "Perception.Sheets.TALNOREN.Formulas.TALNOREN_SheetControl, Perception.Sheets.TALNOREN.Formulas" };
            yield return new object[] { "Perception.Sheets.MU.SheetControl, Perception.Sheets.MU" };
            yield return new object[] { "Perception.Sheets.Diagnostics.Status.SheetControl, Perception.Sheets.Diagnostics.Status" };
            yield return new object[] { "Perception.Sheets.ProbeStatus.SheetControl, Perception.Sheets.ProbeStatus" };
            yield return new object[] { "Perception.Sheets.SystemChannels.SystemChannelSheet, Perception.Sheets.SystemChannels" };
            yield return new object[] { typeof(SensorImportForm).AssemblyQualifiedName };
            yield return new object[] { typeof(ScriptManagerForm).AssemblyQualifiedName };
        }

        [Theory]
        [MemberData(nameof(Screens))]
        public void NoTwoControlsOverlapAndEveryButtonCanBeReached(string typeName)
        {
            Type type = Type.GetType(typeName, true);
            ISheet sheet = null;
            Form host;
            if (typeof(ISheet).IsAssignableFrom(type))
            {
                sheet = SheetHost.Open(type, new TestProgram(UserMode.Normal));
                host = SheetHost.Show(sheet);
                host.ClientSize = SheetArea;
            }
            else if (type == typeof(SensorImportForm))
            {
                // The Sensors sheet shows the import screen filling a window of 900 x 600.
                var import = new SensorImportForm { Dock = DockStyle.Fill };
                import.Initialize(null);
                host = new Form { Size = new Size(900, 600) };
                host.Controls.Add(import);
                host.Show();
            }
            else
            {
                host = new ScriptManagerForm(null);
                host.Show();
            }
            try
            {
                Application.DoEvents();
                var faults = new List<string>();
                Check(host, faults);
                foreach (TabControl tabs in All(host).OfType<TabControl>().ToList())
                    foreach (TabPage page in tabs.TabPages)
                    {
                        tabs.SelectedTab = page;
                        Application.DoEvents();
                        Check(host, faults);
                    }
                Assert.Empty(faults.Distinct());
            }
            finally
            {
                host.Close();
                if (sheet != null)
                    SheetManager.Instance.Destroy(sheet);
                host.Dispose();
            }
        }

        private static void Check(Form host, List<string> faults)
        {
            Overlaps(host, host, faults);
            foreach (ButtonBase button in All(host).OfType<ButtonBase>().Where(b => b.Visible).ToList())
                if (!ScrollsIntoView(button, host))
                    faults.Add(button.Name + " '" + button.Text + "' cannot be reached");
        }

        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                    yield return grandChild;
            }
        }

        /// <summary>
        /// Visible siblings that the form or control laid out from its .resx holds in its own fields; the insides of
        /// composite controls (up-down, combo and text boxes) are theirs.
        /// </summary>
        private static void Overlaps(Control parent, Control owner, List<string> faults)
        {
            List<Control> children = parent.Controls.Cast<Control>().Where(c => c.Visible).ToList();
            if (HasLayout(owner))
                for (int i = 0; i < children.Count; i++)
                    for (int j = i + 1; j < children.Count; j++)
                        if ((Holds(owner, children[i]) || Holds(owner, children[j])) && children[i].Bounds.IntersectsWith(children[j].Bounds))
                            faults.Add(owner.GetType().Name + ": " + children[i].Name + " " + children[i].Bounds + " overlaps " + children[j].Name + " " + children[j].Bounds);
            foreach (Control child in children)
                if (!(child is UpDownBase || child is ComboBox || child is DateTimePicker || child is TextBoxBase))
                    Overlaps(child, child is UserControl || child is Form ? child : owner, faults);
        }

        /// <summary>The class's designer code takes the layout from its .resx: it calls ApplyResources.</summary>
        private static bool HasLayout(Control control)
        {
            foreach (MethodInfo method in control.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                byte[] code = method.GetMethodBody()?.GetILAsByteArray() ?? new byte[0];
                for (int i = 0; i + 4 < code.Length; i++)
                {
                    if (code[i] != 0x28 && code[i] != 0x6F)
                        continue;
                    MethodBase called;
                    try
                    {
                        called = method.Module.ResolveMethod(BitConverter.ToInt32(code, i + 1));
                    }
                    catch (ArgumentException)
                    {
                        continue;
                    }
                    if (called.Name == "ApplyResources" && called.DeclaringType == typeof(System.ComponentModel.ComponentResourceManager))
                        return true;
                }
            }
            return false;
        }

        private static bool Holds(Control owner, Control control)
        {
            for (Type type = owner.GetType(); type != typeof(Control); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (ReferenceEquals(field.GetValue(owner), control))
                        return true;
            return false;
        }

        /// <summary>
        /// Its scrolling parents are scrolled, as with their scroll bars, until it is in view: its middle then shows inside
        /// each parent up to the window.
        /// </summary>
        private static bool ScrollsIntoView(Control control, Form host)
        {
            for (Control parent = control.Parent; parent != null; parent = parent.Parent)
            {
                var scrolling = parent as ScrollableControl;
                if (scrolling == null || !scrolling.AutoScroll)
                    continue;
                Rectangle shown = scrolling.RectangleToClient(control.RectangleToScreen(control.ClientRectangle));
                Rectangle view = scrolling.ClientRectangle;
                int dx = shown.Right > view.Right ? Math.Min(shown.Right - view.Right, shown.Left - view.Left) : Math.Min(0, shown.Left - view.Left);
                int dy = shown.Bottom > view.Bottom ? Math.Min(shown.Bottom - view.Bottom, shown.Top - view.Top) : Math.Min(0, shown.Top - view.Top);
                scrolling.AutoScrollPosition = new Point(-scrolling.AutoScrollPosition.X + dx, -scrolling.AutoScrollPosition.Y + dy);
                Application.DoEvents();
            }
            Point middle = control.PointToScreen(new Point(control.Width / 2, control.Height / 2));
            for (Control parent = control.Parent; parent != null; parent = parent.Parent)
                if (!parent.RectangleToScreen(parent.ClientRectangle).Contains(middle))
                    return false;
            return true;
        }
    }
}
