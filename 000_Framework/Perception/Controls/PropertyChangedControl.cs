using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Perception.Controls
{
    /// <summary>A user control that tells its property changes (INotifyPropertyChanged) by name.</summary>
    public class PropertyChangedControl : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
