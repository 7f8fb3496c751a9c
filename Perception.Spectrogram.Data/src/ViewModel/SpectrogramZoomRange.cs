/*
 * Stores one zoom snapshot: the horizontal and vertical axis limits and whether the plot was
 * transposed when the snapshot was taken. It supports runtime serialization under three fixed
 * keys. Limits pass through OnClone both when stored and when read.
 */
using PRIROLOR.Platform.Presentation.Contour;
using Perception.Core.Serialization;
using System.Runtime.Serialization;

namespace Perception.Spectrogram.Data.ViewModel
{
    public class SpectrogramZoomRange : ISerializable
    {
        private const string c_HorizontalAxis = "HorizontalAxis";
        private const string c_VerticalAxis = "VerticalAxis";
        private const string c_Transposed = "Transposed";
        /// <summary>
        /// _x holds the horizontal limits and _y the vertical ones, as the public properties and
        /// serialization keys show.
        /// </summary>
        private AxisLimits _x;
        private AxisLimits _y;
        private bool _isTransposed;

        /// <summary>
        /// Reads the same three keys that GetObjectData writes; renaming a key constant changes
        /// both sides and stops data written under the old name from being matched.
        /// </summary>
        protected SpectrogramZoomRange(SerializationInfo info, StreamingContext context)
        {
            _x = SerializationHelper.GetValue(info, c_HorizontalAxis, _x);
            _y = SerializationHelper.GetValue(info, c_VerticalAxis, _y);
            _isTransposed = SerializationHelper.GetValue(info, c_Transposed, _isTransposed);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(c_HorizontalAxis, _x);
            info.AddValue(c_VerticalAxis, _y);
            info.AddValue(c_Transposed, _isTransposed);
        }

        public SpectrogramZoomRange(AxisLimits xAxis, AxisLimits yAxis, bool isTransposed)
        {
            _x = xAxis.OnClone();
            _y = yAxis.OnClone();
            _isTransposed = isTransposed;
        }

        public AxisLimits HorizontalAxis
        {
            get { return _x.OnClone(); }
        }

        public AxisLimits VerticalAxis
        {
            get { return _y.OnClone(); }
        }

        public bool IsTransposed { get { return _isTransposed; } }
    }
}
