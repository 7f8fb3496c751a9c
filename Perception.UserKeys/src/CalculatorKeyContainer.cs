/*
 * A key container whose buttons are CalcKeyButtons. CreateButton builds each key, registers it
 * with a shared component container for disposal, and adds it to the controls and the Buttons
 * list. BackToDefaults then gives the first ten keys fixed captions, calculation flags and
 * datasource names.
 */
using System.ComponentModel;
using System.Drawing;

using Perception.Components;
using Perception.Interfaces;

namespace Perception.UserKeys
{
	/// <summary>
	/// Container holding the calculator keys.
	/// </summary>
	public class CalculatorKeyContainer : BaseKeyContainer
	{
		private System.ComponentModel.IContainer components;

		public CalculatorKeyContainer()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public override void BackToDefaults()
		{
			base.BackToDefaults();
			
			// Only the first ten buttons get a preset; any further keys keep what the base reset
			// left. Each entry is cast with as and used at once, so the entries are expected to be
			// CalcKeyButtons, as CreateButton makes them.
			for (int i = 0;	i < Buttons.Count && i < 10; i++)
            {
                int nNum = i + 1;
				CalcKeyButton key = (Buttons[i] as CalcKeyButton);
				key.TextAlign = ContentAlignment.MiddleCenter;
                // Clears Max on every key so that only key 1 keeps it; no other flag is cleared
                // here, so each preset is added to whatever the key already holds.
                key.Calculations[(int)CalcType.Max] = false;
                // Keys are numbered from 1: key 1 enables Max and its position, key 6 Min and its
                // position, key 10 rise time and its position, and each other key a single
                // calculation.
                if (nNum == 1)
                {
                    key.Text = "Max";
                    key.Calculations[(int)CalcType.Max] = true;
                    key.Calculations[(int)CalcType.MaxPos] = true;
                    // Datasource names are the calc root, the caption-like tag and a trailing dot,
                    // e.g. root + ".Max." here or root + ".Mean." for key 2.
                    key.DatasourceName = Perception.UserKeys.Properties.Resources.TXT_DS_ROOT_CALC_KEY + ".Max.";
                }
                else if (nNum == 6)
                {
                    key.Text = "Min";
                    key.Calculations[(int)CalcType.Min] = true;
                    key.Calculations[(int)CalcType.MinPos] = true;
                    key.DatasourceName = Perception.UserKeys.Properties.Resources.TXT_DS_ROOT_CALC_KEY + ".Min.";
                }
                else if (nNum == 2)
                {
                    key.Text = "Mean";
                    key.Calculations[(int)CalcType.Mean] = true;
                    key.DatasourceName = Perception.UserKeys.Properties.Resources.TXT_DS_ROOT_CALC_KEY + ".Mean.";
                }
                else if (nNum == 7)
                {
                    key.Text = "RMS";
                    key.Calculations[(int)CalcType.RMS] = true;
                    key.DatasourceName = Perception.UserKeys.Properties.Resources.TXT_DS_ROOT_CALC_KEY + ".RMS.";
                }
                else if (nNum == 3)
                {
                    key.Text = "σ";
                    key.Calculations[(int)CalcType.Sigma] = true;
                    key.DatasourceName = Perception.UserKeys.Properties.Resources.TXT_DS_ROOT_CALC_KEY + ".σ.";
                }
                else if (nNum == 8)
                {
                    key.Text = "P2P";
                    key.Calculations[(int)CalcType.PeakPeak] = true;
                    key.DatasourceName = Perception.UserKeys.Properties.Resources.TXT_DS_ROOT_CALC_KEY + ".P2P.";
                }
                else if (nNum == 4)
                {
                    key.Text = "Period";
                    key.Calculations[(int)CalcType.Period] = true;
                    key.DatasourceName = Perception.UserKeys.Properties.Resources.TXT_DS_ROOT_CALC_KEY + ".Period.";
                }
                else if (nNum == 9)
                {
                    key.Text = "Freq";
                    key.Calculations[(int)CalcType.Frequency] = true;
                    key.DatasourceName = Perception.UserKeys.Properties.Resources.TXT_DS_ROOT_CALC_KEY + ".Freq.";
                }
                else if (nNum == 5)
                {
                    key.Text = "Cycles";
                    key.Calculations[(int)CalcType.Cycles] = true;
                    key.DatasourceName = Perception.UserKeys.Properties.Resources.TXT_DS_ROOT_CALC_KEY + ".Cycles.";
                }
                else if (nNum == 10)
                {
                    key.Text = "Rise Time";
                    key.Calculations[(int)CalcType.RiseTime] = true;
                    key.Calculations[(int)CalcType.RiseTimePosition] = true;
                    key.DatasourceName = Perception.UserKeys.Properties.Resources.TXT_DS_ROOT_CALC_KEY + ".RiseTime.";
                }
            }
		}

		protected override BaseKeyButton CreateButton(int nNumber, string cTxt, int Xpos, int Ypos)
		{
			// The base result is discarded; this override builds and returns its own key.
			base.CreateButton (nNumber, cTxt, Xpos, Ypos);
			
			// The component container is created lazily on the first key.
			if(components == null)
			{
				components = new System.ComponentModel.Container();
			}

			// Passing components adds the key to that container, so disposing the container
			// disposes the key as well.
			CalcKeyButton aKey = new CalcKeyButton(components);
			InitButton(this, aKey, nNumber, cTxt, Xpos, Ypos);

			this.Controls.Add(aKey);
			// BackToDefaults indexes this list, so creation order fixes which preset each key
			// gets.
			Buttons.Add(aKey);
			
			return aKey;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// CalculatorKeyContainer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Name = "CalculatorKeyContainer";
			this.ResumeLayout(false);

		}
	}
}
