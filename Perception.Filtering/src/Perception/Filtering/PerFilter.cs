/*
 * Designs, loads and applies IIR filters to arrays of doubles in place, and reports their
 * frequency, phase, impulse and step responses. GenerateCoefficients turns the settings held in
 * the fields into a DigitalFilter, lets an IIRFilter compute the design, and copies back its gain,
 * coefficient arrays, Z-plane roots and biquad sections through ConfigFilter. ReadCoefficients
 * instead fills only the gain, order and coefficient arrays from a text file. FilterData and
 * FilterDataWithKernelState then run FilterDataBlock once for the whole filter or once per biquad
 * section, each pass overwriting the sample array, and a phaseless setting adds a reversed second
 * pass. Coefficients must be generated or read before filtering or computing responses, and
 * property setters never trigger a redesign.
 */
using Perception.Core;
using Perception.Core.Diagnostics;
using Perception.MathSupport;
using System;
using System.Collections.Generic;
using System.IO;

namespace Perception.Filtering
{
    /// <summary>
    /// In the IIR filter the following is defined:
    /// Z-Domain:
    ///  denominator = z^2  Zeros
    ///  numerator = 1 + Poles_Z_Domain[2] z-1 + Poles_Z_Domain[1] z-2 + Poles_Z_Domain[0] z-3
    ///  with Zeros indices g-giving the highest terms to the x^0 from x^n 
    ///  and poles are the negative complex
    ///  
    ///  So I have to invert the zeros and poles
    /// </summary>
    public class PerFilter : IDisposable
    {

        #region Private variables
        
        /// <summary>
        /// Read at design, filtering and response time: it halves the design order, adds a reversed
        /// second filtering pass, and squares the magnitude and zeroes the phase in the response.
        /// </summary>
        private bool   _filterPhaseless       = false;

        /// <summary>
        /// Requested order; ReadCoefficients and ConfigFilter overwrite it with the order actually
        /// in use, and GenerateCoefficients halves it for phaseless filters before design.
        /// </summary>
        private int _filterOrder            = 2;
        /// <summary>
        /// Sampling rate in the same units as the cut-offs; it feeds the design and the Nyquist
        /// limit of the response grid but is not used by the filtering loops.
        /// </summary>
        private double _samplingFrequency     = 20000;
        private double _cutOffFrequency       = 200;
        private double _cutOffUpperFrequency  = 400;
        private perFilterType  _filtertype  = perFilterType.Butterworth;
        private perFilterShape _fiterShape  = perFilterShape.LowPass;
        /// <summary>
        /// Passed as both the passband and the stopband value in GenerateCoefficients.
        /// </summary>
        private double _ripple = 1f;

        /// <summary>
        /// FilterDataBlock divides the feed-forward sum by this value, so a gain of 2 halves that
        /// sum; GetGain leaves it NaN when the file's gain line is empty.
        /// </summary>
        private double   _gain;
        /// <summary>
        /// Feedback coefficients; FilterDataBlock subtracts entry j times the output j samples back
        /// for j from 1, so entry 0 takes no part in filtering.
        /// </summary>
        private double[] _poles;
        /// <summary>
        /// Feed-forward coefficients; in FilterDataBlock entry j multiplies the input j samples
        /// back. ReadCoefficients stores the file's lines into this array in reverse.
        /// </summary>
        private double[] _zeros;

        /// <summary>
        /// Coefficient counts, one more than the order; the defaults of 3 match the default order
        /// of 2 until coefficients are read or generated.
        /// </summary>
        private int            _numberOfZeros = 3;
        private int            _numberOfPoles = 3;
        /// <summary>
        /// Z-plane roots copied from the IIRFilter design, with one fewer entry than the
        /// coefficient arrays; null until ConfigFilter runs, and ReadCoefficients leaves them
        /// unchanged.
        /// </summary>
        private Complex[] _zerosZPlane = null;
        private Complex[] _polesZPlane = null;

        /// <summary>
        /// Second-order sections that the biquad paths apply one after another to the same samples;
        /// ConfigFilter replaces the contents, ReadCoefficients does not touch them.
        /// </summary>
        private List < Biquad > _biquads = new List < Biquad >( );

        #endregion

        #region Properties

        public double Gain
        {
            get
            {
                return _gain;
            }
        }

        /// <summary>
        /// Poles
        /// </summary>
        public double[ ] Poles
        {
            // Returns the internal array, so edits made through it change the coefficients used by
            // later filtering and response calls.
            get
            {
                return _poles;
            }
        }

        /// <summary>
        /// Get the Zeros array
        /// </summary>
        public double[ ] Zeros
        {
            // Also the live array, not a copy.
            get
            {
                return _zeros;
            }
        }

        /// <summary>
		/// Number of zeros
		/// </summary>
		public int NumberOfZeros
		{
			get
			{
				return _numberOfZeros;
			}
		}

