/*
 * A key container whose buttons are DisplayCursorKeyButtons, created and registered for disposal
 * like the other containers' keys. BackToDefaults gives the first ten keys fixed cursor types,
 * captions and datasource names.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Components;
using Perception.Interfaces;

namespace Perception.UserKeys
{
	/// <summary>
	/// Container holding the display cursor keys.
	/// </summary>
	public class DisplayCursorKeyContainer : BaseKeyContainer
	{
		private System.ComponentModel.IContainer components;

		public DisplayCursorKeyContainer()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public override void BackToDefaults()
		{
			base.BackToDefaults();
			for (int i = 0;	i < Buttons.Count && i < 10; i++)
            {
                int nNum = i + 1;
				DisplayCursorKeyButton key = (Buttons[i] as DisplayCursorKeyButton);
                // Keys 1–4 read the active cursor's X and are captioned X1–X4, keys 6–9 read its Y
                // as Y1–Y4, and keys 5 and 10 read the H1 and H2 values.
                if (nNum >= 1 && nNum <= 4)
                {
                    key.Text = "X" + nNum.ToString();
                    key.CursorKeyType = DisplayCursorKeyType.X_Pos_Active_Cursor;
                }
                else if (nNum == 5)
                {
                    key.Text = "H1";
                    key.CursorKeyType = DisplayCursorKeyType.H_Cursor1_Value;
                }
                else if (nNum == 10)
                {
                    key.Text = "H2";
                    key.CursorKeyType = DisplayCursorKeyType.H_Cursor2_Value;
                }
                else if (nNum >= 6 && nNum <= 9)
                {
                    int Value = nNum - 5;
                    key.Text = "Y" + Value.ToString();
                    key.CursorKeyType = DisplayCursorKeyType.Y_Pos_Active_Cursor;
                }
				// Every key from 1 to 10 has a caption by now, and the datasource name is the
				// cursor root, a dot and that caption, e.g. key 7 gives root + ".Y2".
				key.DatasourceName = Perception.UserKeys.Properties.Resources.TXT_DS_ROOT_CURSOR_KEY + "." + key.Text;
            }
		}

		protected override BaseKeyButton CreateButton(int nNumber, string cTxt, int Xpos, int Ypos)
		{
			base.CreateButton (nNumber, cTxt, Xpos, Ypos);
			
			if(components == null)
			{
				components = new System.ComponentModel.Container();
			}

            // Adding the key to components means disposing this container disposes the key too.
            DisplayCursorKeyButton aKey = new DisplayCursorKeyButton(components);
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
			this.SuspendLayout();
			// 
			// DisplayCursorKeyContainer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Name = "DisplayCursorKeyContainer";
			this.ResumeLayout(false);

		}
	}
}
