/*
 * Declares the calls an automation client makes on the eDrive setup: reading values, reading and
 * writing numeric and text configuration, the comment, creator settings, ePower templates, review
 * formulas, averaging mode and channel names, plus running one of the eDriveActions. Every call
 * returns an eDriveCallBackResult and hands data back through out parameters, with keys and values
 * as two separate lists. Two events mark the start and the end of a deployment.
 */
using System;
using System.Collections.Generic;
using Perception.Sheets.eDrive;

namespace Perception.Sheets
{
    /// <summary>The automation surface of the eDrive (ePower) setup: served by the setup sheet and its setup panel.</summary>
    public interface IeDriveSetup
    {
        event EventHandler DeploymentStarted;
        event EventHandler DeploymentFinished;

        eDriveCallBackResult GetValues(out List<eDriveKeys> keys, out List<object> values);
        eDriveCallBackResult GetConfiguration(out List<eDriveConfigKey> keys, out List<double> values);
        eDriveCallBackResult SetConfiguration(List<eDriveConfigKey> keys, List<double> values);
        eDriveCallBackResult GetConfigurationStrings(out List<eDriveConfigStringKey> keys, out List<string> values);
        eDriveCallBackResult SetConfigurationStrings(List<eDriveConfigStringKey> keys, List<string> values);
        eDriveCallBackResult GetComment(out string comment);
        eDriveCallBackResult SetComment(string comment);
        /// <summary>
        /// The value is passed by reference, so an action can take an argument in it and hand a
        /// result back in the same variable.
        /// </summary>
        eDriveCallBackResult PerformAction(eDriveActions action, ref object value);
        eDriveCallBackResult GetCreatorValues(out List<string> keys, out List<double> values);
        eDriveCallBackResult GetCreatorConfigurationStrings(out List<string> keys, out List<string> values);
        eDriveCallBackResult SetCreatorConfigurationStrings(List<string> keys, List<string> values);
        eDriveCallBackResult SaveDefaultePowerTemplate(int templateType);
        eDriveCallBackResult GetCurrentePowerTemplate(out int templateType);
        eDriveCallBackResult CreateReviewFormulasFromActiveRecording();
        eDriveCallBackResult CreateReviewFormulas();
        eDriveCallBackResult SetAveragingMode(int averagingMode);
        eDriveCallBackResult GetAveragingMode(out int averagingMode);
        eDriveCallBackResult GetePowerChannels(out List<string> ePowerChannels);
    }
}