		/// <summary>
		/// Number of poles
		/// </summary>
		public int NumberOfPoles
		{
			get
			{
				return _numberOfPoles;
			}
		}      

        public double Ripple
        {
            set
            {
                _ripple = value;
            }
            get
            {
                return _ripple;
            }
        }

        public double CutOffFrequency
        {
            // Single edge for LowPass; for every other shape, HighPass included, it is the lower
            // edge and CutOffUpperFrequency the upper one.
            set
            {
                _cutOffFrequency = value;
            }
            get
            {
                return _cutOffFrequency;
            }
        }

        public double CutOffUpperFrequency
        {
            // Read only for shapes other than LowPass, and for the Chebyshev_I band normalization
            // in the frequency response.
            set
            {
                _cutOffUpperFrequency = value;
            }
            get
            {
                return _cutOffUpperFrequency;
            }
        }

        public perFilterShape FiterShape
        {
            set
            {
                _fiterShape = value;
            }
            get
            {
                return _fiterShape;
            }
        }

        public perFilterType Filtertype
        {
            set 
            { 
                _filtertype = value;
            }
            get 
            { 
                return _filtertype;
            }
        }

        public int FilterOrder 
        { 
            set
            {
                _filterOrder = value;
            }
            get 
            { 
                return _filterOrder; 
            }
        }

        public double SamplingFrequency
        {
            set
            {
                _samplingFrequency = value;
            }
            get
            {
                return _samplingFrequency;
            }
        }

        public bool Phaseless 
        {
            // Changing this after coefficients exist takes effect on the next filtering or
            // response call without a redesign, although the designed order depended on it.
            set
            {
                _filterPhaseless  = value;
            }
            get 
            {
                return _filterPhaseless;
            }
        }

        /// <summary>
        /// Zeros in Z domain
        /// </summary>
        public Complex[] Zeros_Z_Domain
        {
            get
            {
                return _zerosZPlane;
            }
        }

        /// <summary>
        /// Poles in Z domain
        /// </summary>
        public Complex[] Poles_Z_Domain
        {
            get
            {
                return _polesZPlane;
            }
        }

        public List < Biquad > Biquads
        {
            // Returns the live list, so callers see and can change the sections used by the biquad
            // paths.
            get
            {
                return _biquads;
            }
        }

        #endregion


    
        #region Public methods

        /// <summary>
        /// Filters samples in place with a caller-supplied kernel state, which FilterDataBlock
        /// shifts and overwrites. In the biquad path the same state array carries over from one
        /// section into the next, and each section reads the previous section's output. The array
        /// needs at least as many entries as the longer coefficient array in use. Unlike
        /// FilterData, biquads are the default here.
        /// </summary>
        public void FilterDataWithKernelState( double[ ] kernelState, double[ ] samples, bool useBiquads = true )
        {
            if ( useBiquads )
            {
                for ( int q = 0 ; q < _biquads.Count ; q++ )
                {
                    Biquad biquad=_biquads[q];
                    FilterDataBlock( kernelState, samples, _filterPhaseless, biquad.Zeros, biquad.Poles, biquad.Gain );
                }
            }
            else
            {
                FilterDataBlock( kernelState, samples, _filterPhaseless, _zeros, _poles, _gain );
            }
        }

        /// <summary>
        /// Filters samples in place, building a fresh kernel state from the samples for the whole
        /// filter or for each biquad section in turn. Biquads are off by default, so the direct
        /// coefficients from ReadCoefficients or GenerateCoefficients are used.
        /// </summary>
        public void FilterData( double[ ] samples, bool useBiquads = false )
        {
            if ( useBiquads )
            {
                for ( int q = 0 ; q < _biquads.Count ; q++ )
                {
                    Biquad biquad = _biquads[ q ];
                    FilterDataWithSeededKernelState( samples, _filterPhaseless, biquad.Zeros, biquad.Poles, biquad.Gain );
                }
            }
            else
            {
                FilterDataWithSeededKernelState( samples, _filterPhaseless, _zeros, _poles, _gain );
            }
        }

        /// <summary>
        /// Uses the current coefficients and sampling rate; the private overload returns true in
        /// every case, so the result carries no failure information.
        /// </summary>
        public bool CalcFreqAndPhaseResponse( out double[ ] aFreq, out double[ ] aMagnitude, out double[ ] aPhase )
        {
            return CalcFreqAndPhaseResponse( _zeros, _poles, _samplingFrequency, out aFreq, out aMagnitude, out aPhase );
        }

