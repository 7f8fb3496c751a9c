/*
 * Manages the program's formula database: it reads and rewrites single formula expressions by
 * name, and it writes a generated block of offset angle formulas into the formula list.
 * CreateFormulas gets the formulas from the SetupManager and removes any earlier block bracketed
 * by the begin and end marker lines. It then overwrites lines from the end of the user's formulas,
 * with database events suppressed until the end. The formula sheet is also saved to and loaded
 * from a fixed temp file under the common application data folder, and a formula sheet is created
 * through the sheet manager when none exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Perception.FormulaDatabase;
using Perception.Common;
using Perception.ILO.Engine;
using Perception.Sheets;
using Perception.Win32;

namespace Perception.PowerWizard.Data
{
    public class FormulaHelper
    {
        public const string FORMULA_NAME_BASE = "Formula.";
        /// <summary>
        /// These are the names of the generated temporary formulas; they share the tmpx_ prefix
        /// used in the marker lines below.
        /// </summary>
        public const string FORMULA_GAMMA_MEAN_MANUAL = "tmpx_γ_off_mean_Manual";
        public const string FORMULA_GAMMA_MEAN_CALC = "tmpx_γ_off_mech_mean";
        public const string FORMULA_GAMMA_FLUX = "tmpx_γ_Ψ_p";
        public const string FORMULA_GAMMA_EL_COMP = "tmpx_γ_el_comp";
        public const string FORMULA_GAMMA_MECHANICAL_COMP = "tmpx_γ_mech_comp";
        public const string FORMULA_DQ0_Direct = "tmpx_u_d";
        public const string FORMULA_DQ0_Quadrature = "tmpx_u_q";
        public const string FORMULA_DQ0_Zero = "tmpx_u_0";

        /// <summary>
        /// These marker expressions bracket the generated block, and GetLocationForTempFormulas
        /// searches for them to find and delete a previous block.
        /// </summary>
        public const string FORMULA_BEGIN_LINE = "#region tmpx_ functions Formula offset angle calculations";
        public const string FORMULA_END_LINE = "#endregion tmpx_ functions Formula offset angle calculations";

        /// <summary>
        /// Only changes an existing formula; an unknown name returns false and nothing is created.
        /// </summary>
        public static bool ReplaceFormula(string formulaName, string formula, string units = "")
        {
            FormulaDB formulaDB = FormulaDB.Instance;
            FormulaDatabase.Formula f = formulaDB.Formulas[formulaName];
            if (f != null)
            {
                f.Expression = formula;
                return true;
            }
            return false;
        }
        
        public static bool GetFormulaExpression(string formulaName, out string formula)
        {
            FormulaDB formulaDB = FormulaDB.Instance;
            FormulaDatabase.Formula f = formulaDB.Formulas[formulaName];
            if (f != null)
            {
                formula = f.Expression;
                return true;
            }
            formula = string.Empty;
            return false;
        }



        /// <summary>
        /// Events stay suppressed for the whole batch. The finally block re-enables them and fires
        /// one all-lines-changed notification whether the update succeeds, fails or throws, so
        /// listeners see the batch once. An exception is reported as a warning and returns false
        /// with strError left empty.
        /// </summary>
        public static bool CreateFormulas(SetupManager setupManager, FormulaDB formulaDB, out string strError)
        {
            strError = string.Empty;
            try
            {
                formulaDB.Formulas.SupressEvents(true);

                List<OffsetAngleFormula> formulas = new List<OffsetAngleFormula>();
                // call the matching create formulas member function 
                setupManager.CreateFormulas(formulas);

                // Append the formulas
                if (!AddFormulas(formulaDB.Formulas, formulas, out strError))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_WARNING(false, "There is a problem generating the formulas: '" + ex.Message + "'");
                return false;
            }
            finally
            {
                formulaDB.Formulas.SupressEvents(false);
                formulaDB.Formulas.FireAllLinesChanged();
            }
            return true;
        }

        /// <summary>
        /// A null database returns false with no message, and an empty list returns false with a
        /// message, so an existing block is never removed without a replacement.
        /// </summary>
        private static bool AddFormulas(Formulas formulas, List<OffsetAngleFormula> lstFormulas, out string strError)
        {
            strError = string.Empty;
            if (formulas == null)
            {
                return false;
            }
            if (lstFormulas.Count == 0)
            {
                strError = "No generated formulas created";
                return false;
            }

            int nStartLocation = GetLocationForTempFormulas(formulas);
            // Add the sequence of formulas
            if (!AddFormulasFromList(formulas, lstFormulas, nStartLocation, out strError))
            {
                return false;
            }
            strError = string.Empty;
            return true;
        }

        private static int GetLocationForTempFormulas(Formulas formulas)
        {
            // If the first line is the header line, remove all the formulas
            if (formulas[1].Expression == FORMULA_BEGIN_LINE)
            {
                formulas.Clear(); 
                return 0;
            }
            // Find the end first
            for (int i = formulas.Count; i > 0; i--)
            {
                if (formulas[i].Expression == "")
                {
                    continue; // no formula
                }
                if (formulas[i].Expression == FORMULA_END_LINE)
                {
                    RemoveTempFormulas(formulas, i); // To recalculate position
                    // Deleting shifts the lines, so the scan restarts from the new last line:
                    // Count+1 becomes Count after the loop's decrement.
                    i = formulas.Count+1;
                    continue;
                }
                // This is the first formula
                return formulas[i].LineNumber;
            }
            // Reached when every line is empty, so the block goes at the top.
            return 0; // Everything is lost, reset...
        }

        private static void RemoveTempFormulas(Formulas formulas, int endLine)
        {
            for (int i = endLine; i > 0; i--)
            {
                if (formulas[i].Expression == FORMULA_BEGIN_LINE)
                {
                    formulas.Delete(i);
                    return;
                }
                formulas.Delete(i);
            }
        }

        /// <summary>
        /// Overwrites existing lines from nUserIndexOffset+1 with each generated formula's trimmed
        /// name, expression and units. When the block would run past the last line, extra lines are
        /// appended first: for an offset of 3, 6 formulas and a Count of 5, nMaxIndex is 9 and
        /// 9-5+2 = 6 lines are inserted.
        /// </summary>
        private static bool AddFormulasFromList(Formulas formulas, List<OffsetAngleFormula> lstFormulas, int nUserIndexOffset, out string strError)
        {
            string strName = string.Empty;
            string strExpression = string.Empty;
            string strUnit = string.Empty;
            int nMaxIndex = nUserIndexOffset+lstFormulas.Count;
            if (nMaxIndex > formulas.Count)
            {
                formulas.Insert(formulas.Count, nMaxIndex - formulas.Count+2); // If the index is too high --> Insert extra lines at the end
            }
            for (int i = 0; i < lstFormulas.Count; i++)
            {
                // If too few lines remain, the loop stops with an assertion, and the lines already
                // written are kept.
                if (i >= formulas.Count)
                {
                    percLib32.PERC_ASSERT_ERROR(false, "There are not enough formulas available in the Formula Database");
                    break;
                }
                // The +1 turns the 0-based list position plus the offset into the 1-based line
                // index.
                FormulaDatabase.Formula formula = formulas[i + nUserIndexOffset+1];
                if (formula == null)
                {
                    percLib32.PERC_ASSERT_ERROR(false, "Formula cannot be null");
                    break;
                }
                // A null name, expression or units makes Trim throw. The error message then holds
                // the last values read, and lines written in earlier iterations stay changed.
                try
                {
                    strName = lstFormulas[i].Name.Trim(); 
                    strExpression = lstFormulas[i].Expression.Trim();
                    strUnit = lstFormulas[i].Units.Trim();                 
                    formula.Name = strName;
                    formula.Expression = strExpression;
                    formula.Units = strUnit;
                }
                catch (Exception)
                {
                    strError = "Can not add the formula: Name: "+strName+" - "+strExpression;                 
                    return false;
                }
            }
            strError = string.Empty;
            return true;
        }

        /// <summary>
        /// Reads the same fixed temp file that SaveFormulas writes.
        /// </summary>
        public static bool LoadFormulas()
        {
            string archiveLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Dratezo Lorvinia & Drabera\Perception");
            string strFormHandle = Path.Combine(archiveLocation, @"tempformulas.pFormulas");
            return LoadFormulasFrom(strFormHandle);
        }

        /// <summary>
        /// An empty name, a missing file or no loaded formula sheet returns false without touching
        /// any sheet. The loaded check comes before GetFormulaSheet, which would otherwise create a
        /// new sheet.
        /// </summary>
        public static bool LoadFormulasFrom(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            if (!File.Exists(fileName)) 
            {
                // No temp formulas saved
                return false;
            }

            if (!IsFormulaSheetLoaded())
            {
                return false;
            }

            IFormulaSheet formulasheet = GetFormulaSheet();
            if (formulasheet == null)
            {
                return false;
            }
            ISaveLoadSheet sheet = formulasheet as ISaveLoadSheet;
            if (!sheet.Load(fileName))
            {
                return false;
            }
            return true;
        }
        
        public static bool SaveFormulas(IProgram iProgram)
        {
            string archiveLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Dratezo Lorvinia & Drabera\Perception");
            string strFormHandle = Path.Combine(archiveLocation, @"tempformulas.pFormulas");
            return SaveFormulasTo(strFormHandle);
        }

        /// <summary>
        /// A missing target directory is created first; if that fails, the failure is reported and
        /// false is returned before any save is tried.
        /// </summary>
        public static bool SaveFormulasTo(string fileName)
        {
            if (!IsFormulaSheetLoaded())
            {
                return false;
            }
            IFormulaSheet formulasheet = GetFormulaSheet();
            if (formulasheet == null)
            {
                return false;
            }

            string strDir = Path.GetDirectoryName(fileName);
            // Create the directory if it does not exist

            if (!Directory.Exists(strDir))
            {
                try
                {
                    Directory.CreateDirectory(strDir);
                }
                catch (Exception ex)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    return false;
                }
            }
            // Save the file
            ISaveLoadSheet sheet = formulasheet as ISaveLoadSheet;
            if (!sheet.Save(fileName))
            {
                return false;
            }
            return true;
        }

       
        public static bool IsFormulaSheetLoaded()
        {
            // Get all formula sheets (= 1!)
            var formulaSheets = Perception.Common.ProgramProvider.Program.SheetManager.GetAllOfType<IFormulaSheet>();
            if (formulaSheets.Count < 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the first existing formula sheet. If there is none, it creates one from the
        /// first loaded formula sheet type and queries again, returning null when no such type
        /// exists or no sheet results.
        /// </summary>
        public static IFormulaSheet GetFormulaSheet()
        {
            IProgram program = Perception.Common.ProgramProvider.Program;
            // Get all formula sheets (= 1!)
            var formulaSheets = program.SheetManager.GetAllOfType<IFormulaSheet>();
            if (formulaSheets.Count > 0)
            {
                return formulaSheets[0];
            }
            // Create a new formulasheet
            var lstFormulaSheets = program.SheetManager.GetAllLoadedTypes<IFormulaSheet>();
            if (lstFormulaSheets.Count <= 0)
            {
                return null;
            }
            program.SheetManager.Create(lstFormulaSheets[0]);

            // Get all formula sheets again
            formulaSheets = program.SheetManager.GetAllOfType<IFormulaSheet>();
            if (formulaSheets.Count > 0)
            {
                return formulaSheets[0];
            }
            return null;            
        }
    }
}
