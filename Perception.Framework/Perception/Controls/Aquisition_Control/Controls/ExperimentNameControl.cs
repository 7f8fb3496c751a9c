using System.Windows.Forms;
using Perception.Common;

namespace Perception.Controls.Aquisition_Control.Controls
{
    /// <summary>The task panel with the name of the experiment the next recording is stored as; collapsed it shows its title only.</summary>
    public class ExperimentNameControl : UserControl
    {
        private readonly Label _title = new Label { Dock = DockStyle.Top, Text = "Experiment name" };
        private readonly TextBox _name = new TextBox { Dock = DockStyle.Top };
        private IProgram _program;
        private bool _collapsed;

        public ExperimentNameControl()
        {
            Controls.Add(_name);
            Controls.Add(_title);
            Height = _title.Height + _name.Height;
        }

        /// <summary>The program whose workbench names the experiment.</summary>
        public void SetIProgram(IProgram program)
        {
            _program = program;
            string workbench = program?.Workbench?.CurrentVwb;
            if (!string.IsNullOrEmpty(workbench))
                _name.Text = System.IO.Path.GetFileNameWithoutExtension(workbench);
        }

        public bool Collapsed
        {
            get { return _collapsed; }
            set
            {
                _collapsed = value;
                _name.Visible = !value;
                Height = value ? _title.Height : _title.Height + _name.Height;
            }
        }
    }
}
