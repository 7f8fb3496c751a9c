/*
 * Relays property changes from the layout's time reference, so a change to its Time, including one
 * made through the StartTime setter, reaches listeners as a StartTime change.
 */
using Perception.Common;
using Perception.Components;
using Perception.Interfaces;
using Perception.Interfaces.DisplayLink;
using System.ComponentModel;
using System.Windows;
using TimeDisplayLib;
using TimeView;

namespace Perception.SpectralDisplay.Data.Model
{
    public abstract partial class BaseLayoutDataModel
    {
        #region TimeReference

        private void OnTimeReferenceChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only changes to Time matter; they are re-raised as StartTime.
                case "Time":
                    // The StartTime getter reads the reference's Time, so listeners already see
                    // the new value here.
                    NotifyPropertyChanged("StartTime");
                    break;
            }
        }
        #endregion
    }
}
