/*
 * Computes a norm's display range from the channel's overall minimum and maximum, padded so the
 * trace does not touch the edges. It falls back to ±10 when the range cannot be read.
 */
using System;
using Perception.Recording.Loader.Base;
using Perception.Core.Diagnostics;

namespace Perception.Recording.Loader.Binary
{
    internal class BinaryVNorm : DataVNorm
    {
        BinaryChannel channel;

        public BinaryVNorm(BinaryChannel channel, double StartTime, double Y0, double YStep)
            : base(StartTime, Y0, YStep)
        {
            this.channel = channel;
        }

        protected override void InitDisplayFromTo()
        {
            if (channel == null)
            {
                DiagnosticsLogger.Assert(channel != null, "Channel must be set before calculating min and max");
                return;
            }

            // These starting values are overwritten by the out parameters. The failure fallback is
            // set separately below.
            double dMax = 10.0;
            double dMin = -10.0;
            if (channel.GetMinMax(out dMax, out dMin))
            {
                // For a flat signal, zero becomes ±10; any other value is padded by half its
                // magnitude, so 4 gives 6 and 2, and -4 gives -2 and -6.
                if (dMax == dMin)
                {
                    if (dMax == 0.0)
                    {
                        dMax = 10.0;
                        dMin = -10.0;
                    }
                    else
                    {
                        double Abs = Math.Abs(dMax / 2.0);
                        dMax = dMax + Abs;
                        dMin = dMin - Abs;
                    }
                }
                else
                {
                    // Pads by 10% of the span, so min 0 and max 5 give -0.5 and 5.5.
                    double Diff = dMax - dMin;
                    dMax = dMax + 0.1 * Diff;
                    dMin = dMin - 0.1 * Diff;
                }

                // DisplayFrom receives the upper bound and DisplayTo the lower.
                this.DisplayFrom = dMax;
                this.DisplayTo = dMin;
            }
            else
            {
                this.DisplayFrom = 10.0;
                this.DisplayTo = -10.0;
            }

        }
    }
}
