/*
 * Pushes each unit string's engineering-format flag into the native library. Every entry of the
 * collection is sent once at construction, then each entry added later via the collection's change
 * notification. Removals, replacements and resets are not forwarded.
 */
using Perception.Core.TechnicalUnits;
using Perception.Win32;
using System;
using System.Collections;
using System.Collections.Specialized;

namespace Perception.Helpers
{
    /// <summary>
    /// Synchronizes UnitStrings Collection with DLL for Voltage offset correction
    /// and Natural properties.
    /// </summary>
    class NativeUnitStringsHelper
    {
        INotifyCollectionChanged _collectionChanged;

        public NativeUnitStringsHelper(UnitStrings instance)
        {
            _collectionChanged = instance;
            // The collection now holds a reference to this helper through the event, keeping it
            // alive as long as the collection.
            _collectionChanged.CollectionChanged += this.OnCollectionChanged;
            StoreAllowEngineeringFlag(instance.Collection);
        }

        private static void StoreAllowEngineeringFlag(IList collection)
        {
            try
            {
                // An exception from any entry stops the loop, so later entries in that batch are
                // not sent; the error is reported rather than rethrown.
                foreach (UnitString u in collection)
                {
                    // The flag is cast to int for the native call.
                    percLib32.nicConvertDisallowEngineeringFormatW(u.Units, (int)u.EngineeringAllowedFlag);
                }
            }
            catch (Exception ex)
            {
                Core.Diagnostics.DiagnosticsLogger.ReportException(ex);
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Only additions are handled; other actions fall through the switch and do
                // nothing.
                case NotifyCollectionChangedAction.Add:
                    StoreAllowEngineeringFlag(e.NewItems);
                    break;
            }
        }
    }
}
