using System;
using System.Collections.Generic;
using System.Linq;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase;

namespace Perception.Tests.RTFormulaDatabase
{
    /// <summary>
    /// A system with one connected stand-in mainframe ("MF1") that has the recorder channel "Ch1"
    /// (recorder 1, channel 2), and that mainframe's formula sheet as the manager makes it.
    /// </summary>
    public sealed class FormulaSheetFixture : IDisposable
    {
        /// <param name="prepare">Runs on the connected mainframe before its sheet is made.</param>
        public FormulaSheetFixture(Action<CtrlMainFrame> prepare = null)
        {
            Environment.SetEnvironmentVariable(CtrlAcquisitionSystemFactory.IntegratedSystemSetting, null);
            CtrlAcquisitionSystemFactory.Reset();
            CfgMainFrame cfg = CtrlAcquisitionSystemFactory.Create().Configuration.Add("MF1");
            CtrlMainFrame mainFrame;
            cfg.Connect(null, null, null, out mainFrame);
            MainFrame = mainFrame;
            MainFrame.RTFSources.AddRecorderChannel("Ch1", 1, 2);
            prepare?.Invoke(MainFrame);
            Formulas = RTFormulasManager.Instance.GetRTFormulasFromMainframe(MainFrame);
        }

        public CtrlMainFrame MainFrame { get; private set; }
        public RTFormulas Formulas { get; private set; }

        public RTFormulaDBWrapper Database
        {
            get { return (RTFormulaDBWrapper)MainFrame.RTFormulaDB; }
        }

        /// <summary>
        /// The nodes the mainframe holds after the last deployment, of all formulas but the sheet's system
        /// constants Pi and e (nodes 900 and 901).
        /// </summary>
        public List<RTFDBNode> DeployedNodes
        {
            get { return Database.DeployedNodes.Values.SelectMany(n => n).Where(n => n.NodeId != 900 && n.NodeId != 901).ToList(); }
        }

        public RTFormula SetLine(int line, string name, string expression, string units = "")
        {
            RTFormula formula = Formulas[line];
            formula.Name = name;
            formula.Units = units;
            formula.Expression = expression;
            return formula;
        }

        public void Dispose()
        {
            RTFormulasManager.Instance.Dispose();
            CtrlAcquisitionSystemFactory.Reset();
        }
    }
}