        /// <summary>
        /// Runs the coefficients step by step on a unit impulse (1 at step 0 only) or a unit step
        /// (1 at every step) and writes nSteps + 1 outputs into aImpRes, which must hold that many
        /// entries. Histories keep the newest value at the last index. The gain is not applied; the
        /// outputs are divided by their largest absolute value, so the peak magnitude becomes 1
        /// unless every output is 0.
        /// </summary>
        public void ComputeImpulseStepResponse( double[] aImpRes, int nSteps, bool bStepResponse )
        {
            int nzm1 = this._zeros.Length - 1;
            int npm1 = this._poles.Length - 1;
            double[] aInputs = new double[nzm1 + 1];

            double[] aOutputs = new double[npm1 + 1];

            double dMaxValue;
            double dValue;

            for ( int nz1 = 0; nz1 <= nzm1; nz1++ )
            {
                aInputs[ nz1 ] = 0f;
            }

            for ( int np1 = 0; np1 <= npm1; np1++ )
            {
                aOutputs[ np1 ] = 0f;
            }

            dMaxValue = 0f;

            for ( int n = 0; n <= nSteps; n++ )
            {
                // Drops the oldest input and makes room for the new one at index nzm1.
                shiftdown( aInputs, nzm1 );

                if ( ( n == 0 ) || bStepResponse )
                {
                    aInputs[ nzm1 ] = 1f;
                }
                else
                {
                    aInputs[ nzm1 ] = 0f;
                }

                shiftdown( aOutputs, npm1 );

                // Clears the newest output slot, which the two sums below then fill.
                aOutputs[ npm1 ] = 0f;

                // Feed-forward sum: _zeros[k] pairs with aInputs[k], so _zeros[nzm1] multiplies
                // the newest input.
                for ( int nz1 = 0; nz1 <= nzm1; nz1++ )
                {
                    aOutputs[ npm1 ] += ( this._zeros[ nz1 ] * aInputs[ nz1 ] );
                }


                // Feedback over earlier outputs only: the oldest output aOutputs[0] pairs with the
                // last pole entry and aOutputs[npm1 - 1] with _poles[1], so _poles[0] is left out,
                // and each term enters with its sign flipped.
                for ( int np1 = 0; np1 < npm1; np1++ )
                {
                    aOutputs[ npm1 ] += ( ( -this._poles[ this._poles.Length - np1 - 1 ] ) * ( aOutputs[ np1 ] ) );
                }

                aImpRes[ n ] = aOutputs[ npm1 ];

                dValue = Math.Abs( aImpRes[ n ] );

                if ( dValue > dMaxValue )
                {
                    dMaxValue = dValue;
                }
            }

            // An all-zero output is left as it is rather than divided by zero.
            if ( dMaxValue > 0f )
            {
                for ( int n = 0; n <= nSteps; n++ )
                {
                    aImpRes[ n ] /= dMaxValue;
                }
            }
        }

        /// <summary>
        /// Reads a text file in which the first line is skipped, the second holds the gain, the
        /// third the order n, then n + 1 feed-forward values one per line, then a pole count m and
        /// m + 1 feedback values. Only text after the first '=' is parsed on the gain and count
        /// lines. Returns false when the file is missing, the order is not positive, the pole count
        /// is negative, or a value line is empty or unparsable; fields set before the failing step
        /// keep their new values. Unparsable gain or count text throws instead.
        /// </summary>
        public bool ReadCoefficients( string cFileName )
        {
            if ( !File.Exists( cFileName ) )
            {
                return false;
            }

            using ( StreamReader re = File.OpenText( cFileName ) )
            {

            // The first line is read and discarded before the gain line.
            string cLine = re.ReadLine( ); cLine = re.ReadLine( );
            _gain = GetGain( cLine );

            cLine = re.ReadLine( );
            int nOrder = GetIntegerValue( cLine );

            if ( nOrder <= 0 )
            {
                return false;
            }

            _filterOrder = nOrder;

            // n + 1 coefficients for order n; order 2 reads three lines.
            nOrder = nOrder + 1;

            _zeros = new double[ nOrder ];

            for ( int i = 0; i < nOrder; i++ )
            {
                if ( !ReadDouble( re, out double d ) )
                {
                    return false;
                }

                // Stored back to front: lines a, b, c become _zeros = [c, b, a].
                _zeros[ nOrder - i - 1 ] = d;
            }

            cLine = re.ReadLine( );
            int nord1m1 = GetIntegerValue( cLine );

            // A pole count of 0, which an empty or missing line also yields, gives an all-zero
            // feedback array as long as the feed-forward one, so the feedback sums add nothing.
            if ( ( nord1m1 == 0 ) )
            {
                _poles = new double[ nOrder ];

                for ( int i = 0; i < nOrder; i++ )
                {
                    _poles[ i ] = 0f;
                }
            }
            else
            {
                if ( nord1m1 <= 0 )
                {
                    return false;
                }

                nord1m1 = nord1m1 + 1;
                _poles = new double[ nord1m1 ];

                for ( int i = 0; i < nord1m1; i++ )
                {
                    if ( !ReadDouble( re, out double d ) )
                    {
                        return false;
                    }

                    // Stored back to front and negated: lines p, q for a count of 1 become _poles
                    // = [-q, -p].
                    _poles[ nord1m1 - i - 1 ] = -d;
                }
            }

            _numberOfPoles = _poles.Length;
            _numberOfZeros = _zeros.Length;

            return true;
            }
        }

