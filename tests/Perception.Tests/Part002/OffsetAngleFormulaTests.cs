using System.Linq;
using Perception.FormulaDatabase;
using Perception.PowerWizard.Data;
using Xunit;

namespace Perception.Tests.Part002
{
    public class OffsetAngleFormulaTests
    {
        [Fact]
        public void TheOffsetAngleFormulasAreWrittenOnceIntoTheFormulaDatabase()
        {
            var setup = new SetupManager { Up1 = "Rec_A.U1", Up2 = "Rec_A.U2", Up3 = "Rec_A.U3", Y_Mech = "Rec_B.Speed", PolePairs = 4 };
            var database = new FormulaDB();

            Assert.True(FormulaHelper.CreateFormulas(setup, database, out string error), error);
            Assert.True(FormulaHelper.CreateFormulas(setup, database, out error), error);

            Assert.Equal(FormulaHelper.FORMULA_BEGIN_LINE, database.Formulas[1].Expression);
            Assert.Equal(1, database.Formulas.Count(f => f.Expression == FormulaHelper.FORMULA_BEGIN_LINE));
            Assert.Contains("Rec_A.U1", database.Formulas["tmpx_u_p1"].Expression);
        }
    }
}
