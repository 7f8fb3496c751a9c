/*
 * Describes the sheet to its host with the name and icon from resources, a preferred index of -1
 * and the Allow_AssignName creation mode.
 */
using System.Drawing;
using Perception;

namespace Perception.Sheets.Diagnostics.Status
{
	public class SheetControlInfoProvider : ISheetInformationProvider
	{
		#region ISheetInformationProvider Members
		public string Name
		{
			get
			{
				return Properties.Resources.IDS_USERNAME;
			}
		}

		public Icon Icon
		{
			get
			{
				return Properties.Resources.SheetIcon;
			}
		}

		public int PreferredSheetIndex
		{
			get
			{
				return -1;
			}
		}

		public ManuallyCreateType ManuallyCreatable
		{
			get
			{
				return ManuallyCreateType.Allow_AssignName;
			}
		}
		#endregion
	}
}
