using RecordingInterface;
using System.Windows.Forms;

namespace Perception.UserKeys
{
    partial class FormulaKeysControl
    {
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        private FormulaKeyContainer FormulaKeyContainer1;
    }
}