        /// <summary>
        /// Copies the design settings, gain, coefficient arrays, Z-plane roots and biquad sections
        /// from a computed IIRFilter into this object, replacing what was held. Coefficient values
        /// go into newly allocated arrays, and the Z-plane arrays get one fewer entry than the
        /// coefficient arrays. The biquad list is cleared before refilling, so repeated calls do
        /// not pile up sections.
        /// </summary>
        public void ConfigFilter( IIRFilter irrFilter )
        {
            _filtertype                   = irrFilter.DigitalFilterData.FilterType;
            _fiterShape                   = irrFilter.DigitalFilterData.Shape;
            _filterOrder                  = irrFilter.DigitalFilterData.nOrder;
            _cutOffFrequency              = irrFilter.DigitalFilterData.dLowFreq;
            _cutOffUpperFrequency         = irrFilter.DigitalFilterData.dHighFreq;
            _ripple                       = irrFilter.DigitalFilterData.dRp;
            _samplingFrequency            = irrFilter.DigitalFilterData.dFs;

            _numberOfZeros                = irrFilter.Zeros.Length;
            _numberOfPoles                = irrFilter.Poles.Length;

            _zeros                        = new double[ _numberOfZeros ];
            _zerosZPlane                  = new Complex[ _numberOfZeros - 1 ];


            _poles                        = new double[ _numberOfPoles ];
            _polesZPlane                  = new Complex[ _numberOfZeros - 1 ];

            _gain                         = irrFilter.Gain;

            for ( int q = 0 ; q < _numberOfZeros ; q ++ )
            {
                _zeros[ q ] = irrFilter.Zeros[ q ];
            }

            for ( int q = 0 ; q < _numberOfPoles ; q ++ )
            {
                _poles[ q ] =  irrFilter.Poles[ q ];
            }

            for ( int q = 0 ; q < _numberOfZeros-1 ; q ++ )
            {
                _zerosZPlane[ q ] =  irrFilter.Zeros_Z_Domain[ q ];
            }

            for ( int q = 0 ; q < _numberOfPoles-1 ; q ++ )
            {
                _polesZPlane[ q ] =  irrFilter.Poles_Z_Domain[ q ];
            }

            _biquads.Clear( );

            for ( int q = 0 ; q < irrFilter.Biquads.Count ; q ++ )
            {
                _biquads.Add( irrFilter.Biquads[ q ] );
            }
        }

        /// <summary>
        /// Designs the filter from the current properties through IIRFilter and loads the result
        /// with ConfigFilter, replacing the coefficients, Z-plane roots and biquads of any earlier
        /// design or file.
        /// </summary>
        public void GenerateCoefficients( )
        {
            DigitalFilter dgFil;

            dgFil = new DigitalFilter( );

            dgFil.FilterType             = this._filtertype;
            dgFil.Shape                  = this._fiterShape;

            // Compute the halved order for the phaseless filter
            if ( _filterPhaseless )
            {
                // A phaseless filter runs forward and then backward, so the designed order is
                // halved with a floor of 1: order 4 designs 2, order 3 designs 1, order 1 designs
                // 1.
                dgFil.nOrder = Math.Max( 1, this._filterOrder / 2 );
            }
            else
            {
                dgFil.nOrder = this._filterOrder;
            }
            
            // HighPass also falls into the else branch below, which sets the same lower edge again
            // and adds CutOffUpperFrequency as the upper edge.
            if ( _fiterShape == perFilterShape.HighPass )
            {
                dgFil.dLowFreq   = this._cutOffFrequency;
            }
            
            if ( _fiterShape == perFilterShape.LowPass )
            {
                dgFil.dHighFreq  = this._cutOffFrequency;
            }
            else
            {
                dgFil.dLowFreq   = this._cutOffFrequency;
                dgFil.dHighFreq  = this._cutOffUpperFrequency;
            }

            dgFil.dRp   = _ripple;
            // The stopband value is set to the same number as the ripple.
            dgFil.dRs   = dgFil.dRp;

            IIRFilter irrFilter = new IIRFilter( );
            
            irrFilter.SetFilterParameter( dgFil, this._samplingFrequency );

            irrFilter.GenerateCoef( true );

            ConfigFilter( irrFilter );
        }


        #endregion

        #region Protected methods

