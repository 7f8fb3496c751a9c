using System;
using System.Collections;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
	// ReSharper disable once InconsistentNaming
	/// <summary>
	/// This class provides a mechanism on sorting treenodes.
	/// </summary>
	internal class TreeNodeItemSorter : IComparer
	{
		private SortOrder order;

		public TreeNodeItemSorter(SortOrder theOrder)
		{
			order = theOrder;
		}

		public int Compare(Object x, Object y)
		{
			int compareResult;
			// String.Compare here is culture-sensitive. Descending order simply negates the
			// result.
			compareResult = String.Compare(((TreeNode)x).Text, ((TreeNode)y).Text);
			if (order == SortOrder.Ascending) {
				return compareResult;
			} else {
				return -compareResult;
			}
		}
	}
}
