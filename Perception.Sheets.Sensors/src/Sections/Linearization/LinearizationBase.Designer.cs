using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Perception.Sheets.Sensors.Sections.Graph;
using Perception.Controls.Extended_Controls;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
    partial class LinearizationBase
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private IContainer components = null;



        /// <summary> 
        /// Alle verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (pnlGraph != null)
                {
                    pnlGraph.SensorLinearizationValidtyChanged -= new BoolEventHandler(pnlGraph_SensorLinearizationValidtyChanged);
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinearizationBase));
            this.chkUseExcitation = new System.Windows.Forms.CheckBox();
            this.pnlDescriptions = new Perception.Controls.Extended_Controls.BorderedPanel();
            this.lblLinearizationComment = new System.Windows.Forms.Label();
            this.lblLinearizationComment_Bold = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pnlGraph = new Perception.Sheets.Sensors.Sections.Graph.LinearizationGraph();
            this.pnlDescriptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkUseExcitation
            // 
            resources.ApplyResources(this.chkUseExcitation, "chkUseExcitation");
            this.chkUseExcitation.Name = "chkUseExcitation";
            this.toolTip1.SetToolTip(this.chkUseExcitation, resources.GetString("chkUseExcitation.ToolTip"));
            this.chkUseExcitation.CheckedChanged += new System.EventHandler(this.chkUseExcitation_CheckedChanged);
            // 
            // pnlDescriptions
            // 
            resources.ApplyResources(this.pnlDescriptions, "pnlDescriptions");
            this.pnlDescriptions.BorderColor = System.Drawing.Color.Black;
            this.pnlDescriptions.Controls.Add(this.lblLinearizationComment);
            this.pnlDescriptions.Controls.Add(this.lblLinearizationComment_Bold);
            this.pnlDescriptions.Name = "pnlDescriptions";
            // 
            // lblLinearizationComment
            // 
            resources.ApplyResources(this.lblLinearizationComment, "lblLinearizationComment");
            this.lblLinearizationComment.Name = "lblLinearizationComment";
            // 
            // lblLinearizationComment_Bold
            // 
            resources.ApplyResources(this.lblLinearizationComment_Bold, "lblLinearizationComment_Bold");
            this.lblLinearizationComment_Bold.Name = "lblLinearizationComment_Bold";
            // 
            // pnlGraph
            // 
            resources.ApplyResources(this.pnlGraph, "pnlGraph");
            this.pnlGraph.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(154)))), ((int)(((byte)(170)))), ((int)(((byte)(183)))));
            this.pnlGraph.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(242)))), ((int)(((byte)(249)))));
            this.pnlGraph.Name = "pnlGraph";
            // 
            // LinearizationBase
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.pnlDescriptions);
            this.Controls.Add(this.chkUseExcitation);
            this.Controls.Add(this.pnlGraph);
            this.MinimumSize = new System.Drawing.Size(630, 0);
            this.Name = "LinearizationBase";
            this.pnlDescriptions.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        #endregion

        internal LinearizationGraph pnlGraph;
        internal Label lblLinearizationComment_Bold;
        internal Label lblLinearizationComment;
        private ToolTip toolTip1;
        internal CheckBox chkUseExcitation;
        internal BorderedPanel pnlDescriptions;
    }
}