        /// <summary>
        /// Builds a kernel state of max(zeros, poles) entries from the start of the samples and
        /// filters in place. Entries 0 to arrayLen - 2 take the first arrayLen - 1 samples in
        /// reverse; with three zeros, kernelState = [samples[1], samples[0], 0]. Samples therefore
        /// needs at least arrayLen - 1 entries.
        /// </summary>
        private static void FilterDataWithSeededKernelState( double[ ] samples, bool phaseless, double[ ] aZeros, double[ ] aPoles, double gain )
        {
            int arrayLen = aZeros.Length;
            // Create Kernel State
            double[ ] kernelState = new double[ Math.Max( arrayLen, aPoles.Length ) ];

            for ( int q = 0 ; q < arrayLen - 1 ; q ++ )
            {
                kernelState[ q ] = samples[ arrayLen - q - 2 ];
            }
            // The oldest tap starts at zero, as do any entries past it that exist because the pole
            // array is longer.
            kernelState[ arrayLen - 1 ] = 0f;

            FilterDataBlock( kernelState, samples, phaseless, aZeros, aPoles, gain );
        }

        /// <summary>
        /// In-place recursion: the samples array holds inputs ahead of position i and outputs at
        /// and behind it, and kernelState holds recent inputs with the newest at index 0. Output i
        /// is the feed-forward sum divided by the gain minus the feedback sum over earlier outputs.
        /// Arrays of fewer than 10 samples are returned unchanged.
        /// </summary>
        private static void FilterDataBlock ( double[] kernelState, double[] samples, bool phaseless, double[] aZeros, double[] aPoles, double gain )
        {
            int nrSamples      = samples.Length;
            
            if ( nrSamples < 10 )
            {
                return;
            }

            // Mean of the first 10 samples, written over the first arrayLen samples so the
            // feedback terms read that level as earlier outputs; first values 1 to 10 give 5.5.
            double aveChk      = 0f;

            for ( int q = 0 ; q < 10 ; q ++ )
            {
                aveChk += samples[ q ];
            }

            aveChk /= 10f;

            int arrayLen    = aZeros.Length;
            int irrArrayLen = aPoles.Length;

            double inverseGain;

            for ( int j = 0 ; j < arrayLen ; j ++ )
            {
                samples[ j ] = aveChk;
            }

            inverseGain = 1f / gain;
            

            // Starting at irrArrayLen - 1 keeps i - j non-negative in the feedback sum; positions
            // before that index are not recomputed.
            for ( int i = irrArrayLen - 1 ; i < nrSamples ; i ++ )
            {
                // Shifts the input history one place toward older slots over the first irrArrayLen
                // entries before the new input enters at index 0.
                for ( int j = irrArrayLen - 1 ; j > 0 ; j -- )
                {
                    kernelState[ j ] = kernelState[ j - 1 ];
                }

                // samples[i] still holds the input here, since only earlier positions have been
                // overwritten with outputs.
                kernelState[ 0 ] = samples[ i ];

                // FIR sums
                double dsums = 0f;

                for ( int j = 0 ; j < arrayLen ; j ++ )
                {
                    dsums += aZeros[ j ] * kernelState[ j ];
                }

                dsums *= inverseGain;

                // IIR sums
                double esums = 0f;

                // samples[i - j] already holds output i - j, so this reads the filter's own
                // history; aPoles[0] is skipped.
                for ( int j = 1 ; j < irrArrayLen ; j ++ )
                {
                    esums += aPoles[ j ] * samples[ i - j ];
                }

                // Writing the output over the consumed input keeps the whole filter within one
                // array.
                samples[ i ] = dsums - esums;
            }


            // The reversed pass goes through FilterDataWithSeededKernelState with phaseless set to
            // false, so the recursion stops after one backward pass. The result has zero net phase
            // and squared magnitude.
            if ( phaseless )
            {
                // Invert the data order and filter again backwards
                Array.Reverse( samples );

                FilterDataWithSeededKernelState( samples, false, aZeros, aPoles, gain );

                Array.Reverse( samples );
            }
        }


        public static int GetNumberofExtraPoints( int nrSamplesToFilter )
        {
            int nrExtraSamples = Math.Max( nrSamplesToFilter / 2, 400000 );
            nrExtraSamples     = Math.Min( nrExtraSamples, 400000 );
            return nrExtraSamples;
        }

