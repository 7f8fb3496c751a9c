/*
 * Checks FormulaHelper's offset-angle formula block. The block is written into a formula database
 * between begin and end marker lines, and a second run replaces it rather than adding another. It
 * is saved to and loaded from a file, and only while a formula sheet is open. Most tests use the
 * process-wide FormulaDB.Instance. The test that changes the program, makes a sheet or writes a
 * temp folder puts each of them back in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using Perception.Common;
using Perception.FormulaDatabase;
using Perception.Interfaces;
using Perception.PowerWizard.Data;
using Perception.Sheets;
using Perception.Tests.Sheets;
using Xunit;

namespace Perception.Tests.PowerWizardData
{
    /// <summary>The offset-angle helper: its formula block in the formula database, kept through the formula sheet.</summary>
    public class OffsetAngleFormulaTests
    {
        /// <summary>
        /// Builds a SetupManager with fixed channel names and the given pole-pair count, so runs
        /// differ only in that count.
        /// </summary>
        private static SetupManager Setup(int polePairs)
        {
            return new SetupManager { Up1 = "Ch_U1", Up2 = "Ch_U2", Up3 = "Ch_U3", Y_Mech = "Ch_Angle", PolePairs = polePairs };
        }

        /// <summary>
        /// Looks names up in the shared database. The array lets a test demand exactly one match.
        /// </summary>
        private static Formula[] Named(string name)
        {
            return FormulaDB.Instance.Formulas.Where(f => f.Name == name).ToArray();
        }

        [Fact]
        public void TheOffsetAngleFormulasAreWrittenOnceIntoTheFormulaDatabase()
        {
            // A private FormulaDB is used here, so this test does not touch the shared instance.
            var setup = new SetupManager { Up1 = "Rec_A.U1", Up2 = "Rec_A.U2", Up3 = "Rec_A.U3", Y_Mech = "Rec_B.Speed", PolePairs = 4 };
            var database = new FormulaDB();

            Assert.True(FormulaHelper.CreateFormulas(setup, database, out string error), error);
            // The second run must not add a second block, so exactly one begin line remains.
            Assert.True(FormulaHelper.CreateFormulas(setup, database, out error), error);

            // In a database holding nothing else, the block's begin marker is at index 1.
            Assert.Equal(FormulaHelper.FORMULA_BEGIN_LINE, database.Formulas[1].Expression);
            Assert.Equal(1, database.Formulas.Count(f => f.Expression == FormulaHelper.FORMULA_BEGIN_LINE));
            Assert.Contains("Rec_A.U1", database.Formulas["tmpx_u_p1"].Expression);
        }

        [Fact]
        public void TheGeneratedBlockFollowsTheUserFormulasAndASecondRunReplacesIt()
        {
            Formulas formulas = FormulaDB.Instance.Formulas;
            // Clearing first makes index 1 the user's formula and the generated block come after
            // it.
            formulas.Clear();
            formulas[1].Name = "MyPower";
            formulas[1].Expression = "Ch_U1 * Ch_I1";

            string error;
            Assert.True(FormulaHelper.CreateFormulas(Setup(4), FormulaDB.Instance, out error), error);
            Assert.Equal(FormulaHelper.FORMULA_BEGIN_LINE, formulas[2].Expression);
            Assert.Contains("Ch_U1", Named("tmpx_u_p1").Single().Expression);
            Assert.Equal("4", Named("tmpx_n_PolePairs").Single().Expression);

            // The rerun with 2 pole pairs replaces the old block. The user formula stays at index
            // 1, the begin marker stays at 2, and there is a single end line.
            Assert.True(FormulaHelper.CreateFormulas(Setup(2), FormulaDB.Instance, out error), error);
            Assert.Equal("MyPower", formulas[1].Name);
            Assert.Equal(FormulaHelper.FORMULA_BEGIN_LINE, formulas[2].Expression);
            Assert.Equal("2", Named("tmpx_n_PolePairs").Single().Expression);
            Assert.Single(formulas.Where(f => f.Expression == FormulaHelper.FORMULA_END_LINE));
        }

        [Fact]
        public void TheFormulasAreSavedAndLoadedThroughTheOpenFormulaSheetOnly()
        {
            // A fresh folder under the temp path per run, removed with its contents in the outer
            // finally.
            string file = Path.Combine(Path.GetTempPath(), "h002fw_" + Guid.NewGuid().ToString("N"), "temp.pFormulas");
            IProgram oldProgram = ProgramProvider.Program;
            ProgramProvider.Program = new TestProgram(UserMode.Normal);
            try
            {
                string error;
                Assert.True(FormulaHelper.CreateFormulas(Setup(3), FormulaDB.Instance, out error), error);
                // With no formula sheet open, saving fails.
                Assert.False(FormulaHelper.SaveFormulasTo(file));

                ISheet sheet = SheetManager.Instance.Create(typeof(FormulaSheet));
                try
                {
                    Assert.True(FormulaHelper.SaveFormulasTo(file));
                    FormulaDB.Instance.Formulas.Clear();
                    // Clearing confirms the values below really come from the file.
                    Assert.Empty(Named("tmpx_n_PolePairs"));

                    Assert.True(FormulaHelper.LoadFormulasFrom(file));
                    Assert.Equal("3", Named("tmpx_n_PolePairs").Single().Expression);
                    // Units are saved and loaded along with the expressions.
                    Assert.Equal("degree", Named("tmpx_γ_off_mean").Single().Units);
                    // Loading a file that does not exist returns false.
                    Assert.False(FormulaHelper.LoadFormulasFrom(file + ".missing"));
                }
                finally
                {
                    SheetManager.Instance.Destroy(sheet);
                }
            }
            finally
            {
                ProgramProvider.Program = oldProgram;
                Directory.Delete(Path.GetDirectoryName(file), true);
            }
        }
    }
}
