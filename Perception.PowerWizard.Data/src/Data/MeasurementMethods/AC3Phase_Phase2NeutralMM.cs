/*
 * Measurement method that takes all of its behaviour from AC3Phase_Phase2ArtificialStarMM and
 * changes only two things: the connection diagram control it shows and the set of optional
 * formulas it offers. AC3Phase_Phase2NeutralMMInfo.CreateMeasurementMethod builds instances
 * through the public constructor, and both constructors only forward to the base.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

using Perception.Common;
using Perception.EngineCommon;
using Perception.FormulaDatabase;
using Perception.Interfaces;
using Perception.MU.Calculations;
using Perception.MU.Interfaces;
using Perception.DataSrc.Core;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;
using System.Windows.Forms;
using Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    [Serializable]
    [ExcludeFromCodeCoverage]
    class AC3Phase_Phase2NeutralMM : AC3Phase_Phase2ArtificialStarMM
    {
        public AC3Phase_Phase2NeutralMM(IPWMeasurementMethodInfo configInfo, IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
            : base(configInfo, powerWizardChannelManager, parent)
        {
        }
    
        /// <summary>
        /// Deserialization constructor; the class adds no fields of its own, so it reads nothing
        /// and leaves all restoring to the base.
        /// </summary>
        protected AC3Phase_Phase2NeutralMM(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        protected override Control CreateConnectionDiagram()
        {
            // Gives the diagram this instance, and each call creates a new control.
            return new AC3Phase_Phase2NeutralMM_UserControl(this);
        }

        protected override IReadOnlyList<PWOptionalFormulas> GetPossibleOptionalFormulas()
        {
            // Builds a new list on every call, so no caller shares a copy with another; it names
            // seven formulas in this order.
            List<PWOptionalFormulas> formulas = new List<PWOptionalFormulas>();

            formulas.Add(PWOptionalFormulas.Frequency);
            formulas.Add(PWOptionalFormulas.PrimaryKVA);
            formulas.Add(PWOptionalFormulas.Temperature);
            formulas.Add(PWOptionalFormulas.FundamentalPF);
            formulas.Add(PWOptionalFormulas.RealPower);
            formulas.Add(PWOptionalFormulas.ThirdHarmonicPF);
            formulas.Add(PWOptionalFormulas.VoltageTHD);
            return formulas;
        } 
    }
}
