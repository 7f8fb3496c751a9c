/*
 * Generates three kinds of synthetic test waveform: a speed curve, harmonics whose phase follows
 * that curve plus a resonance term, and harmonics of a fixed frequency with slowly changing
 * amplitudes. BaseSineWaveFunctions checks the formula parameters in InputDataOK and writes them
 * to the shared cache object. It then either evaluates one time point in GetDoubleValueAtTime or,
 * in Data, hands the caller an RPMSineDataSegment that fills sample arrays later in Waveform. Both
 * paths end in the static DemoSignal, which picks the formula by GenerationType. Amplitudes and
 * sampling rate live in the cache, F is stored as two ints, and the resonance amplitude is kept in
 * an instance field.
 */
using System;
using Perception.Datasource.Support;
using Perception.FormulaDatabase.FunctionSupport;
using RecordingInterface;

namespace Perception.Function.Generation.RPM
{
    /// <summary>
    /// Selects which formula DemoSignal evaluates and which display range a segment reports; the
    /// BaseSineWaveFunctions constructor defaults to RPM_SineWave.
    /// </summary>
    public enum GenerationType
    {
        RPM_SineWave,
        RPM,
        VaryingAmplitudes
    }

    public class BaseSineWaveFunctions : GenerationBase
    {
        /// <summary>
        /// Data segment for one start/end interval; it holds its own copy of every formula
        /// parameter, so Waveform can produce samples without reading the outer function's cache.
        /// </summary>
        private class RPMSineDataSegment : GenerationDataSegmentBase
        {
            private readonly GenerationType _generationType;
            private readonly double _A0;
            private readonly double _A1;
            private readonly double _A2;
            private readonly double _A3;
            private readonly double _A4;
            private readonly double _F; 

            /// <summary>
            /// Resonance amplitude; only the RPM_SineWave formula uses it.
            /// </summary>
            private readonly double _Ar;

            public RPMSineDataSegment(GenerationType generationType, double aStartTime, double aEndTime, 
                                      double aSamplingFreq, double a0, double a1, double a2, double a3, double a4, double f, double ar)
                : base(aStartTime, aEndTime, aSamplingFreq)
            {
                _generationType = generationType;
                _A0 = a0;
                _A1 = a1;
                _A2 = a2;
                _A3 = a3;
                _A4 = a4;
                _F = f;

                _Ar = ar;
            }

            /// <summary>
            /// Reports a fixed range for each generation type, with displayFrom given the upper
            /// value and displayTo the lower one; the RPM range of 11000 to -5000 leaves room
            /// around the 10000 peak of RPM(t).
            /// </summary>
            public override void DisplayRange(out double displayFrom, out double displayTo)
            {
                switch (_generationType)
                {
                    case GenerationType.RPM_SineWave:
                        displayFrom = 4.0;
                        displayTo = -4.0;
                        break;
                    case GenerationType.RPM:
                        displayFrom = 11000.0;
                        displayTo = -5000.0;
                        break;
                    case GenerationType.VaryingAmplitudes:
                        displayFrom = 2.5;
                        displayTo = -2.5;
                        break;
                    default:
                        displayFrom = 1.0;
                        displayTo = -1.0;
                        break;
                }
            }

            /// <summary>
            /// Classical RPM signal 
            /// </summary>
            /// <param name="t"></param>
            /// <returns></returns>
            public static double RPM(double t)
            {
                // With c1 = W² and num = H·W², the result is the Lorentz-shaped curve H·W²/(W² +
                // (t−P)²); it peaks at H = 10000 when t = P = 10, and at t = 0 it gives
                // 122500/112.25 ≈ 1091.
                double c1 = 12.25;  // = h*w**2     h=10000   w=3.5
                double num = Const_H * c1;
                double xn = t - Const_P;
                xn *= xn;
                return (num / (c1 + xn));
            }

            /// <summary>
            /// Peaks at the value w = Const_P = 10 when x equals fn and falls off over a width of
            /// wr = 40; for example fn = 67 and x = 166.7 give 1/(2.49² + 0.1) ≈ 0.16.
            /// </summary>
            public static double Resonance(double fn, double x)
            {
                double w = Const_P;
                double wr = 40.0;
                double xn = (x - fn) / wr;  // abstand von der resonanz fn
                xn *= xn;
                return 1.0 / (xn + (1.0 / w));
            }