        /// <summary>
        /// This funtions creates the array to be padded before the designated samples
        /// by mirroring the samples around the first sample,
        /// to eliminate strong discontinuities at the start
        /// </summary>
        public static void FillBeginSamplesArrayByMirroring( double[] aSamples, double[] aBeginSamples )
        {
            int nrsbeginSamples   = aBeginSamples.Length;
            int nrsamples         = aSamples.Length;
            double dLast          = 0.0; 

            if ( nrsamples > 0 )
            {
                double da = aSamples[ 0 ];
                
                // Filled from the end backward, so slot q is the point reflection about
                // aSamples[0] of the sample nrsbeginSamples - q places after it; samples [5, 6, 8]
                // with four slots give [2, 2, 2, 4].
                for ( int q = nrsbeginSamples - 1 ; q >= 0  ; q -- )
                {
                    // Once the mirrored index would pass the end of aSamples, the remaining
                    // earlier slots repeat the last value written, or 0 when none was written, as
                    // with a single sample.
                    if ( ( nrsbeginSamples - q ) >= nrsamples )
                    {
                        aBeginSamples[ q ] = dLast;
                        continue;
                    }

                    aBeginSamples[ q ] = 2 * da - aSamples[ nrsbeginSamples - q ];

                    // A NaN source sample makes the slot repeat its neighbor instead.
                    if ( double.IsNaN( aBeginSamples[ q ] ) )
                    {
                        aBeginSamples[ q ] = dLast;
                    }

                    dLast              = aBeginSamples[ q ];
                }
            }
            else
            {
                // Empty input gives all-zero padding.
                for ( int i = 0 ; i < nrsbeginSamples ; i ++ )
                {
                    aBeginSamples[ i ] = 0.0f;
                }
            }
        }

        /// <summary>
        /// This funtions creates the array to be padded after the designated samples
        /// by mirroring the samples around the last sample,
        /// to eliminate strong discontinuities at the end
        /// </summary>
        public static void FillEndSamplesArrayByMirroring( double[] aSamples, double[] aEndSamples )
        {
            int nrEndSamples = aEndSamples.Length;
            int nrSamples    = aSamples.Length;
            double dLast     = 0.0;

            if ( nrSamples > 0 )
            {
                double da = aSamples[ nrSamples - 1 ];

                // A NaN last sample falls back to the one before it as the mirror point.
                if ( double.IsNaN( da ) && ( nrSamples > 1 ) )
                {
                    da = aSamples[ nrSamples - 2 ];
                }

                dLast      = da;
                int q      = 0;

                for( ; q < nrEndSamples ; q ++ )
                {
                    // Stops when no earlier sample is left; the loop below fills the rest with the
                    // last value, so [1, 3, 4] with four slots gives [5, 7, 7, 7] and a single
                    // sample gives every slot equal to it.
                    if ( q >= nrSamples - 1 )
                    {
                        break;
                    }

                    // Slot q reflects the sample q + 1 places before the end about da; for [1, 3,
                    // 4], 3 gives 5 and 1 gives 7.
                    double db = aSamples[ nrSamples - q - 2 ];

                    if ( !double.IsNaN( db ) )
                    {
                        aEndSamples[ q ] = 2 * da - db;
                    }
                    else
                    {
                        aEndSamples[ q ] = dLast;
                    }

                    dLast = aEndSamples[ q ];
                }

                if ( q < nrEndSamples )
                {
                    for( ; q < nrEndSamples ; q ++ )
                    {
                        aEndSamples[ q ] = dLast;
                    }
                }
            }
            else
            {
                for ( int i = 0 ; i < nrEndSamples ; i ++ )
                {
                    aEndSamples[ i ] = 0.0f;
                }
            }
        }

        /// <summary>
        /// Parses the text after the first '=', or the whole line when there is none, with
        /// Double.Parse under the current culture; an empty or null line gives NaN, and unparsable
        /// text throws.
        /// </summary>
        private double GetGain( string cGain )
        {
            if ( string.IsNullOrEmpty( cGain ) )
            {
                return double.NaN;
            }

            int nPos = cGain.IndexOf( "=" );

            if ( nPos > -1 ) 
            {
                cGain = cGain.Substring( nPos + 1 );
            }

            return Double.Parse( cGain );
        }

        /// <summary>
        /// Same parsing for integers, but a missing line gives 0, which ReadCoefficients treats as
        /// an invalid order or as no poles.
        /// </summary>
        private int GetIntegerValue( string cInput )
        {
            if ( string.IsNullOrEmpty( cInput ) )
            {
                return 0;
            }

            int nPos = cInput.IndexOf( "=" );

            if ( nPos > -1 ) 
            {
                cInput = cInput.Substring( nPos + 1 );
            }

            return Int32.Parse( cInput );
        }

