/*
 * Draws the difference between two setpoint sets. The inherited lists hold one set, and the three
 * diff lists hold a second set that uses the same aligned add and remove rules. When the render
 * task calls CreatePlot, the override receives the base arrays, snapshots the diff lists under the
 * shared lock and passes both sets to CreateDifferencePlot.
 */
using Perception.SetpointData.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Perception.PowerWizard
{
    internal class DifferentialPlot : ContourPlot
    {
        private List<ISetpointSingleValue> m_lstXAxisDiff = new List<ISetpointSingleValue>();
        private List<ISetpointSingleValue> m_lstYAxisDiff = new List<ISetpointSingleValue>();
        private List<ISetpointSingleValue> m_lstZAxisDiff = new List<ISetpointSingleValue>();

        public DifferentialPlot() : base()
        {
        }

        public override int SetpointCount
        {
            get
            {
                lock(m_LockObject)
                {
                    // Reports the smaller count of the two sets. For example, 5 base points and 3
                    // diff points give 3.
                    return Math.Min(base.SetpointCount, m_lstXAxisDiff.Count);
                }
            }
        }

        /// <summary>
        /// Clears the diff lists first; the base call then clears its own lists and image and
        /// raises the Image notification.
        /// </summary>
        protected override void ClearSetpoints()
        {
            lock (m_LockObject)
            {
                m_lstXAxisDiff.Clear();
                m_lstYAxisDiff.Clear();
                m_lstZAxisDiff.Clear();
            }

            base.ClearSetpoints();
        }

        internal override object[] CreatePlot(MATLAB.MatlabContourPlot matlabContourPlot, double[] xAxis, double[] yAxis, double[] zAxis, System.Drawing.Size size)
        {
            double[] xValues;
            double[] yValues;
            double[] zValues;

            lock (m_LockObject)
            {
                xValues = GetValuesArray(m_lstXAxisDiff);
                yValues = GetValuesArray(m_lstYAxisDiff);
                zValues = GetValuesArray(m_lstZAxisDiff);
            }

            // Returns null when no component exists, and UpdateEffMap then keeps the previous
            // image.
            return matlabContourPlot?.CreateDifferencePlot(xAxis, yAxis, zAxis, xValues, yValues, zValues, size.Width, size.Height);
        }

        internal void AddDiffSetpoints(IReadOnlyList<ISetpoint> setpoints)
        {
            // Uses the shared helper, so the render task is signalled after the batch just as it
            // is for base setpoints.
            AddSetpoints(setpoints, m_lstXAxisDiff, m_lstYAxisDiff, m_lstZAxisDiff);
        }

        internal void RemoveDiffSetpoints(IReadOnlyList<ISetpoint> setpoints)
        {
            RemoveSetpoints(setpoints, m_lstXAxisDiff, m_lstYAxisDiff, m_lstZAxisDiff);
        }

    }
}