            /// <summary>
            /// Shared entry point for GetDoubleValueAtTime and Waveform; each type ignores the
            /// arguments it does not need, so RPM uses only t, RPM_SineWave ignores F and
            /// VaryingAmplitudes ignores Ar.
            /// </summary>
            public static double DemoSignal(GenerationType generationType, double t, double a0, double a1, double a2, double a3, double a4, double F, double Ar)
            {
                switch (generationType)
                {
                    case GenerationType.RPM_SineWave:
                        return DemoRPMSineWaveSignal(t, a0, a1, a2, a3, a4,Ar);
                    case GenerationType.RPM:
                        return RPM(t);
                    case GenerationType.VaryingAmplitudes:
                        return VaryingAmplitudesSineWaveSignal(t, a0, a1, a2, a3, a4, F);
                    default:
                        return double.NaN;
                }
            }


            /// <summary>
            /// Closed-form integral of RPM from xs = 0 to t, H·W·(atan((t−P)/W) − atan(−P/W)),
            /// since c1/Const_W = 122500/3.5 = 35000 = H·W; it must match the constants used in
            /// RPM, or the phase in DemoRPMSineWaveSignal no longer follows the speed curve.
            /// </summary>
            public static double IntegralRPM(double t)
            {
                double c1 = 122500.0;  // = h*w**2
                double xs = 0.0;

                // partielle Integration
                double phi_t = Math.Atan((t - Const_P) / Const_W);
                double phi_s = Math.Atan((xs - Const_P) / Const_W);
                return (c1) * (phi_t - phi_s) / Const_W;
            }

            /// <summary>
            /// Builds a rotating-machine signal whose phase is the integrated speed, so orders 1 to
            /// 5 sweep in frequency as RPM(t) rises and falls; a fixed 67 Hz component is added,
            /// scaled by Ar and by how close the rotation frequency RPM(t)/60 is to 67.
            /// </summary>
            public static double DemoRPMSineWaveSignal(double t, double a0, double a1, double a2, double a3, double a4, double Ar)
            {
                double twoPi = (2 * Math.PI);  // [ 1 ]

                // resonanzdrehzahl 
                double fn = 67.0;

                // partielle Integration
                double I = IntegralRPM(t);

                // use (I,t)
                double x = twoPi * I / 60;   // mal (2*Pi) und durch 60 geteilt weil drehzahl x [1/minute]
                // At RPM(t) = 4020 the rotation frequency is exactly 67 Hz, so Resonance returns
                // its maximum of 10, and with the default Ar = 0.2 the 67 Hz term reaches an
                // amplitude of 2.
                return a0 * Math.Sin(1 * x) + a1 * Math.Sin(2 * x) + a2 * Math.Sin(3 * x) + a3 * Math.Sin(4 * x) + a4 * Math.Sin(5 * x) + Ar * Resonance(fn, RPM(t) / 60) * Math.Sin(twoPi * fn * t);
            }


            /// <summary>
            /// Returns an amplitude factor that swings between 0.6 and 1.4 at F·order/1000 Hz; with
            /// F = 50 and order 1 that is 0.05 Hz, one full cycle every 20 seconds.
            /// </summary>
            public static double getAmplitude(double t, double F, int order)
            {
                const double twoPi = 2 * Math.PI;

                // frequency of FM.
                double phiRPM = F * order / 1000;

                // differentialquotient of the "speed" (the time the our sample is at if expressed in secs).
                double num = twoPi * phiRPM * t;

                // oscillation of the "speed"
                return 1 + 0.4 * Math.Sin(num);
            }

            /// <summary>
            /// Sums orders 1 to 5 of the fixed frequency F; each amplitude is multiplied by
            /// getAmplitude for its order, so higher orders swing in amplitude faster while their
            /// frequencies stay fixed.
            /// </summary>
            public static double VaryingAmplitudesSineWaveSignal(double t, double a0, double a1, double a2, double a3, double a4, double F)
            {
                // first we get a Percentage (period 2*Pi) what the original  amplitude influences the output.
                double A0 = a0 * getAmplitude(t, F, 1);
                double A1 = a1 * getAmplitude(t, F, 2);
                double A2 = a2 * getAmplitude(t, F, 3);
                double A3 = a3 * getAmplitude(t, F, 4);
                double A4 = a4 * getAmplitude(t, F, 5);

                // differentialquotient of the "speed" (the time the our sample is at if expressed in secs).  
                double twoPi = 2 * Math.PI;
                // Plain phase 2π·F·t; unlike the RPM_SineWave path, no integrated speed is
                // involved here.
                double c = t * twoPi * F; // F is 50Hz

                // Druckformel.
                return A0 * Math.Sin(1 * c) + A1 * Math.Sin(2 * c) + A2 * Math.Sin((3 * c)) + A3 * Math.Sin((4 * c)) + A4 * Math.Sin((5 * c));
            }


