using RecordingInterface;

namespace Perception.UserKeys
{
	partial class DisplayCursorKeysControl
	{
        #region Methods

        #region Protected Methods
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
        #endregion

        #endregion

        private System.ComponentModel.IContainer components;
        private DisplayCursorKeyContainer DisplayCursorKeyContainer1;
    }
}
