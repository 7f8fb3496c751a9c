/*
 * Pairs a mainframe ID, fixed at construction, with a list of formula text lines. The list starts
 * empty and can be replaced as a whole through its setter.
 */
using System.Collections.Generic;

namespace Perception.RTFormulaDatabase
{
    public class RTFormulasSet
    {
        private string _mainframe_id = "";
        private List<string> _formulaLines = new List<string>();

        public string MainframeID
        {
            get { return _mainframe_id; }
        }

        public List<string> FormulaLines { get => _formulaLines; set => _formulaLines = value; }

        public RTFormulasSet(string mainframeID)
        {
            _mainframe_id = mainframeID;
        }
    }

}