            /// <summary>
            /// Fills ResultCount samples starting at the 1-based index FirstSample; after the
            /// decrement, sample i lies at m_dStartTime + i·dt and is written to SampleValues[i −
            /// FirstSample], so FirstSample = 1 yields a first sample at exactly m_dStartTime.
            /// </summary>
            protected override void Waveform(int FirstSample, int ResultCount, out Object Data)
            {
                double[] SampleValues = new double[ResultCount];

                Data = null;

                // Shift first sample to 0 based
                FirstSample--;

                // Spacing in seconds between consecutive samples.
                var dt = 1.0 / m_iSamplingFreq;

                double t, Max = double.MinValue, Min = double.MaxValue;

                for (var i = FirstSample; i < (ResultCount + FirstSample); i++)
                {
                    t = m_dStartTime + i * dt;
                    var ts = DemoSignal(_generationType, t, _A0, _A1, _A2, _A3, _A4, _F, _Ar);
                    if (ts > Max) Max = ts;
                    if (ts < Min) Min = ts;

                    SampleValues[i - FirstSample] = ts;
                }

                Data = SampleValues;
            }
        }

        /// <summary>
        /// Speed-curve constants shared with the nested segment class: P is the time of peak speed,
        /// H the peak value and W the offset from P at which RPM falls to H/2; Resonance also
        /// reuses P as its peak height.
        /// </summary>
        private const double Const_P = 10.0;
        private const double Const_H = 10000.00;
        private const double Const_W = 3.5;

        /// <summary>
        /// Set once in the constructor; decides both how the 8th parameter is parsed and which
        /// formula is evaluated.
        /// </summary>
        private GenerationType _generationType; 
        /// <summary>
        /// Resonance amplitude, kept in this field rather than in the cache object; InputDataOK
        /// overwrites it only for types other than VaryingAmplitudes, and only when an 8th
        /// parameter is present.
        /// </summary>
        private double _Ar = 0.2;     // default value

        /// <summary>
        /// Slots in aDoubleInputValue; slot 0 holds the sampling frequency.
        /// </summary>
        private const int INX_A0 = 1;
        private const int INX_A1 = 2;
        private const int INX_A2 = 3;
        private const int INX_A3 = 4;
        private const int INX_A4 = 5;
        /// <summary>
        /// Slots in aIntInputValue; slot 0 holds the sample count, and F is split across these two
        /// slots.
        /// </summary>
        private const int INX_F_Real = 1;    // use as double assign to the integer value
        private const int INX_F_Decimal = 2; // use as double assignt the double value (3 decimal places)

        public BaseSineWaveFunctions(GenerationType generationType = GenerationType.RPM_SineWave)
        {
            _generationType = generationType;
        }

