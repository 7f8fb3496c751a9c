/*
 * Reports a generic Quantum recorder's sampling-rate capabilities as one fixed rate, read from its
 * first channel's first signal. Low and high rate queries share one helper. If no usable channel
 * exists or reading fails, the setting is reported as invalid with empty lists.
 */
using System;
using System.Runtime.InteropServices;
using PerceptionDriver;
using Perception.Common;
using Perception.Win32;
using Perception.CommonApi.APIWrapper.Interfaces;

namespace Perception.Driver.CommonAPI
{
	[ComVisible(true), ClassInterface(ClassInterfaceType.None), ComSourceInterfaces(typeof(_IDrvCtrlRecorderEvents))]
	public class DrvQuantumRecorder_Generic : DrvQXRecorder
	{
		public DrvQuantumRecorder_Generic(DrvQXMainframe mf, int recorderIndex) : base(mf, recorderIndex)
		{
		}

		/// <summary>
		/// Each channel this recorder creates is a generic Quantum channel tied to this recorder
		/// and index.
		/// </summary>
		protected override DrvChannel CreateChannel(int Index)
		{
			return new DrvQuantumChannel_Generic(this, Index);
		}

		protected override void GetLowSamplingRateCapabilities(
			ref PlazaSettingUsage Usage, 
			ref double dLower, 
			ref double dUpper, 
			ref double[] dValueList, 
			ref PlazaEntryEnabled[] dValueUsageList
		)
		{
			GetSamplingRateCapabilities(
				ref Usage,
				ref dLower,
				ref dUpper,
				ref dValueList,
				ref dValueUsageList
			);
		}

		/// <summary>
		/// The high range is identical to the low range here.
		/// </summary>
		protected override void GetHighSamplingRateCapabilities(
			ref PlazaSettingUsage Usage, 
			ref double dLower, 
			ref double dUpper, 
			ref double[] dValueList, 
			ref PlazaEntryEnabled[] dValueUsageList
		)
		{
			GetSamplingRateCapabilities(
				ref Usage,
				ref dLower,
				ref dUpper,
				ref dValueList,
				ref dValueUsageList
			);
		}

		private void GetSamplingRateCapabilities(
			ref PlazaSettingUsage Usage, 
			ref double dLower, 
			ref double dUpper, 
			ref double[] dValueList, 
			ref PlazaEntryEnabled[] dValueUsageList
		)
		{
			// Bounds start at 1.0 so they still hold a value on the invalid path.
			dLower = 1.0;
			dUpper = 1.0;
			
			try
			{
				if (m_Channels.Count > 0)
				{
					DrvQXChannel channel = m_Channels[0] as DrvQXChannel;
					if (channel != null)
					{
						// That one signal's rate stands for the whole recorder: a rate of 1200
						// gives lower = upper = 1200 and the enabled list {1200}.
						ISignal signal = channel.Channel.Signals[0];
						Usage = PlazaSettingUsage.PALZA_SETTING_FIXED;
						double samplerate = signal.Samplerate;
						dLower = samplerate;
						dUpper = samplerate;
						dValueList = new double[] { samplerate };
						dValueUsageList = new PlazaEntryEnabled[] { PlazaEntryEnabled.PALZA_ENTRY_ENABLED };
						return;
					}
				}
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}

			// Empty arrays, not null, are returned here.
			Usage = PlazaSettingUsage.PALZA_SETTING_INVALID;
			dValueList = new double[0];
			dValueUsageList = new PlazaEntryEnabled[0];
		}
	}
}
