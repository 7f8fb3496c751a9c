/*
 * Holds the spectrogram zoom history as a stack of ranges, together with the range currently
 * shown, and supports serializing both under fixed keys. Replacing either property raises change
 * notifications. IsZoomed is derived from the stack.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Perception.Core.Property;
using Perception.Core.Serialization;

namespace Perception.Spectrogram.Data.ViewModel
{
	public class SpectrogramZoomDataModel : PropertyChanged, ISerializable 
	{
		private const string							c_ZoomRanges = "ZoomRanges";
		private const string							c_CurrentZoomRange = "CurrentZoomRange";

		private Stack<SpectrogramZoomRange>				_zoomRanges = new Stack<SpectrogramZoomRange>();
		private SpectrogramZoomRange					_currentZoomRange;

		public SpectrogramZoomDataModel()
		{
		}

		protected SpectrogramZoomDataModel(SerializationInfo info, StreamingContext context)
		{
			// Reads each value under the same key that GetObjectData writes it with, passing the
			// current field value to the helper.
			_zoomRanges = SerializationHelper.GetValue(info, c_ZoomRanges, _zoomRanges);
			_currentZoomRange = SerializationHelper.GetValue(info, c_CurrentZoomRange, _currentZoomRange);
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(c_ZoomRanges, _zoomRanges);
			info.AddValue(c_CurrentZoomRange, _currentZoomRange);
		}

		/// <summary>
		/// Only replacing the whole stack raises notifications; pushing onto or popping from the
		/// returned instance does not, so IsZoomed listeners are not told.
		/// </summary>
		public Stack<SpectrogramZoomRange> ZoomRanges
		{
			get { return _zoomRanges; }
			set
			{
				if (_zoomRanges == value)
					return;
				_zoomRanges = value;
				NotifyPropertyChanged(c_ZoomRanges);
				NotifyPropertyChanged("IsZoomed");
			}
		}

		public bool IsZoomed
		{
			// True once the stack holds at least one range; for example, a single pushed range
			// gives a Count of 1 and true.
			get { return _zoomRanges.Count > 0; }
		}

		public SpectrogramZoomRange CurrentZoomRange
		{
			get { return _currentZoomRange; }
			set
			{
				// When the new value equals the stored one by ==, no notification is raised.
				if (_currentZoomRange == value)
					return;

				_currentZoomRange = value;

				NotifyPropertyChanged(c_CurrentZoomRange);
			}
		}
	}
}
