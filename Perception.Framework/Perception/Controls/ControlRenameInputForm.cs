namespace Perception.Controls
{
    /// <summary>The rename dialog of a sheet component: the component's user name (ControlName) to edit.</summary>
    public class ControlRenameInputForm : RenameForm
    {
        public ControlRenameInputForm(string caption) : base(caption)
        {
        }

        public string ControlName
        {
            get { return RenameText; }
            set { RenameText = value; }
        }
    }
}
