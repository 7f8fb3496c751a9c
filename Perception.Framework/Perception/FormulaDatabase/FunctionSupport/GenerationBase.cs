using System;
using System.Collections.Generic;
using System.Globalization;
using Perception.FormulaDatabase.Functions;

namespace Perception.FormulaDatabase.FunctionSupport
{
    /// <summary>
    /// Base of the functions that generate a waveform. The first two arguments are the sampling frequency
    /// and the number of samples, so the waveform runs from time 0 for Samples / Fs seconds.
    /// </summary>
    public abstract class GenerationBase : IFunction
    {
        private const int INX_FS = 0;
        private const int INX_SAMPLES = 0;

        protected List<FunctionParameter> m_Parameters = new List<FunctionParameter>();
        private ValueCacheObject m_CacheObj = new ValueCacheObject();

        /// <summary>The checked arguments of the current call (renewed when the arguments are set).</summary>
        protected ValueCacheObject CacheObj
        {
            get { return m_CacheObj; }
        }

        public void SetParameters(params object[] values)
        {
            m_Parameters = new List<FunctionParameter>();
            foreach (object value in values ?? new object[0])
                m_Parameters.Add(value == null ? null : new FunctionParameter(value));
            m_CacheObj = new ValueCacheObject();
        }

        /// <summary>Checks the arguments and stores them in the cache; false when they are wrong.</summary>
        protected abstract bool InputDataOK(ValueCacheObject myCacheObj);

        public abstract double GetDoubleValueAtTime(double Time);

        public abstract void Data(double StartTime, double EndTime, out object Data);

        protected static double GetDouble(object value)
        {
            if (value is string)
                return double.Parse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture);
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        protected static int GetInt(object value)
        {
            return (int)Math.Round(GetDouble(value));
        }

        /// <summary>True when the first count arguments are given.</summary>
        protected bool AreRequiredParametersPresent(int count)
        {
            if (m_Parameters.Count < count)
                return false;
            for (int i = 0; i < count; i++)
            {
                if (m_Parameters[i] == null || m_Parameters[i].Value == null)
                    return false;
            }
            return true;
        }

        /// <summary>True when argument number (1-based) is given.</summary>
        protected bool IsOptionalParameterPresent(int number)
        {
            return m_Parameters.Count >= number && m_Parameters[number - 1] != null && m_Parameters[number - 1].Value != null;
        }

        /// <summary>
        /// Limits the asked time span to the waveform (0 to Samples / Fs); false when the arguments are
        /// wrong or nothing of the span lies on the waveform.
        /// </summary>
        protected bool GetStartEndTime(ValueCacheObject myCacheObj, ref double StartTime, ref double EndTime)
        {
            if (!InputDataOK(myCacheObj))
                return false;
            double length = myCacheObj.aIntInputValue[INX_SAMPLES] / myCacheObj.aDoubleInputValue[INX_FS];
            StartTime = Math.Max(StartTime, 0.0);
            EndTime = Math.Min(EndTime, length);
            return EndTime > StartTime;
        }
    }
}