        /// <summary>
        /// Consumes exactly one line; end of stream or an empty line returns false, and a parse
        /// error is reported to DiagnosticsLogger and returns false, both with the value left NaN.
        /// </summary>
        private bool ReadDouble( StreamReader re, out double dDoubleVal )
        {
            dDoubleVal = double.NaN;

            string cLine = re.ReadLine( );

            if ( string.IsNullOrEmpty( cLine ) )
            {
                return false;
            }

            try
            {
                dDoubleVal = double.Parse( cLine );
            }
            catch( Exception ex )
            {
                DiagnosticsLogger.ReportException( ex );
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a logarithmic grid of 20 points per decade, starting at 1 and ending below dFs /
        /// 2, in two identical passes: the first counts points to size the array, the second fills
        /// it, so both passes must stay in step.
        /// </summary>
        private void GetFrequencies( double dFs, out double[] aFreq )
        {
            int nCntFreq;
            int nMaxSteps;
            // One decade of multipliers from 1.0 up to just below 10; step q uses entry q % 20.
            double[] dFreqBase =  { 1.00000000, 1.12201845, 1.25892541, 1.41253754, 1.58489319, 1.77827941, 1.99526231,
                                    2.23872114, 2.51188643, 2.81838293, 3.16227766, 3.54813389, 3.98107171, 4.46683592,
                                    5.01187234, 5.62341325, 6.30957344, 7.07945784, 7.94328235, 8.91250938 };
            double dFinalFreq;

            // Compute number of steps
            nMaxSteps = 360;

            // Compute number of frequencies
            nCntFreq = 0;

            for ( int q = 0 ; q < nMaxSteps ; q ++ ) 
            {
                // Each full block of 20 steps adds a factor of 10, so q = 45 gives 1.77827941 ×
                // 100 ≈ 177.8; 360 steps allow up to 18 decades.
                dFinalFreq = dFreqBase[ q % 20 ];

                if ( q >= 20 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 40 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 60 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 80 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 100 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 120 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 140 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 160 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 180 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 200 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 220 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 240 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 260 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 280 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 300 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 320 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 340 )
                {
                    dFinalFreq *= 10;
                }

                // A point landing exactly on dFs / 2 is pulled down by dFs / 1000 and kept; with
                // dFs 20000, q = 80 (10000) becomes 9980 and q = 81 (about 11220) ends the loop,
                // leaving 81 points.
                if ( dFinalFreq == ( dFs / 2.0 ) ) 
                {
                    dFinalFreq = dFs / 2.0 - dFs / 1000.0;
                }

                // With dFs of 2 or less even the first point reaches the limit, and the grid is
                // empty.
                if ( dFinalFreq >= dFs / 2.0 )
                {
                    break;
                }

                nCntFreq ++;
            }

            aFreq = new double[ nCntFreq ];

            // Assign them ad compute actual values
            nCntFreq = 0;

            for ( int q = 0 ; q < nMaxSteps ; q ++ ) 
            {
                dFinalFreq = dFreqBase[ q % 20 ];

                if ( q >= 20 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 40 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 60 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 80 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 100 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 120 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 140 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 160 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 180 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 200 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 220 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 240 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 260 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 280 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 300 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 320 )
                {
                    dFinalFreq *= 10;
                }

                if ( q >= 340 )
                {
                    dFinalFreq *= 10;
                }

                if ( dFinalFreq == ( dFs / 2.0 ) ) 
                {
                    dFinalFreq = dFs / 2.0 - dFs / 1000.0;
                }

                if ( dFinalFreq >= dFs / 2.0 )
                {
                    break;
                }

                aFreq[ nCntFreq ] = dFinalFreq;

                nCntFreq ++;
            }
        }

        /// <summary>
        /// Evaluates the coefficient sets with Complex.Evaluate at w from Complex.Expj of the angle
        /// 2π·dFreq/dFs; 1000 at a rate of 20000 gives about 0.314. Loop lengths come from the
        /// _zeros and _poles fields rather than the arguments, so the arguments must be at least
        /// that long. Each pole value is negated on the way in.
        /// </summary>
        private Complex ComputeComplexVal( double dFreq, double[] aZeros, double[] aPoles, double dFs )
        {
            int nzm1 = _zeros.Length;
            int npm1 = _poles.Length;

            Complex[] acZeros = new Complex[ nzm1 ];
            Complex[] acPoles = new Complex[ npm1 ];

            double dW1;
            double dW2;

            Complex w;

            for ( int nz1 = 0 ; nz1 < nzm1 ; nz1 ++ )
            {
                acZeros[ nz1 ] = new Complex( aZeros[ nz1 ] );
            }
            
            for ( int np1 = 0 ; np1 < npm1 ; np1 ++ )
            {
                acPoles[ np1 ] = new Complex( -aPoles[ np1 ] );
            }

            dW1 = 2 * Math.PI * dFreq;
            dW2 = dW1 / dFs;

            w = Complex.Expj( dW2 );

            return Complex.Evaluate( acZeros, nzm1, acPoles, npm1, w );
        }



        /// <summary>
        /// Computes a magnitude and phase for each grid frequency, then divides every magnitude by
        /// one reference value. Pole coefficients are reversed and negated here and negated again
        /// in ComputeComplexVal, so Complex.Evaluate receives the poles in reverse order with their
        /// stored sign.
        /// </summary>
        private bool CalcFreqAndPhaseResponse( double[] aZeros, double[] aPoles, double dFs, out double[] aFreq, out double[] aMagnitude, out double[] aPhase )
        {
            GetFrequencies( dFs, out aFreq );

            int arrayLenth = aFreq.Length;

            aMagnitude = new double[ arrayLenth ];
            aPhase     = new double[ arrayLenth ];

            double dMagnitude;
            Complex cRes;                 
  
            int npm1 = aPoles.Length;

            double[] dPolePt = new double[ npm1 ];

            for ( int np1 = 0 ; np1 < npm1 ; np1 ++ )
            {
                dPolePt[ np1 ] = -aPoles[ npm1 - np1 - 1 ];
            }

            double dMaxMagnitude = double.MinValue;

            for ( int lp = 0 ; lp < aFreq.Length ; lp ++ )
            {
                // Compute complex value
                cRes = ComputeComplexVal( aFreq[ lp ], aZeros, dPolePt, dFs );

                // Compute amplitude
                dMagnitude = Complex.Hypot( cRes );

                // Compute phase in cycles
                if ( dMagnitude > 1e-20 ) 
                {
                    // Phase is stored in cycles, so an angle of -π/2 becomes -0.25; magnitudes of
                    // 1e-20 or less get -1 instead.
                    double dAngle = Complex.atan2( cRes );

                    aPhase[ lp ] = dAngle / ( 2 * Math.PI );
                }
                else
                {
                    aPhase[ lp ] = -1f;
                }

                // A phaseless filter's two passes square the magnitude and cancel the phase, and
                // the reported response follows that.
                if ( _filterPhaseless )
                {
                    dMagnitude *= dMagnitude;

                    aPhase[ lp ] = 0f;
                }

                if ( dMagnitude > dMaxMagnitude )
                {
                    dMaxMagnitude = dMagnitude;
                }

                // Store magnitude
                aMagnitude[ lp ] = dMagnitude;
            }

            // By default the reference is the peak, so the normalized curve tops out at 1;
            // Chebyshev_I instead uses the value at a grid point chosen by shape.
            double dFreqResponseCorrection = dMaxMagnitude;

            if ( _filtertype == perFilterType.Chebyshev_I )
            {
                // LowPass and BandStop take the first grid point at 1, HighPass the last point
                // below dFs / 2.
                if ( ( _fiterShape == perFilterShape.LowPass ) || ( _fiterShape == perFilterShape.BandStop ) )
                {
                    dFreqResponseCorrection = aMagnitude[ 0 ];
                }
                else
                {
                    if ( _fiterShape == perFilterShape.HighPass )
                    {
                        dFreqResponseCorrection = aMagnitude[ aMagnitude.Length - 1 ];
                    }
                    else
                    {
                        // Other shapes use the first grid point above the geometric mean of the
                        // two edges; edges 200 and 800 give 400 and pick the point at about 446.7.
                        // If no point exceeds it, index 0 is used.
                        double dIndexAve = ( Math.Log10( _cutOffUpperFrequency ) + Math.Log10( _cutOffFrequency ) ) / 2;
                        double dAve      = Math.Pow( 10, dIndexAve );

                        int nIndex = 0;

                        for ( int q = 0 ; q < aFreq.Length  ; q ++ )
                        {
                            if ( aFreq[ q ] > dAve )
                            {
                                nIndex = q;
                                break;
                            }
                        }

                        dFreqResponseCorrection = aMagnitude[ nIndex ];
                    }
                }

                // A zero reference would divide by zero, so the peak is used again.
                if ( dFreqResponseCorrection == 0.0f )
                {
                    dFreqResponseCorrection = dMaxMagnitude;
                }
            }

            for ( int q = 0 ; q < aFreq.Length  ; q ++ )
            {
                aMagnitude[ q ] = aMagnitude[ q ] / dFreqResponseCorrection;
            }

            return true;
        }

        /// <summary>
        /// Moves entries 1 to nZeros down one place, dropping xv[0] and leaving xv[nZeros]
        /// duplicated for the caller to overwrite; the bounds check skips moves that would read
        /// past the end.
        /// </summary>
        private void shiftdown ( double[] xv, int nZeros )
        {
            for ( int i = 0; i < nZeros; i ++ )
            {
                if ( i + 1 < xv.Length )
                {
                    xv[ i ] = xv[ i + 1 ];
                }    
            }
        }

        #endregion

        #region Dispose

        private bool m_bDisposed = false;

        public void Dispose( )
        {
            Dispose( true );
        }

        /// <summary>
        /// Releases nothing here; it only sets the flag, so later calls return at once.
        /// </summary>
        protected virtual void Dispose( bool isDisposing )
        {
            if ( m_bDisposed )
            {
                return;
            }

            m_bDisposed = true;
        }

        #endregion
    }
}
