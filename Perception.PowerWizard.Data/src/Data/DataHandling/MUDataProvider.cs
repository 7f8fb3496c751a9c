/*
 * Wraps a source data provider as a measurement-uncertainty provider. It builds its ID, name and
 * group from the source's values with a MeasurementUncertainty marker inserted, and passes display
 * range, color and x-step through from the source. Subclasses compute the uncertainty for a
 * setpoint; GetMeasurementUncertainty caches their outputs in private properties that
 * IMeasurement_Uncertainty then exposes. Computed samples live in seven parallel lists:
 * StartProviding resets them, AddValue appends to them and GetMeasurementUncertaintyData filters
 * them by time. The protected window helpers read either those stored samples or another
 * provider's raw samples, before or after a trigger, by time interval or by sample count.
 */
using Perception.Core.Property;
using Perception.MU.Calculations;
using Perception.PowerWizard.Interfaces;
using Perception.SetpointData.Interfaces;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Perception.PowerWizard.Data.DataHandling
{
    /// <summary>
    /// Subclasses supply SignalType, Suffix, Units and the two calculation methods. The relative
    /// flag is only reported through RelativeMU and changes no computation in this class.
    /// </summary>
    internal abstract class MUDataProvider : PropertyChanged, IPWMUDataProvider, IMeasurement_Uncertainty, IPWRenameIdProvider
    {
        /// <summary>
        /// Holds the DataProviderProperties created in the constructor from the ID; the Properties
        /// setter can replace it.
        /// </summary>
        DataProviderProperties _props = null;
        /// <summary>
        /// The source provider whose identity and display settings are mirrored. Disposal sets it
        /// to null, after which ID, Name and GroupName return empty strings.
        /// </summary>
        protected IPWDataProvider _provider = null;
        bool _relative;

        protected MUDataProvider(IPWDataProvider provider, bool relative)
        {
            _provider = provider;
            _relative = relative;
            // The ID is read inside the base constructor, so _provider must already be set. A
            // derived Suffix runs here before the derived constructor body, so Suffix must not
            // depend on fields that body assigns.
            CreateProperties(((IPWDataProvider)this).ID);
        }
        #region IPWDataProvider

        DataProviderProperties IPWDataProvider.Properties { get => _props; set => _props = value; }

        string IPWDataProvider.ID
        {
            get
            {
                if( _provider != null )
                {
                    //we need to make sure that Measurement Uncertainty gets inserted in the middle of the ID:
                    var providerId = InsertMU( _provider.ID, _provider.GroupName );
                    // Example: source ID Amp1.Power with group Amp1 gives
                    // Amp1.MeasurementUncertainty.Power_MU followed by the subclass Suffix.
                    return providerId + "_MU" + Suffix;
                }
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// Inserts .MeasurementUncertainty directly after a leading group name and keeps the rest
        /// of the string. A string that does not start with the group name is returned unchanged.
        /// </summary>
        static string InsertMU( string originalString, string groupName )
        {
            //the problem with the names is that every provider name has the device as a copy
            //but since the MU is calculated for the amplifier, not for the device, it has
            //to be replaced.
            string newString = originalString;
            // Only a prefix match counts; a group name that appears later in the string is left
            // alone.
            if( newString.StartsWith( groupName ) )
                newString = groupName + ".MeasurementUncertainty" + newString.Substring( groupName.Length );
            return newString;
        }
        string IPWDataProvider.Name
        {
            get
            {
                if( _provider != null )
                {
                    //we need to make sure that Measurement Uncertainty gets inserted in the middle of the name:
                    var providerName = InsertMU( _provider.Name, _provider.GroupName );
                    // Name uses the same insertion and suffix as ID, so the two stay parallel for
                    // the same source.
                    return providerName + "_MU" + Suffix;
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// The getter reports a derived group, while the setter writes straight to the source.
        /// Setting X therefore renames the source's group to X, and reading back gives
        /// X_MeasurementUncertainty.
        /// </summary>
        string IPWDataProvider.GroupName
        {
            get
            {
                if( _provider != null )
                    return _provider.GroupName + "_MeasurementUncertainty";
                else
                    return string.Empty;
            }
            set
            {
                if( _provider != null )
                    _provider.GroupName = value;
            }
        }

        /// <summary>
        /// Enabled, data type and slicer relevance are fixed values, independent of the source
        /// provider.
        /// </summary>
        bool IPWDataProvider.Enabled => true;

        PWDataType IPWDataProvider.DataType => PWDataType.Setpoint;

        PWSignalType IPWDataProvider.SignalType => this.SignalType;

        /// <summary>
        /// Color and display range are read from the source on each access, so they need a live
        /// source provider.
        /// </summary>
        Color IPWDataProvider.Color => _provider.Color;

        string IPWDataProvider.Units => this.Units;

        double IPWDataProvider.DisplayFrom => _provider.DisplayFrom;

        double IPWDataProvider.DisplayTo => _provider.DisplayTo;

        PWSlicerRelevanceType IPWDataProvider.SlicerRelevance => PWSlicerRelevanceType.Setpoint;

        /// <summary>
        /// Subscriptions are accepted and discarded, so this class never raises DataAdded.
        /// </summary>
        event DataAddedEventHandler IPWDataNotifier.DataAdded
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Both GetData overloads return null arrays and a zero step. Uncertainty samples are read
        /// through GetMeasurementUncertaintyData instead.
        /// </summary>
        void IPWDataProvider.GetData( double startTime, double endTime, bool average, out double[] values, out double xStep, out double[] triggerTimes )
        {
            values = null;
            xStep = 0;
            triggerTimes = null;
        }

        void IPWDataProvider.GetData( double startTime, double endTime, out double[] values, out double[] times, out double[] triggerTimes )
        {
            values = null;
            times = null;
            triggerTimes = null;
        }

        internal abstract PWSignalType SignalType { get; }

        internal abstract string Suffix { get; }

        internal abstract string Units { get; }

        /// <summary>
        /// The x-step for the requested time range comes from the source provider.
        /// </summary>
        double IPWDataProvider.GetXStep( double startTime, double endTime )
        {
            return _provider.GetXStep( startTime, endTime );
        }

        /// <summary>
        /// Allocates fresh sample lists and discards anything stored before. AddValue and
        /// GetMeasurementUncertaintyData use these lists, so this must run before either of them.
        /// </summary>
        void IPWDataNotifier.StartProviding()
        {
            relative_MeasurementUncertainty_Values = new List<double>();
            absolute_MeasurementUncertainty_Values = new List<double>();
            relative_Statistical_Error_Values = new List<double>();
            relative_Systematic_Error_Values = new List<double>();
            values = new List<double>();
            times = new List<double>();
            triggerTimes = new List<double>();
        }

        void IPWDataNotifier.StopProviding()
        {
        }

        /// <summary>
        /// Drops the source reference when disposing; the base class then finishes disposal.
        /// </summary>
        protected override void DisposeInternal( bool disposing )
        {
            if( disposing )
            {
                _provider = null;
            }
            base.DisposeInternal( disposing );
        }
        #endregion

        /// <summary>
        /// Auto-property with no initial value; the source's number formatting is not copied.
        /// </summary>
        string IPWDataProvider.NumberFormatting
        {
            get;
            set;
        }

        /// <summary>
        /// Returns false unconditionally.
        /// </summary>
        bool IPWDataNotifier.ProvidingAllowed
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The source is exposed through the interface and, via ValueProvider, to subclasses, which
        /// use its Name to find the measured value in a setpoint.
        /// </summary>
        IPWDataProvider IPWMUDataProvider.ValueProvider => _provider;

        protected IPWDataProvider ValueProvider => _provider;

        /// <summary>
        /// Replaces _props with a new instance for the given ID, so any settings held by the
        /// previous instance are lost.
        /// </summary>
        protected void CreateProperties( string id )
        {
            _props = new DataProviderProperties( id );
        }

        /// <summary>
        /// Runs the subclass calculation, caches every output so IMeasurement_Uncertainty reports
        /// them, then asks the subclass for the single figure to return. Outputs are cached and the
        /// figure is returned even when the calculation reports failure.
        /// </summary>
        bool IPWMUDataProvider.GetMeasurementUncertainty( ISetpoint setpointValues, out double measurementUncertainty, out string errorMessage )
        {
            // Out arguments bind by position. The override's first out fills
            // relative_Measurement_Uncertainty and its second fills value, whatever names the
            // override gives them.
            bool result = CalculateMeasurementUncertainty( setpointValues, out double relative_Measurement_Uncertainty, out double value,
                out double absolute_Measurement_Uncertainty, out double relative_Statistical_Error, out double relative_Systematic_Error, out errorMessage );
            this.Value = value;
            this.Relative_Measurement_Uncertainty = relative_Measurement_Uncertainty;
            this.Absolute_Measurement_Uncertainty = absolute_Measurement_Uncertainty;
            this.Relative_Statistical_Error = relative_Statistical_Error;
            this.Relative_Systematic_Error = relative_Systematic_Error;
            // Called only after the properties are set, so an override can choose between the
            // cached relative and absolute uncertainty.
            measurementUncertainty = GetMeasurementUncertainty();
            return result;
        }

        /// <summary>
        /// The boolean an implementation returns is passed on unchanged as the result of
        /// GetMeasurementUncertainty.
        /// </summary>
        internal abstract bool CalculateMeasurementUncertainty( Perception.SetpointData.Interfaces.ISetpoint setpointValues, out double value,
                                                                out double relative_Measurement_Uncertainty, out double absolute_Measurement_Uncertainty,
                                                                out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage );

        internal abstract double GetMeasurementUncertainty();

        /// <summary>
        /// Per-value calculation is not supported here: it returns false with an empty message, and
        /// results come only from GetMeasurementUncertainty.
        /// </summary>
        bool IMeasurement_Uncertainty.Calculate( double value, out string errorMessage )
        {
            errorMessage = string.Empty;
            return false;
        }

        bool IPWMUDataProvider.RelativeMU => this._relative;

        double IMeasurement_Uncertainty.Value => Value;

        double IMeasurement_Uncertainty.Relative_Measurement_Uncertainty => Relative_Measurement_Uncertainty;

        double IMeasurement_Uncertainty.Absolute_Measurement_Uncertainty => Absolute_Measurement_Uncertainty;

        double IMeasurement_Uncertainty.Relative_Statistical_Error => Relative_Statistical_Error;

        /// <summary>
        /// Absolute errors are derived rather than stored. A relative error of 0.01 with Value 200
        /// gives 2; a NaN in either factor gives NaN.
        /// </summary>
        double IMeasurement_Uncertainty.Absolute_Statistical_Error => Relative_Statistical_Error * Value;

        double IMeasurement_Uncertainty.Relative_Systematic_Error => Relative_Systematic_Error;

        double IMeasurement_Uncertainty.Absolute_Systematic_Error => Relative_Systematic_Error * Value;

        /// <summary>
        /// Linear search that returns the first entry whose Name equals name. A null list or no
        /// match yields NaN, so a missing signal appears as NaN rather than an exception.
        /// </summary>
        internal double GetValue( IReadOnlyList<ISetpointSingleValue> setpointValues, string name )
        {
            if( setpointValues != null )
            {
                foreach( ISetpointSingleValue item in setpointValues )
                {
                    if( item.Name == name )
                        return item.Value;
                }
            }
            return double.NaN;
        }

        #region storing individual measurement uncertainty values

        /// <summary>
        /// Parallel storage: index i of every list describes the same sample, and times holds one
        /// distinct entry per sample.
        /// </summary>
        List<double> relative_MeasurementUncertainty_Values;
        List<double> absolute_MeasurementUncertainty_Values;
        List<double> relative_Statistical_Error_Values;
        List<double> relative_Systematic_Error_Values;
        List<double> values, times, triggerTimes;
        /// <summary>
        /// Requires StartProviding first, because the lists are null until then. A sample whose
        /// time is already stored is ignored, so the first sample for a given time wins and all
        /// lists stay aligned.
        /// </summary>
        public void AddValue( double value, double relative_MeasurementUncertainty, double absolute_MeasurementUncertainty, double relative_Statistical_Error,
            double relative_Systematic_Error, double time, double triggerTime )
        {
            // Contains scans the whole list, so each add costs time proportional to the number of
            // stored samples.
            if( times.Contains( time ) )
                return;

            values.Add( value );
            relative_MeasurementUncertainty_Values.Add( relative_MeasurementUncertainty );
            absolute_MeasurementUncertainty_Values.Add( absolute_MeasurementUncertainty );
            relative_Statistical_Error_Values.Add( relative_Statistical_Error );
            relative_Systematic_Error_Values.Add( relative_Systematic_Error );
            times.Add( time );
            triggerTimes.Add( triggerTime );
        }
        /// <summary>
        /// Returns copies of the stored samples with startTime &lt;= time &lt;= endTime, in stored
        /// order. Example: times 1, 2, 3 with start 1.5 and end 2.5 yield only the sample at 2. The
        /// scan stops at the first time past endTime, so it relies on samples having been added in
        /// ascending time.
        /// </summary>
        public void GetMeasurementUncertaintyData( double startTime, double endTime, 
            out double[] values, out double[] RelativeMeasurementUncertaintyData, out double[] AbsoluteMeasurementUncertaintyData, 
            out double[] RelativeStatisticalErrorData, out double[] RelativeSystematicErrorData, out double[] times, out double[] triggerTimes )
        {
            values = null;
            RelativeMeasurementUncertaintyData = null;
            AbsoluteMeasurementUncertaintyData = null;
            RelativeStatisticalErrorData = null;
            RelativeSystematicErrorData = null;
            times = null;
            triggerTimes = null;

            // A NaN end time means "up to the last stored sample". If nothing has been stored
            // yet, the result arrays are empty.
            if( double.IsNaN( endTime ) )
                endTime = this.times.LastOrDefault();

            var tvalues = new List<double>();
            var trelative_MeasurementUncertainty_Values = new List<double>();
            var tabsolute_MeasurementUncertainty_Values = new List<double>();
            var trelative_Statistical_Error_Values = new List<double>();
            var trelative_Systematic_Error_Values = new List<double>();
            var ttimes = new List<double>();
            var ttriggerTimes = new List<double>();
            foreach( double time in this.times )
            {
                // Written as "not less than" so that a NaN startTime excludes nothing, because
                // every comparison with NaN is false.
                if( !( time < startTime ) )
                {
                    if( time > endTime )
                        break;
                        
                    // IndexOf finds the sample's position because AddValue keeps times distinct;
                    // it rescans the list for each field copied.
                    tvalues.Add( this.values[this.times.IndexOf( time )] );
                    trelative_MeasurementUncertainty_Values.Add( relative_MeasurementUncertainty_Values[this.times.IndexOf( time )] );
                    tabsolute_MeasurementUncertainty_Values.Add( absolute_MeasurementUncertainty_Values[this.times.IndexOf( time )] );
                    trelative_Statistical_Error_Values.Add( relative_Statistical_Error_Values[this.times.IndexOf( time )] );
                    trelative_Systematic_Error_Values.Add( relative_Systematic_Error_Values[this.times.IndexOf( time )] );
                    ttimes.Add( time );
                    ttriggerTimes.Add( this.triggerTimes[this.times.IndexOf( time )] );
                }
            }
            values = tvalues.ToArray();
            RelativeMeasurementUncertaintyData = trelative_MeasurementUncertainty_Values.ToArray();
            AbsoluteMeasurementUncertaintyData = tabsolute_MeasurementUncertainty_Values.ToArray();
            RelativeStatisticalErrorData = trelative_Statistical_Error_Values.ToArray();
            RelativeSystematicErrorData = trelative_Systematic_Error_Values.ToArray();
            times = ttimes.ToArray();
            triggerTimes = ttriggerTimes.ToArray();
        }
        #endregion

        #region utility methods

        /// <summary>
        /// Cached outputs of the last GetMeasurementUncertainty call. Value and the two relative
        /// error parts are private, while the two uncertainty totals are protected for subclasses.
        /// </summary>
        private double Value
        {
            get; set;
        }

        protected double Relative_Measurement_Uncertainty
        {
            get; set;
        }

        protected double Absolute_Measurement_Uncertainty
        {
            get; set;
        }

        private double Relative_Statistical_Error
        {
            get; set;
        }

        private double Relative_Systematic_Error
        {
            get; set;
        }

        /// <summary>
        /// Reads source samples from triggerTime to triggerTime + interval, skips any before
        /// triggerTime, and collects the rest up to the window end or the last sample. It returns
        /// false only when the source yields no values; a window with no usable samples still
        /// returns true with empty lists.
        /// </summary>
        protected bool GetDataAfterTriggerInterval( IPWDataProvider dataProvider, double triggerTime, double interval,
            out List<double> values, out List<double> times )
        {
            values = new List<double>();
            times = new List<double>();

            dataProvider.GetData( triggerTime, triggerTime + interval, out double[] actValues, out double[] actTimes, out double[] actTriggerTimes );
            if( actValues == null || actValues.Length == 0 ) //no Data
                return false;

            // Example: trigger 1.0, interval 0.5, sample times 0.9, 1.2, 1.4, 1.6. The loop skips
            // 0.9, takes 1.2 and 1.4, and stops at 1.6 because it lies past 1.5.
            int index = 0;
            double time = actTimes[index];
            while(time <= triggerTime + interval)
            {
                if( triggerTime > time )
                {
                    index++;
                    time = actTimes[index];
                    continue;
                }

                if( time > triggerTime + interval )
                    break;

                values.Add( actValues[index] );
                times.Add( actTimes[index] );
                index++;
                if( index >= actTimes.Length )
                    break;
                time = actTimes[index];
            }
            return true;
        }

        /// <summary>
        /// Same windowing as the raw overload, but over an MU provider's stored samples. Each
        /// sample's value and its four uncertainty figures are wrapped in an MUDataProviderWrapper.
        /// </summary>
        protected bool GetDataAfterTriggerInterval( IPWMUDataProvider muDataProvider, double triggerTime, double interval,
            out List<IMeasurement_Uncertainty> values, out List<double> times )
        {
            values = new List<IMeasurement_Uncertainty>();
            times = new List<double>();

            muDataProvider.GetMeasurementUncertaintyData( triggerTime, triggerTime + interval, out double[] actValues, out double[] relative_MeasurementUncertaintyData, 
                out double[] absolute_MeasurementUncertaintyData, out double[] relative_Statistical_Error_Values, out double[] relative_Systematic_Error_Values, out double[] actTimes, out double[] actTriggerTimes );
            if( actValues == null || actValues.Length == 0 ) //no Data
                return false;

            int index = 0;
            double time = actTimes[index];
            while(time <= triggerTime + interval)
            {
                if( triggerTime > time )
                {
                    index++;
                    time = actTimes[index];
                    continue;
                }

                if( time > triggerTime + interval )
                    break;

                IMeasurement_Uncertainty newElem = new MUDataProviderWrapper( actValues[index], relative_MeasurementUncertaintyData[index], absolute_MeasurementUncertaintyData[index],
                        relative_Statistical_Error_Values[index], relative_Systematic_Error_Values[index] );
                values.Add( newElem );
                times.Add( actTimes[index] );
                index++;
                if( index >= actTimes.Length )
                    break;
                time = actTimes[index];
            }
            return true;
        }

        /// <summary>
        /// Collects source samples in the interval that ends at setpointTime, inclusive at both
        /// ends. It returns false only when the source returns no values.
        /// </summary>
        protected bool GetDataBeforeTriggerInterval( IPWDataProvider dataProvider, double setpointTime, double interval, out List<double> values, out List<double> times )
        {
            values = new List<double>();
            times = new List<double>();
            dataProvider.GetData( setpointTime - interval, setpointTime, out double[] actValues, out double[] actTimes, out double[] actTriggerTimes );
            if( actValues == null || actValues.Length == 0 ) //no Data
                return false;

            //Find start Trigger Time:
            double startPolarityChange = actTriggerTimes[0];
            foreach( double tTime in actTriggerTimes )
            {
                if( tTime > setpointTime )
                    break;
                startPolarityChange = tTime;
            }

            // Example: setpointTime 10, interval 2, times 7.5, 8.5, 9.5, 10.5. The loop skips 7.5
            // as earlier than 8, takes 8.5 and 9.5, and exits at 10.5.
            int index = 0;
            double time = actTimes[index];
            while(time <= setpointTime)
            {
                if( setpointTime - interval > time )
                {
                    index++;
                    time = actTimes[index];
                    continue;
                }

                if( time > setpointTime )
                    break;

                values.Add( actValues[index] );
                times.Add( actTimes[index] );
                index++;
                if( index >= actTimes.Length )
                    break;
                time = actTimes[index];
            }
            return true;
        }

        /// <summary>
        /// MU counterpart of the interval-before overload, wrapping each stored sample in an
        /// MUDataProviderWrapper.
        /// </summary>
        protected bool GetDataBeforeTriggerInterval( IPWMUDataProvider muDataProvider, double setpointTime, double interval, out List<IMeasurement_Uncertainty> values, out List<double> times )
        {
            values = new List<IMeasurement_Uncertainty>();
            times = new List<double>();
            muDataProvider.GetMeasurementUncertaintyData( setpointTime - interval, setpointTime, out double[] actValues, out double[] relative_MeasurementUncertaintyData, 
                out double[] absolute_MeasurementUncertaintyData, out double[] relative_Statistical_Error_Values, out double[] relative_Systematic_Error_Values, out double[] actTimes, out double[] actTriggerTimes );
            if( actValues == null || actValues.Length == 0 ) //no Data
                return false;

            //Find start Trigger Time:
            double startPolarityChange = actTriggerTimes[0];
            foreach( double tTime in actTriggerTimes )
            {
                if( tTime > setpointTime )
                    break;
                startPolarityChange = tTime;
            }

            int index = 0;
            double time = actTimes[index];
            while(time <= setpointTime)
            {
                if( setpointTime - interval > time )
                {
                    index++;
                    time = actTimes[index];
                    continue;
                }

                if( time > setpointTime )
                    break;

                IMeasurement_Uncertainty newElem = new MUDataProviderWrapper( actValues[index], relative_MeasurementUncertaintyData[index], absolute_MeasurementUncertaintyData[index],
                        relative_Statistical_Error_Values[index], relative_Systematic_Error_Values[index] );
                values.Add( newElem );
                times.Add( actTimes[index] );
                index++;
                if( index >= actTimes.Length )
                    break;
                time = actTimes[index];
            }
            return true;
        }

        /// <summary>
        /// Takes the first numCycles samples at or after triggerTime from an open-ended read with a
        /// NaN end. Skipped samples do not count toward the total. If fewer than numCycles samples
        /// are found, it returns false and keeps what it collected.
        /// </summary>
        protected bool GetDataAfterTriggerCycles( IPWDataProvider dataProvider, double triggerTime, int numCycles,
            out List<double> values, out List<double> times )
        {
            values = new List<double>();
            times = new List<double>();
            dataProvider.GetData( triggerTime, double.NaN, out double[] actValues, out double[] actTimes, out double[] actTriggerTimes );
            if( actValues == null || actValues.Length == 0 ) //no Data
                return false;

            int triggerIndex = 0;
            // Example: numCycles 3, trigger 1.0, times 0.9, 1.0, 1.1, 1.2. The loop skips 0.9,
            // then 1.0, 1.1 and 1.2 fill the three slots and the call returns true. With numCycles
            // 0 it returns true with empty lists.
            for( int i = 0; i < numCycles; i++ )
            {
                double nextRising = actTimes[triggerIndex];
                if( triggerTime > nextRising )
                {
                    triggerIndex++;
                    // Decrementing i before continue keeps a skipped sample from using up a cycle.
                    i--;
                    continue;
                }
                values.Add( actValues[triggerIndex] );
                times.Add( actTimes[triggerIndex] );

                triggerIndex++;
                if( triggerIndex >= actTimes.Length )
                    break;
            }

            if( values.Count < numCycles )
                return false;
            return true;
        }

        /// <summary>
        /// MU counterpart that reads the provider's stored samples from triggerTime onward; a NaN
        /// end there means up to the last stored sample.
        /// </summary>
        protected bool GetDataAfterTriggerCycles( IPWMUDataProvider muDataProvider, double triggerTime, int numCycles,
            out List<IMeasurement_Uncertainty> values, out List<double> times )
        {
            values = new List<IMeasurement_Uncertainty>();
            times = new List<double>();
            muDataProvider.GetMeasurementUncertaintyData( triggerTime, double.NaN, out double[] actValues, out double[] relative_MeasurementUncertaintyData, 
                out double[] absolute_MeasurementUncertaintyData, out double[] relative_Statistical_Error_Values, out double[] relative_Systematic_Error_Values, out double[] actTimes, out double[] actTriggerTimes );
            if( actValues == null || actValues.Length == 0 ) //no Data
                return false;

            int triggerIndex = 0;
            for( int i = 0; i < numCycles; i++ )
            {
                double nextRising = actTimes[triggerIndex];
                if( triggerTime > nextRising )
                {
                    triggerIndex++;
                    i--;
                    continue;
                }
                
                IMeasurement_Uncertainty newElem = new MUDataProviderWrapper( actValues[triggerIndex], relative_MeasurementUncertaintyData[triggerIndex], absolute_MeasurementUncertaintyData[triggerIndex],
                        relative_Statistical_Error_Values[triggerIndex], relative_Systematic_Error_Values[triggerIndex] );
                values.Add( newElem );
                times.Add( actTimes[triggerIndex] );

                triggerIndex++;
                if( triggerIndex >= actTimes.Length )
                    break;
            }

            if( values.Count < numCycles )
                return false;
            return true;
        }

        /// <summary>
        /// Walks backwards from the newest sample in the 15 s before setpointTime and collects
        /// numCycles samples. Each sample is inserted at the front, so the lists end up in
        /// ascending time order.
        /// </summary>
        protected bool GetDataBeforeTriggerCycles( IPWDataProvider dataProvider, double setpointTime, int numCycles,
    out List<double> values, out List<double> times )
        {
            values = new List<double>();
            times = new List<double>();

            //Look back at most 15s:
            dataProvider.GetData( setpointTime - 15, setpointTime, out double[] actValues, out double[] actTimes, out double[] actTriggerTimes );
            if( actValues == null || actValues.Length == 0 ) //no Data
                return false;

            //Find start Trigger Time:
            double startPolarityChange = actTriggerTimes[0];
            // Afterwards startPolarityChange is the last trigger time at or before setpointTime,
            // or the first trigger time when all are later; it bounds how far back samples are
            // accepted.
            foreach( double tTime in actTriggerTimes )
            {
                if( tTime > setpointTime )
                    break;
                startPolarityChange = tTime;
            }

            int index = actTimes.Length - 1;
            double time = actTimes[index];
            // Example: setpointTime 20, numCycles 2, and the source returns times 17, 18, 19, 21
            // with trigger time 10. The loop skips 21 without counting it, takes 19 and 18, and
            // returns 18, 19 with true.
            for(int i = 0; i < numCycles;i++)
            {
                if( time > setpointTime ) //Rising edge is bigger than setpoint time
                {
                    index--;
                    time = actTimes[index];
                    i--;
                    continue;
                }
                // Once a sample is more than 15 s older than that trigger time, the loop stops
                // early, which can leave fewer than numCycles samples and a false result.
                if( time < startPolarityChange - 15 ) //Rising edge is more than 15s before polarity change
                    break;
                values.Insert( 0, actValues[index] );
                times.Insert( 0, actTimes[index] );

                index--;
                if( index < 0 )
                    break;
                time = actTimes[index];
            }

            if( values.Count < numCycles )
                return false;
            return true;
        }

        /// <summary>
        /// MU counterpart of the backward cycle search, building MUDataProviderWrapper elements
        /// from the stored uncertainty samples.
        /// </summary>
        protected bool GetDataBeforeTriggerCycles( IPWMUDataProvider muDataProvider, double setpointTime, int numCycles,
            out List<IMeasurement_Uncertainty> values, out List<double> times)
        {
            values = new List<IMeasurement_Uncertainty>();
            times = new List<double>();

            //Look back at most 15s:
            muDataProvider.GetMeasurementUncertaintyData( setpointTime - 15, setpointTime, out double[] actValues, out double[] relative_MeasurementUncertaintyData, 
                out double[] absolute_MeasurementUncertaintyData, out double[] relative_Statistical_Error_Values, out double[] relative_Systematic_Error_Values, out double[] actTimes, out double[] actTriggerTimes );
            if( actValues == null || actValues.Length == 0 ) //no Data
                return false;

            //Find start Trigger Time:
            double startPolarityChange = actTriggerTimes[0];
            foreach( double tTime in actTriggerTimes )
            {
                if( tTime > setpointTime )
                    break;
                startPolarityChange = tTime;
            }

            int index = actTimes.Length - 1;
            double time = actTimes[index];
            for(int i = 0; i < numCycles;i++)
            {
                if( time > setpointTime ) //Rising edge is bigger than setpoint time
                {
                    index--;
                    time = actTimes[index];
                    i--;
                    continue;
                }
                if( time < startPolarityChange - 15 ) //Rising edge is more than 15s before polarity change
                    break;
                      

                IMeasurement_Uncertainty newElem = new MUDataProviderWrapper( actValues[index], relative_MeasurementUncertaintyData[index], absolute_MeasurementUncertaintyData[index],
                        relative_Statistical_Error_Values[index], relative_Systematic_Error_Values[index] );
                values.Insert( 0, newElem );
                times.Insert( 0, actTimes[index] );

                index--;
                if( index < 0 )
                    break;
                time = actTimes[index];
            }

            if( values.Count < numCycles )
                return false;
            return true;
        }
        #endregion

        #region RenameId

        /// <summary>
        /// Follows the same pattern as ID but starts from the source's rename ID. A source that
        /// does not implement IPWRenameIdProvider gives an empty string.
        /// </summary>
        string IPWRenameIdProvider.ID
        {
            get
            {
                if( _provider is IPWRenameIdProvider )
                {
                    //we need to make sure that Measurement Uncertainty gets inserted in the middle of the ID:
                    IPWRenameIdProvider renameId = _provider as IPWRenameIdProvider;
                    var providerId = InsertMU( renameId.ID, _provider.GroupName );
                    return providerId + "_MU" + Suffix;
                }
                else
                    return string.Empty;
            }
        }

        #endregion
    }
}
