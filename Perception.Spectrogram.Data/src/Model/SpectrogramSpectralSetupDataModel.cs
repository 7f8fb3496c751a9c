/*
 * Snaps a requested frame start time onto a grid that starts at the layout's start-time limit and
 * steps by its frame duration. It moves the time to the nearer frame boundary and writes that
 * value into the layout's StartTime. If either limit is NaN, the time is returned unchanged.
 */
using Perception.Core.Numerics;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Serialization;
using Perception.SpectralDisplay.Data;
using Perception.SpectralDisplay.Data.Model;
using System;
using System.Runtime.Serialization;
using System.Security.Policy;

namespace Perception.Spectrogram.Data.Model
{
    public class SpectrogramSpectralSetupDataModel : SpectralSetupDataModel
    {
        public SpectrogramSpectralSetupDataModel() : base()
        {
        }

        protected SpectrogramSpectralSetupDataModel(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }

        protected override double SnapFrameStartTime(double averageStartTime)
        {
            var layout = DisplayLayout;
            double min = layout.StartTimeLimit;
            double max = layout.EndTimeLimit;

            if (double.IsNaN(min) || double.IsNaN(max))
            {
                return averageStartTime;
            }

            double frameDuration = layout.FrameDuration;
            // Jumps straight to the frame holding the time. For example, with min 0, duration 2
            // and time 5.2, the index is 2, the start is 4 and the end is 6.
            double startIndex = Math.Floor((averageStartTime - min) / frameDuration);
            double startTime = min + startIndex * frameDuration;
            double endTime = startTime + frameDuration;

            // If no frame holding the time is found before max, the input is returned as is and
            // the layout is not touched.
            while (startTime < max)
            {
                if (endTime >= averageStartTime && averageStartTime >= startTime)
                {
                    // A time already on a boundary within tolerance is kept, and the layout's
                    // StartTime is not set.
                    if (FloatCompare.Compare(averageStartTime, startTime) == 0 || FloatCompare.Compare(averageStartTime, endTime) == 0)
                    {
                        break;
                    }

                    // A tie picks the later boundary, but only if a whole frame still fits before
                    // max. In the example, 0.8 ≤ 1.2 gives 6 if max ≥ 8, and 4 otherwise.
                    if ((endTime - averageStartTime <= averageStartTime - startTime) && max >= endTime + frameDuration)
                    {
                        averageStartTime = endTime;
                    }
                    else
                    {
                        averageStartTime = startTime;
                    }
                    ((IWPFBaselayout)layout).StartTime = averageStartTime;
                    break;
                }
                startTime = endTime;
                endTime += frameDuration;
            }
            return averageStartTime;
        }

    }
}
