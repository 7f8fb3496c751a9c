namespace Perception.Sheets.eDrive
{
	using System.Drawing;
	using Perception.Sheets;
	using Sheets.eDrive;

	/// <summary>
	/// This class provides displayable information about this sheet.
	/// </summary>
	public class eDriveSetupSheetInfoProvider : Perception.ISheetInformationProvider
	{
		/// <summary>
		/// Name of this type of sheet, displayed to user.
		/// </summary>
		/// <value>The name of the sheet.</value>
		public string Name
		{
			// The name comes from resources so it can be localized without code changes.
			get { return Properties.Resources.IDS_SHEET_NAME; }
		}

		/// <summary>
		/// Icon representing this type of sheet, displayed to user.
		/// </summary>
		/// <value>The icon.</value>
		public Icon Icon
		{
			get { return Properties.Resources.SheetIcon; }
		}

		/// <summary>
		/// Allows sheet developers to provide a preferred sheet index within a workspace
		/// </summary>
		/// <value>The index of the sheet.</value>
		public int PreferredSheetIndex
		{
			// Returning -1 leaves the sheet without a preferred index, so the workspace chooses
			// its position.
			get { return -1; }
		}

		/// <summary>
		/// Informs eDrive deveoplers if it is permitted to automatically create or manually create sheets
		/// </summary>
		/// <value>The type of the manually create.</value>
		public ManuallyCreateType ManuallyCreatable
		{
			// Users cannot add this sheet by hand; it is only ever created automatically.
			get { return ManuallyCreateType.AUTOMATIC_ONLY; }
		}
	}
}
