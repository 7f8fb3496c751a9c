/*
 * Exposes caption text, colour and data-source path for whichever trace an active-trace provider
 * reports, and raises change notifications for those three values. It listens to the provider for
 * ActiveTrace changes and, separately, to the current trace for Name or PoolEntry changes. On
 * either change it re-announces TraceName, ForegroundBrush and DataSourcePath. Only one trace
 * subscription is kept at a time, and SetTraceInformation swaps it.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;

using Perception.Core.Property;
using Perception.Interfaces;
using Perception.Interfaces.Components;

namespace Perception.Spectrogram.Data.ViewModel
{
	public class CaptionViewModel : PropertyChanged, ICaptionViewModel
	{
		private readonly IActiveTraceProvider				_traceProvider;
		/// <summary>
		/// Trace the handler is attached to, kept so that the same instance can be unhooked when
		/// the provider switches traces or on dispose.
		/// </summary>
		private ISpectralDisplayTrace						_activeTrace;

		public CaptionViewModel(IActiveTraceProvider traceProvider)
		{
			_traceProvider = traceProvider;
			HookPropertyChanged(_traceProvider, OnTraceProviderChanged);
			if (_traceProvider?.ActiveTrace != null)
			{
				SetTraceInformation(_traceProvider.ActiveTrace);				
			}
		}

		protected override void DisposeInternal(bool disposing)
		{
			UnhookActiveTrace();
			UnhookPropertyChanged(_traceProvider, OnTraceProviderChanged);
			base.DisposeInternal(disposing);
		}

		private void OnTraceProviderChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "ActiveTrace":
					SetTraceInformation(_traceProvider.ActiveTrace);
					break;
			}
		}

		/// <summary>
		/// Unhooks the previous trace before the field is replaced, so the old trace no longer
		/// reaches this object. It then announces all three caption values and hooks the new trace;
		/// a null trace leaves nothing hooked.
		/// </summary>
		private void SetTraceInformation(ISpectralDisplayTrace Trace)
		{
			UnhookActiveTrace();
			_activeTrace = Trace;
			NotifyPropertyChanged("TraceName");
			NotifyPropertyChanged("ForegroundBrush");
			NotifyPropertyChanged("DataSourcePath");
			HookActiveTrace();
		}

		private void UnhookActiveTrace()
		{
			if (_activeTrace != null)
			{
				UnhookPropertyChanged(_activeTrace, OnActiveTraceChanged);		
			}
		}

		private void HookActiveTrace()
		{
			if (_activeTrace != null)
			{
				HookPropertyChanged(_activeTrace, OnActiveTraceChanged);		
			}
		}

		private void OnActiveTraceChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// Either change can alter what the getters return, so all three values are
				// re-announced.
				case "Name":
				case "PoolEntry":
					NotifyPropertyChanged("TraceName");
					NotifyPropertyChanged("ForegroundBrush");
					NotifyPropertyChanged("DataSourcePath");
					break;
			}
		}

		#region ICaptionViewModel Implementation
		/// <summary>
		/// Like the other two getters, this reads the provider's ActiveTrace directly rather than
		/// _activeTrace, and falls back to an empty string when there is no trace.
		/// </summary>
		string ICaptionViewModel.TraceName
		{
			get
			{
				if (_traceProvider.ActiveTrace == null)
					return String.Empty;

				string s = _traceProvider.ActiveTrace.Name;
				// Each underscore is doubled; for example, "raw_fft_1" becomes "raw__fft__1".
				s = s.Replace("_", "__");
				return s;
			}
		}

		SolidColorBrush ICaptionViewModel.ForegroundBrush
		{
			// Falls back to white when there is no active trace; otherwise it builds a new brush
			// from PrimaryColor on every read.
			get { return _traceProvider.ActiveTrace == null ? Brushes.White : new SolidColorBrush(_traceProvider.ActiveTrace.PrimaryColor); }
		}

		string ICaptionViewModel.DataSourcePath
		{
			get { return _traceProvider.ActiveTrace == null ? String.Empty : _traceProvider.ActiveTrace.DataSourcePath; }
		}

		#endregion
	}
}
