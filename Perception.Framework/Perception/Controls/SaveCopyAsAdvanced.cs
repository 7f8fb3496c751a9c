using System.Collections.Generic;
using System.Windows.Forms;
using Perception.ManagedExport.ExportFramework;

namespace Perception.Controls
{
    /// <summary>The advanced choices of saving a copy of a recording: what is saved, and its file name pattern.</summary>
    public class SaveCopyAsAdvanced : Perception.Dialogs.SimpleDialog
    {
        public SaveCopyAsAdvanced(List<string> extensions, FileNameBuilder fileNameBuilder)
            : base("Save a copy as", "The whole recording is saved.", true)
        {
            Extensions = extensions;
            FileNameBuilder = fileNameBuilder;
        }

        public List<string> Extensions { get; private set; }
        public FileNameBuilder FileNameBuilder { get; private set; }

        /// <summary>What is saved, as shown beside the file name.</summary>
        public string SaveWhat
        {
            get { return Message; }
        }

        public void SetupControl()
        {
        }
    }
}
