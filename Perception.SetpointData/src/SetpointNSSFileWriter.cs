/*
 * Writes setpoints in the NSS format by handing each batch, or a whole collection's valid
 * setpoints, to SetpointsWriter.SaveToNSSFile.
 */
using Perception.Core.Diagnostics;
using Perception.SetpointData.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Perception.SetpointData
{
    public class SetpointNSSFileWriter : SetpointFileWriter
    {
        public SetpointNSSFileWriter(string fileName, string collectionName, DateTime? startTimeUtc) : 
            base(fileName, collectionName, startTimeUtc)
        {
        }

        protected override void WriteSetpoints(string fileName, string collectionName, DateTime? startTimeUtc, IReadOnlyList<ISetpoint> setpoints)
        {
            // Each background batch is passed straight through together with the name and start
            // time stored by the base.
            SetpointsWriter.SaveToNSSFile(fileName, collectionName, startTimeUtc, setpoints);
        }

        internal static bool SaveToFile(string fileName, ISetpoints setpointsCollection)
        {
            if (string.IsNullOrEmpty(fileName) || setpointsCollection == null)
            {
                return false;
            }
            try
            {
                // Copies the valid setpoints into a list and returns SaveToNSSFile's own result;
                // exceptions are logged and turned into false.
                return SetpointsWriter.SaveToNSSFile(fileName, setpointsCollection.Name, setpointsCollection.StartTimeUtc, new List<ISetpoint>(setpointsCollection.ValidSetpoints));
            }
            catch (Exception exception)
            {
                DiagnosticsLogger.ReportException(exception);
                return false;
            }
        }
    }
}
