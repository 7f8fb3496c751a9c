/*
 * A key container whose buttons are FormulaKeyButtons. CreateButton builds each key, registers it
 * with the shared component container so disposing the container disposes the key, and adds it to
 * the controls and the Buttons list.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Components;
using Perception.Interfaces;
using RecordingInterface;

namespace Perception.UserKeys
{
	/// <summary>
	/// Container holding the formula keys.
	/// </summary>
	public class FormulaKeyContainer : BaseKeyContainer
	{
		private System.ComponentModel.IContainer components;

		public FormulaKeyContainer()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		protected override BaseKeyButton CreateButton(int nNumber, string cTxt, int Xpos, int Ypos)
		{
			// The base result is discarded; the returned key is the one built here.
			base.CreateButton (nNumber, cTxt, Xpos, Ypos);
			
			if(components == null)
			{
				components = new System.ComponentModel.Container();
			}

            FormulaKeyButton aKey = new FormulaKeyButton(components);
			InitButton(this, aKey, nNumber, cTxt, Xpos, Ypos);

			this.Controls.Add(aKey);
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
			components = new System.ComponentModel.Container();
		}
	}
}
