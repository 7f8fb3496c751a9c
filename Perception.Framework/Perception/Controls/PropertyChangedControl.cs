/*
 * Base user control for subclasses to raise PropertyChanged; calling NotifyPropertyChanged from a
 * property setter passes that property's name, supplied by the compiler.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Perception.Controls
{
    /// <summary>A user control that tells its property changes (INotifyPropertyChanged) by name.</summary>
    public class PropertyChangedControl : UserControl, INotifyPropertyChanged
    {
        public PropertyChangedControl()
        {
            Disposed += OnDisposed;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Detaches itself so it runs once; overrides that still call base keep this.
        /// </summary>
        protected virtual void OnDisposed(object sender, System.EventArgs e)
        {
            Disposed -= OnDisposed;
        }

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // With no listeners attached nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