        /// <summary>
        /// Checks the parameters once, writes them to the cache object and marks it valid, so later
        /// calls return at once; on any rejection it returns false without setting InputValid, so
        /// the next call checks again.
        /// </summary>
        protected override bool InputDataOK(ValueCacheObject myCacheObj)
        {
            if (myCacheObj.InputValid)
            {
                return true;
            }

            // Default values for optional parameters
            double A0 = 1.0;
            double A1 = 0.6;
            double A2 = 0.42;
            double A3 = 0.10;
            double A4 = 0.06;
            double F = 50.00;

            // The sampling frequency and the sample count are required; the remaining parameters
            // fall back to the defaults above.
            if (!AreRequiredParametersPresent(2))
            {
                return false;
            }

            // First parameter is the sampling frequeny
            double fSampleFrequency = GetDouble(m_Parameters[0].Value);
            // Rejected because the sample spacing is 1/rate.
            if (fSampleFrequency <= 0)
            {
                return false;
            }

            // Second parameter is the number of samples, the length of the wave
            var numberSamples = GetInt(m_Parameters[1].Value);
            // Accepts 1 to 1,000,000,000 samples.
            if (numberSamples <= 0 || numberSamples > 1000000000)
            {
                return false;
            }

            // Each check takes the 1-based position of the parameter, and the read uses the same
            // position minus one as an index into m_Parameters.
            if (IsOptionalParameterPresent(3))
            {
                A0 = GetDouble(m_Parameters[2].Value);
            }

            if (IsOptionalParameterPresent(4))
            {
                A1 = GetDouble(m_Parameters[3].Value);
            }

            if (IsOptionalParameterPresent(5))
            {
                A2 = GetDouble(m_Parameters[4].Value);
            }

            if (IsOptionalParameterPresent(6))
            {
                A3 = GetDouble(m_Parameters[5].Value);
            }

            if (IsOptionalParameterPresent(7))
            {
                A4 = GetDouble((m_Parameters[6].Value));
            }

            // The 8th parameter has two meanings: it sets F for VaryingAmplitudes and the
            // resonance amplitude for the other types, so the value not set keeps its default.
            if (IsOptionalParameterPresent(8))
            {
                if(_generationType == GenerationType.VaryingAmplitudes) 
                {      
                    // =  50 Hz as default value.
                    F = GetDouble(m_Parameters[7].Value);
                } 
                else 
                {
                    _Ar = GetDouble(m_Parameters[7].Value);
                }
            }

            // First store the int values in the cache object.
            myCacheObj.aIntInputValue[0] = numberSamples;

            // Now double values.
            myCacheObj.aDoubleInputValue[0] = fSampleFrequency;
            myCacheObj.aDoubleInputValue[INX_A0] = A0;
            myCacheObj.aDoubleInputValue[INX_A1] = A1;
            myCacheObj.aDoubleInputValue[INX_A2] = A2;
            myCacheObj.aDoubleInputValue[INX_A3] = A3;
            myCacheObj.aDoubleInputValue[INX_A4] = A4;

            // Last we must split F into integer and double parts (3 decimal values are enough)
            int l = (int)F;
            // Truncation keeps three decimals of F, for example 50.1234 gives l = 50 and k = 123,
            // which is read back as 50.123.
            int k = (int)((F - l) * 1000);

            // Store frequency as integer values.
            myCacheObj.aIntInputValue[INX_F_Real] = l;
            myCacheObj.aIntInputValue[INX_F_Decimal] = k;
            
            // Set last, so the cache is marked valid only after every slot has been written.
            myCacheObj.InputValid = true;
            return true;
        }

        /// <summary>
        /// Evaluates one point directly from the cached parameters, rebuilding F from its two
        /// parts; returns NaN when the parameters fail the check.
        /// </summary>
        public override double GetDoubleValueAtTime(double Time)
        {
            ValueCacheObject myCacheObj = CacheObj;
            if (!InputDataOK(myCacheObj))
            {
                return double.NaN;
            }

            double A0 = myCacheObj.aDoubleInputValue[INX_A0];
            double A1 = myCacheObj.aDoubleInputValue[INX_A1];
            double A2 = myCacheObj.aDoubleInputValue[INX_A2];
            double A3 = myCacheObj.aDoubleInputValue[INX_A3];
            double A4 = myCacheObj.aDoubleInputValue[INX_A4];

            int l = myCacheObj.aIntInputValue[INX_F_Real];
            int k = myCacheObj.aIntInputValue[INX_F_Decimal];
            double F = l + k / 1000.0;

            return RPMSineDataSegment.DemoSignal(_generationType, Time, A0, A1, A2, A3, A4, F, _Ar);
        }

        /// <summary>
        /// Returns a DataSegmentsBase with one RPMSineDataSegment for the interval, or with no
        /// segment when GetStartEndTime returns false; the times are passed by reference, so the
        /// segment uses whatever interval that call leaves, and the cache is read without calling
        /// InputDataOK here.
        /// </summary>
        public override void Data(double StartTime, double EndTime, out Object Data)
        {
            Data = null;
            DataSegmentsBase dataSegments = new DataSegmentsBase();

            ValueCacheObject myCacheObj = CacheObj;
            if (GetStartEndTime(myCacheObj, ref StartTime, ref EndTime))
            {
                double fSamplingFrequency = myCacheObj.aDoubleInputValue[0];
                double A0 = myCacheObj.aDoubleInputValue[INX_A0];
                double A1 = myCacheObj.aDoubleInputValue[INX_A1];
                double A2 = myCacheObj.aDoubleInputValue[INX_A2];
                double A3 = myCacheObj.aDoubleInputValue[INX_A3];
                double A4 = myCacheObj.aDoubleInputValue[INX_A4];

                int l = myCacheObj.aIntInputValue[INX_F_Real];
                int k = myCacheObj.aIntInputValue[INX_F_Decimal];
                double F = l + k / 1000.0;

                // The segment receives copies of every value, including the current _Ar, so later
                // changes to the cache or the field do not alter it.
                RPMSineDataSegment newDataSegment = new RPMSineDataSegment(_generationType, StartTime, EndTime, fSamplingFrequency, A0, A1, A2, A3, A4, F, _Ar);

                dataSegments.AddSegment(newDataSegment);
            }
            Data = dataSegments;
        }
    }
}
