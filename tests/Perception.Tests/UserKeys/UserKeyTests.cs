/*
 * Exercises the user key buttons against a shared data pool. Each test configures a button taken
 * from a fresh key container, runs Execute, and then reads the named pool entries back through
 * Pool and PoolUnit. Traces come from a SampleSource shown on a display named KeyDisplay at two
 * cursor positions. Dispose takes that display away after each test, so a later test starts with
 * no active display. The last two tests drive CalcKeysPropertiesForm, reaching its non-public
 * save, load and delete methods through Invoke.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DataSrcManager;
using Perception.UserKeys;
using Xunit;

namespace Perception.Tests.UserKeys
{
    public class UserKeyTests : IDisposable
    {
        public void Dispose()
        {
            // xUnit disposes each test class instance after its test, and clearing the active
            // display here lets KeysWithoutTheirSourceSetNaN find no display even when it runs
            // after a test that showed one.
            ComponentManager.Instance.ActiveDisplay = null;
            ComponentManager.Instance.Remove("KeyDisplay");
        }

        /// <summary>
        /// Reads through a new DataManagerClass yet sees what the keys wrote, so the pool is shared
        /// state. Yields null when the entry holds no data source, as for Calc.Sigma when Sigma was
        /// not selected.
        /// </summary>
        private static object Pool(string name)
        {
            PoolEntry entry = new DataManagerClass().PoolEntries[name];
            return entry.DataSource == null ? null : entry.DataSource.Value;
        }

        /// <summary>
        /// Besides the unit, this is where a failing key leaves its error text, as the NaN tests
        /// check. It needs the entry to have a data source.
        /// </summary>
        private static string PoolUnit(string name)
        {
            return new DataManagerClass().PoolEntries[name].DataSource.YUnit;
        }

        [Fact]
        public void CalculatorKeyWritesItsResultsBetweenTheCursorsOfTheActiveTrace()
        {
            // y = t for t = 0..10 s; cursors at 6 and 2 (either order): samples 2..6.
            new SampleSource("Ramp", 0.0, 1.0, Enumerable.Range(0, 11).Select(i => (double)i).ToArray())
                .ShowOnActiveDisplay("KeyDisplay", 6.0, 2.0);
            using (var container = new CalculatorKeyContainer())
            {
                var key = (CalcKeyButton)container.Buttons[0];
                // The trailing dot makes the name a prefix: each selected calculation lands in the
                // pool as prefix plus its name, with PeakPeak stored as PeakToPeak, alongside
                // Source, X1 and X2 for the trace and cursor range.
                key.DatasourceName = "Calc.";
                // Clears every calculation flag first, so only the seven chosen ones write results
                // and the Sigma entry stays empty.
                Array.Clear(key.Calculations, 0, key.Calculations.Length);
                foreach (CalcType type in new[] { CalcType.Mean, CalcType.RMS, CalcType.Max, CalcType.MaxPos, CalcType.Min, CalcType.PeakPeak, CalcType.AreaUnderCurve })
                    key.Calculations[(int)type] = true;

                Assert.True(key.Execute());
            }

            // Worked numbers for samples 2..6: mean (2+3+4+5+6)/5 = 4, RMS =
            // sqrt((4+9+16+25+36)/5) = sqrt(18), and the trapezoid area under y = t from 2 to 6 s
            // is (36-4)/2 = 16.
            Assert.Equal(4.0, (double)Pool("Calc.Mean"), 9);
            Assert.Equal(Math.Sqrt(18.0), (double)Pool("Calc.RMS"), 9);
            Assert.Equal(6.0, (double)Pool("Calc.Max"));
            // MaxPos is the time of the maximum, 6 s, which equals the maximum value only because
            // y = t.
            Assert.Equal(6.0, (double)Pool("Calc.MaxPos"));
            Assert.Equal(2.0, (double)Pool("Calc.Min"));
            Assert.Equal(4.0, (double)Pool("Calc.PeakToPeak"));
            Assert.Equal(16.0, (double)Pool("Calc.AreaUnderCurve"), 9);
            Assert.Equal("V.s", PoolUnit("Calc.AreaUnderCurve"));
            Assert.Equal("Ramp", Pool("Calc.Source"));
            // X1 and X2 come back in ascending order, 2 then 6, though the cursors were given as 6
            // then 2.
            Assert.Equal(2.0, (double)Pool("Calc.X1"));
            Assert.Equal(6.0, (double)Pool("Calc.X2"));
            Assert.Null(Pool("Calc.Sigma"));
        }

        [Fact]
        public void DisplayCursorKeyAndFormulaKeySetTheirPoolVariables()
        {
            // Four samples at 1 s spacing with cursors at 1 and 2.5 s. Cursor 2 sits between
            // samples, so the expected 2.5 is the cursor position, not a sample time.
            new SampleSource("Ramp", 0.0, 1.0, new double[] { 0, 1, 2, 3 }).ShowOnActiveDisplay("KeyDisplay", 1.0, 2.5);
            using (var cursorKeys = new DisplayCursorKeyContainer())
            using (var formulaKeys = new FormulaKeyContainer())
            {
                var cursorKey = (DisplayCursorKeyButton)cursorKeys.Buttons[0];
                cursorKey.DatasourceName = "Keys.Cursor2X";
                cursorKey.CursorKeyType = DisplayCursorKeyType.X_Pos_Cursor2;
                Assert.True(cursorKey.Execute());

                // The formula key runs after the cursor key, so the pool variable it reads already
                // holds 2.5. A formula that is only a variable name copies that value.
                var formulaKey = (FormulaKeyButton)formulaKeys.Buttons[0];
                formulaKey.KeyType = FormulaKeyType.Formula;
                formulaKey.Formula = "Keys.Cursor2X";
                formulaKey.DatasourceName = "Keys.Copy";
                formulaKey.Execute();
            }

            Assert.Equal(2.5, (double)Pool("Keys.Cursor2X"));
            Assert.Equal("s", PoolUnit("Keys.Cursor2X"));
            Assert.Equal(2.5, (double)Pool("Keys.Copy"));
        }

        [Fact]
        public void KeysWithoutTheirSourceSetNaN()
        {
            // No trace is shown in this test, so the cursor key has no active display to read and
            // writes NaN.
            using (var cursorKeys = new DisplayCursorKeyContainer())
            using (var formulaKeys = new FormulaKeyContainer())
            {
                var cursorKey = (DisplayCursorKeyButton)cursorKeys.Buttons[0];
                cursorKey.DatasourceName = "Keys.NoDisplay";
                cursorKey.Execute();

                var formulaKey = (FormulaKeyButton)formulaKeys.Buttons[0];
                // The formula names a variable nothing has written. The key writes NaN and leaves
                // that name in its target's unit text.
                formulaKey.Formula = "Keys.NotInThePool";
                formulaKey.DatasourceName = "Keys.Unknown";
                formulaKey.Execute();
            }

            Assert.True(double.IsNaN((double)Pool("Keys.NoDisplay")));
            Assert.True(double.IsNaN((double)Pool("Keys.Unknown")));
            Assert.Contains("Keys.NotInThePool", PoolUnit("Keys.Unknown"));
        }

        [Fact]
        public void FormulaKeyComputesItsFormulaOverPoolValues()
        {
            // Seeds Keys.x with 1.5, which a float holds exactly, so 2*(1.5+1) - -1/4 = 5 + 0.25 =
            // 5.25 compares exactly. The formula also covers a doubled minus sign and a
            // non-integer division.
            new DataManagerClass().PoolEntries["Keys.x"].DataSource = new PoolValueSource("Keys.x", 1.5f);
            using (var formulaKeys = new FormulaKeyContainer())
            {
                var formulaKey = (FormulaKeyButton)formulaKeys.Buttons[0];
                formulaKey.KeyType = FormulaKeyType.Formula;
                formulaKey.Formula = "2*(Keys.x+1) - -1/4";
                formulaKey.DatasourceName = "Keys.Result";
                formulaKey.Execute();

                // Reuses the same button with a formula cut off after the plus. The parser rejects
                // it, giving NaN with the parse message in the unit.
                formulaKey.Formula = "2*(Keys.x+";
                formulaKey.DatasourceName = "Keys.Wrong";
                formulaKey.Execute();
            }

            Assert.Equal(5.25, (double)Pool("Keys.Result"));
            Assert.True(double.IsNaN((double)Pool("Keys.Wrong")));
            Assert.Contains("Unexpected end of formula", PoolUnit("Keys.Wrong"));
        }

        [Fact]
        public void KeyLayoutSavedToACksFileLoadsBackTheSame()
        {
            // A new GUID gives each run its own file, and the finally block deletes it.
            string file = Path.Combine(Path.GetTempPath(), "keys_" + Guid.NewGuid().ToString("N") + ".CKS");
            try
            {
                string saved;
                using (var form = new CalcKeysPropertiesForm())
                {
                    var container = (CalculatorKeyContainer)form.KeyContainer;
                    container.BackToDefaults();
                    container.NumberOfButtons = 5;
                    var key = (CalcKeyButton)container.Buttons[2];
                    key.Text = "Spread";
                    key.DatasourceName = "Spread.";
                    key.Calculations[(int)CalcType.Sigma] = true;
                    // Captures the layout before saving, so the loaded container can be compared
                    // with it as a whole.
                    saved = container.SaveToXMLString();
                    // SaveToFile is non-public and declared on the form's base type, so it is
                    // reached through Invoke.
                    Assert.True((bool)Invoke(form, "SaveToFile", file, false), "save");
                }
                Assert.Contains("BASEKEYCONTAINER", File.ReadAllText(file));

                using (var form = new CalcKeysPropertiesForm())
                {
                    Assert.True((bool)Invoke(form, "LoadKeyContainerFromFile", file, false), "load");
                    // Identical XML means the buttons, texts, names and calculation flags all
                    // survived the file round trip.
                    Assert.Equal(saved, form.KeyContainer.SaveToXMLString());
                    // There is one pool name per button in button order, so index 2 is the edited
                    // key.
                    string[] names = form.KeyContainer.GetDatasourcePoolNames();
                    Assert.Equal(5, names.Length);
                    Assert.Equal("Spread.", names[2]);
                    Assert.True(((CalcKeyButton)form.KeyContainer.Buttons[2]).Calculations[(int)CalcType.Sigma]);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void DeletingTheColumnOfItsBottomKeyRemovesThatColumn()
        {
            using (var form = new CalcKeysPropertiesForm())
            {
                BaseKeyContainer container = form.KeyContainer;
                container.BackToDefaults();
                // Selects Buttons[4], which the test treats as the bottom key of its column, so
                // the delete acts on that key's column.
                form.InitialSelectedKey(container.Buttons[4]);
                Invoke(form, "DeleteCurrentColumn");
                Assert.Equal(new[] { "Min", "RMS", "P2P", "Freq", "Rise Time" }, container.Buttons.Select(b => b.Text));
            }
        }

        /// <summary>
        /// Looks up a non-public instance method declared on the target's base type and picks the
        /// overload by the runtime types of the arguments, so no argument may be null and each must
        /// have the parameter's exact type. Returns the method's result, or null for a void method
        /// such as DeleteCurrentColumn.
        /// </summary>
        private static object Invoke(object target, string method, params object[] args)
        {
            return target.GetType().BaseType.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic,
                null, args.Select(a => a.GetType()).ToArray(), null).Invoke(target, args);
        }
    }
}
