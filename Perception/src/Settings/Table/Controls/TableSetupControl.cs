/*
 * Hosts one TableSetup editor and exposes its row count, column count and row heading as internal
 * properties. The constructor builds the designer layout, scales it, then replaces the designer's
 * values (100 columns, 1000 rows, no heading) with the user's saved defaults. The three Setting_
 * properties keep no state of their own and read and write the hosted editor directly.
 */
namespace Perception.Settings.Table.Controls
{
	/// <summary>
	/// Summary description for TableSetupControl.
	/// </summary>
	public partial class TableSetupControl : System.Windows.Forms.UserControl 
	{
		//--------------------------------------
		public TableSetupControl()
		{
			//--------------------
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			//--------------------
			this.Scale(base.AutoScaleFactor);
			//--------------------
			//----------
			// Set initial internal variables to user preferences.
			SetInitialSettings();
			//----------
		}
		//---------------------------------------
		#region Internal Load Select Settings and NOT User Settings
		//---------------------------------------
		internal void SetInitialSettings()
		{
			tableSetup1.RowCount					= Perception.Properties.Settings.Default.UserTableDefaultRowCount;
			tableSetup1.ColumnCount					= Perception.Properties.Settings.Default.UserTableDefaultColumnCount;
			// The saved heading is stored as a number and cast to the enum, and the cast does not
			// check that the number names a defined member.
			tableSetup1.RowHeading = (Perception.Components.Dialog.SetupForms.RowHeadingSelection)Perception.Properties.Settings.Default.UserTableDefaultRowHeading;
		}
		#endregion
		//---------------------------------------
		#region Internal Get and Set
		//---------------------------------------
		internal int Setting_RowCount
        {
			// Values pass to tableSetup1 without any check here.
			get	{ return tableSetup1.RowCount;}
			set { tableSetup1.RowCount = value;}
        }
		//---------------------------------------
		internal int Setting_ColumnCount
		{
			get	{ return tableSetup1.ColumnCount;}
			set	{ tableSetup1.ColumnCount = value;}
		}
		//---------------------------------------
		internal Perception.Components.Dialog.SetupForms.RowHeadingSelection Setting_RowHeading
		{
			get	{ return tableSetup1.RowHeading;}
			set	{tableSetup1.RowHeading = value;}
		}
        #endregion
	}
}
