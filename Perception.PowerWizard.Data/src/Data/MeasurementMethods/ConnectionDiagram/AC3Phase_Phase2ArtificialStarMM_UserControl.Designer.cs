namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
  partial class AC3Phase_Phase2ArtificialStarMM_UserControl
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AC3Phase_Phase2ArtificialStarMM_UserControl));
      this.cmb_u_3_Channel = new System.Windows.Forms.Label();
      this.lbl_u_3 = new System.Windows.Forms.Label();
      this.cmb_u_2_Channel = new System.Windows.Forms.Label();
      this.lbl_u_2 = new System.Windows.Forms.Label();
      this.cmb_i_3_Channel = new System.Windows.Forms.Label();
      this.lbl_i_3 = new System.Windows.Forms.Label();
      this.cmb_i_2_Channel = new System.Windows.Forms.Label();
      this.lbl_i_2 = new System.Windows.Forms.Label();
      this.cmb_i_1_Channel = new System.Windows.Forms.Label();
      this.lbl_i_1 = new System.Windows.Forms.Label();
      this.cmb_u_1_Channel = new System.Windows.Forms.Label();
      this.lbl_u_1 = new System.Windows.Forms.Label();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.SuspendLayout();
      // 
      // cmb_u_3_Channel
      // 
      this.cmb_u_3_Channel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
      resources.ApplyResources(this.cmb_u_3_Channel, "cmb_u_3_Channel");
      this.cmb_u_3_Channel.ForeColor = System.Drawing.Color.White;
      this.cmb_u_3_Channel.Name = "cmb_u_3_Channel";
      // 
      // lbl_u_3
      // 
      resources.ApplyResources(this.lbl_u_3, "lbl_u_3");
      this.lbl_u_3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
      this.lbl_u_3.Name = "lbl_u_3";
      // 
      // cmb_u_2_Channel
      // 
      this.cmb_u_2_Channel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
      resources.ApplyResources(this.cmb_u_2_Channel, "cmb_u_2_Channel");
      this.cmb_u_2_Channel.ForeColor = System.Drawing.Color.White;
      this.cmb_u_2_Channel.Name = "cmb_u_2_Channel";
      // 
      // lbl_u_2
      // 
      resources.ApplyResources(this.lbl_u_2, "lbl_u_2");
      this.lbl_u_2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
      this.lbl_u_2.Name = "lbl_u_2";
      // 
      // cmb_i_3_Channel
      // 
      this.cmb_i_3_Channel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
      resources.ApplyResources(this.cmb_i_3_Channel, "cmb_i_3_Channel");
      this.cmb_i_3_Channel.ForeColor = System.Drawing.Color.White;
      this.cmb_i_3_Channel.Name = "cmb_i_3_Channel";
      // 
      // lbl_i_3
      // 
      resources.ApplyResources(this.lbl_i_3, "lbl_i_3");
      this.lbl_i_3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
      this.lbl_i_3.Name = "lbl_i_3";
      // 
      // cmb_i_2_Channel
      // 
      this.cmb_i_2_Channel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
      resources.ApplyResources(this.cmb_i_2_Channel, "cmb_i_2_Channel");
      this.cmb_i_2_Channel.ForeColor = System.Drawing.Color.White;
      this.cmb_i_2_Channel.Name = "cmb_i_2_Channel";
      // 
      // lbl_i_2
      // 
      resources.ApplyResources(this.lbl_i_2, "lbl_i_2");
      this.lbl_i_2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
      this.lbl_i_2.Name = "lbl_i_2";
      // 
      // cmb_i_1_Channel
      // 
      this.cmb_i_1_Channel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
      resources.ApplyResources(this.cmb_i_1_Channel, "cmb_i_1_Channel");
      this.cmb_i_1_Channel.ForeColor = System.Drawing.Color.White;
      this.cmb_i_1_Channel.Name = "cmb_i_1_Channel";
      // 
      // lbl_i_1
      // 
      resources.ApplyResources(this.lbl_i_1, "lbl_i_1");
      this.lbl_i_1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
      this.lbl_i_1.Name = "lbl_i_1";
      // 
      // cmb_u_1_Channel
      // 
      this.cmb_u_1_Channel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
      resources.ApplyResources(this.cmb_u_1_Channel, "cmb_u_1_Channel");
      this.cmb_u_1_Channel.ForeColor = System.Drawing.Color.White;
      this.cmb_u_1_Channel.Name = "cmb_u_1_Channel";
      // 
      // lbl_u_1
      // 
      resources.ApplyResources(this.lbl_u_1, "lbl_u_1");
      this.lbl_u_1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
      this.lbl_u_1.Name = "lbl_u_1";
      // 
      // AC3Phase_Phase2ArtificialStarMM_UserControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Controls.Add(this.cmb_u_3_Channel);
      this.Controls.Add(this.lbl_u_3);
      this.Controls.Add(this.cmb_u_2_Channel);
      this.Controls.Add(this.lbl_u_2);
      this.Controls.Add(this.cmb_i_3_Channel);
      this.Controls.Add(this.lbl_i_3);
      this.Controls.Add(this.cmb_i_2_Channel);
      this.Controls.Add(this.lbl_i_2);
      this.Controls.Add(this.cmb_i_1_Channel);
      this.Controls.Add(this.lbl_i_1);
      this.Controls.Add(this.cmb_u_1_Channel);
      this.Controls.Add(this.lbl_u_1);
      this.Name = "AC3Phase_Phase2ArtificialStarMM_UserControl";
      this.ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.Label cmb_i_1_Channel;
    private System.Windows.Forms.Label lbl_i_1;
    private System.Windows.Forms.Label cmb_u_1_Channel;
    private System.Windows.Forms.Label lbl_u_1;
    private System.Windows.Forms.Label cmb_i_2_Channel;
    private System.Windows.Forms.Label lbl_i_2;
    private System.Windows.Forms.Label cmb_i_3_Channel;
    private System.Windows.Forms.Label lbl_i_3;
    private System.Windows.Forms.Label cmb_u_2_Channel;
    private System.Windows.Forms.Label lbl_u_2;
    private System.Windows.Forms.Label cmb_u_3_Channel;
    private System.Windows.Forms.Label lbl_u_3;
    private System.Windows.Forms.ToolTip toolTip1;
  }
}
