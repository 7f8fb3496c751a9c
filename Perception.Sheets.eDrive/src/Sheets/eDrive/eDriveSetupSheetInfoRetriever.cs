namespace Perception.Sheets.eDrive
{
	using System;
	using Perception.Sheets;
	using Perception.Sheets.eDrive;

	/// <summary>
	/// Defines how we answer question about the eDrive sheets
	/// </summary>
	public class eDriveSetupSheetInfoRetriever : ISheetInfoRetriever
	{
		/// <summary>
		/// This method is called by a number of different places in RT to obtain certian informationg
		/// about this sheet.
		/// </summary>
		/// <param name="item">the information being requested.</param>
		/// <param name="Information">Method should return requested information inside this object.</param>
		/// <returns>The type of the information object.</returns>
		public Type GetInformation(Perception.InformationItem item, out object Information)
		{
			switch (item)
			{
				case InformationItem.SHEET_DESCRIPTION:
					Information = Properties.Resources.IDS_SHEET_DESCRIPTION;
					break;
				case InformationItem.INCOMPATIBLE_SOLUTIONS:
					// Incompatible solutions are answered as a boxed long, not as a
					// RestrictionBase.
					Information = 8914111L;
					break;
				case InformationItem.COMPATIBLE_SOLUTIONS:
					Information = (RestrictionBase)524288;
					break;
				default:
					// Unhandled items still get a non-null object, so callers receive
					// System.Object as the type.
					Information = new object();
					break;
			}

			// Callers read the answer's type from this value, so every branch must assign a
			// non-null object.
			return Information.GetType();
		}
	}
}
