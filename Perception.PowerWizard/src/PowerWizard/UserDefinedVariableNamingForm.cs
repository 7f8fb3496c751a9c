using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.Controls;
using Perception.Controls.Extended_Controls;
using Perception.DXperience;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Win32;

namespace Perception.PowerWizard
{
	public partial class UserDefinedVariableNamingForm : PerceptionForm
	{
		/// <summary>
		/// PowerWizard Diagram.
		/// </summary>
		private IPWDiagram _diagram;
		/// <summary>
		/// Provides access to all of the data providers within the diagram.
		/// </summary>
		private IPWDataProvidersSource? _dataProvidersSource;
		/// <summary>
		/// Keep track of all of the data providers that were available to select from the combo box.
		/// </summary>
		private readonly List<IPWFormulaOperation> _availableDataProviders;

		/// <summary>
		/// The pen used to draw cell borders.
		/// </summary>
		private Pen _borderPen;

		/// <summary>
		/// The tree of nodes shown in the grid.
		/// </summary>
		private readonly List<Node> _nodes = [];

		/// <summary>
		/// Keep track of the rows that the user has collapsed.
		/// </summary>
		private readonly List<RowTag> _collapsedClicked = [];

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="powerWizardSetup">PowerWizardSetup.</param>
		public UserDefinedVariableNamingForm(IPWSetup powerWizardSetup)
		{
			InitializeComponent();

			// Must exist before FillDataSourceList, which clears and refills it.
			_availableDataProviders = [];
			ColorHelper.SetupDataGridView(dataGridView);

			dataGridView.CellMouseDown += DataGridView_CellMouseDown;
			dataGridView.CellPainting += DataGridView_CellPainting;
			dataGridView.CellMouseClick += DataGridView_CellMouseClick;

			_diagram = powerWizardSetup?.Diagram;
			_dataProvidersSource = _diagram as IPWDataProvidersSource;

			FillDataSourceList();

			// Detaches the grid handlers added above when the form is disposed.
			this.Disposed += OnDisposed;
		}

		/// <summary>
		/// Set the PowerWizard's setup object as it might have been updated after instantiation.
		/// </summary>
		/// <param name="powerWizardSetup">PowerWizardSetup.</param>
		public void SetPowerWizardSetup(IPWSetup powerWizardSetup)
		{
			// The grid is not rebuilt here. It is rebuilt the next time the form becomes visible.
			_diagram = powerWizardSetup?.Diagram;
			_dataProvidersSource = _diagram as IPWDataProvidersSource;
		}

		private void OnDisposed(object sender, EventArgs e)
		{
			dataGridView.CellMouseDown -= DataGridView_CellMouseDown;
			dataGridView.CellPainting -= DataGridView_CellPainting;
			dataGridView.CellMouseClick -= DataGridView_CellMouseClick;
		}

		/// <summary>
		/// VisibleChanged overridden to set the control that gets focus first upon visibility.
		/// </summary>
		/// <param name="e">EventArgs.</param>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			if (Visible)
			{
				ActiveControl = btnOk;
				// Rebuilt on every show so the grid reflects names changed since it was last open.
				FillDataSourceList();
			}
		}

		/// <summary>
		/// Receives event when the user clicks on column header.
		/// </summary>
		/// <param name="sender">Object.</param>
		/// <param name="e">Information about the mouse event.</param>
		private void DataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left) return;

			// Clicking a row header switches to row selection, and clicking a column header
			// switches to column selection, before the grid handles the click.
			if (MouseInRowHeader(e))
				dataGridView.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
			else if (MouseInColumnHeader(e))
				dataGridView.SelectionMode = DataGridViewSelectionMode.ColumnHeaderSelect;
			else if (MouseInCell(e))
				dataGridView.SelectionMode = DataGridViewSelectionMode.CellSelect;
		}

		/// <summary>
		/// Determines whether [mouse in cell] [the specified e].
		/// </summary>
		/// <param name="e">The <see cref="DataGridViewCellMouseEventArgs">DataGridViewCellMouseEventArgs</see> instance containing the event data.</param>
		/// <returns><c>true</c> if [mouse in cell] [the specified e]; otherwise, <c>false</c>.</returns>
		private bool MouseInCell(DataGridViewCellMouseEventArgs e)
		{
			return e.ColumnIndex == -1 && e.RowIndex == -1;
		}

		/// <summary>
		/// Determines whether [is mouse in column header] [the specified e].
		/// </summary>
		/// <param name="e">The <see cref="DataGridViewCellMouseEventArgs">DataGridViewCellMouseEventArgs</see> instance containing the event data.</param>
		/// <returns><c>true</c> if [is mouse in column header] [the specified e]; otherwise, <c>false</c>.</returns>
		private bool MouseInColumnHeader(DataGridViewCellMouseEventArgs e)
		{
			return e.ColumnIndex >= 0 && e.RowIndex == -1;
		}

		/// <summary>
		/// Receives event when cell is painted.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="DataGridViewCellPaintingEventArgs">DataGridViewCellPaintingEventArgs</see> instance containing the event data.</param>
		private void DataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			try
			{
				using Bitmap memImage = new Bitmap(e.CellBounds.Width, e.CellBounds.Height);
				using (Graphics memGraphics = Graphics.FromImage(memImage))
				{
					// Well these are the cell's to the left of the column and row header... that wierd cell
					//    with the X and the column with the X and the rows with the X
					if (e.RowIndex == -1)
					{
						if (e.ColumnIndex == -1)
							PaintSourceCell(e, memGraphics);
						else
							PaintColumnHeader(e, memGraphics);
					}
					else if (e.ColumnIndex == -1)
					{
						PaintRowHeader(e, memGraphics);
					}
					else
					{
						PaintCell(e, memGraphics);
					}

					// ELSE:  The rest of the painting is handled by the base classes cell painter.
					if (e.Handled)
					{
						// Painting happens into a bitmap at origin (0,0) and is copied to the cell
						// only when a painter set Handled. Otherwise the grid paints the cell
						// itself.
						e.Graphics.DrawImage(memImage, e.CellBounds, 0, 0, e.CellBounds.Width, e.CellBounds.Height, GraphicsUnit.Pixel);
					}
				}
			}
			catch (Exception ex)
			{
				// After a failed paint the whole form is invalidated so it repaints.
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				Invalidate(true);
			}
		}

		/// <summary>
		/// Receives event when the mouse clicks a cell.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="DataGridViewCellMouseEventArgs">DataGridViewCellEventArgs</see> instance containing the event data.</param>
		private void DataGridView_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left) return;

			if (MouseInRowHeaderExpand(e))
			{
				// Hiding or showing a large block row by row can be slow, so the wait cursor is
				// shown while it runs.
				Cursor = Cursors.WaitCursor;

				DataGridViewRow dataGridViewRow = dataGridView.Rows[e.RowIndex];
				var expanded = IsRowExpanded(dataGridViewRow);
				SetRowExpanded(dataGridViewRow, !expanded);

				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Returns True if mouse is clicking on the small 16x16 expand icon for a parent row.
		/// </summary>
		/// <param name="e">The <see cref="DataGridViewCellMouseEventArgs">DataGridViewCellMouseEventArgs</see> instance containing the event data.</param>
		/// <returns>True if mouse is clicking on the small 16x16 expand icon for a parent row.</returns>
		private bool MouseInRowHeaderExpand(DataGridViewCellMouseEventArgs e)
		{
			// Look to see if the user clicked on a Node and clicked on the plus/minus icons.
			if (!MouseInRowHeader(e)) return false;
			// Parent rows only. Child rows get no icon and cannot be toggled.
			Image image = GetLevelIcon(e.RowIndex);

			if (image == null)
				return false;

			// GetLevelIcon returns a new bitmap on each call, so it is disposed here.
			using (image)
			{
				const int indentWidth = 13;

				Rectangle rowHeaderCellBounds = dataGridView.Rows[e.RowIndex].HeaderCell.ContentBounds;
				// (GetRowIndent * IndentWidth) = 0 for parent, 13 for level 1, 26 for level 2..
				int left = (GetRowIndent(e.RowIndex) * indentWidth) + 3;
				Rectangle imageRectangle = new Rectangle(left - 10, (rowHeaderCellBounds.Height - image.Height) / 2, image.Width, image.Height);
				if (imageRectangle.Contains(e.Location))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns True if mouse is in the row header.
		/// </summary>
		/// <param name="e">The <see cref="DataGridViewCellMouseEventArgs">DataGridViewCellMouseEventArgs</see> instance containing the event data.</param>
		/// <returns>True if mouse is in the row header.</returns>
		private bool MouseInRowHeader(DataGridViewCellMouseEventArgs e)
		{
			return (e.ColumnIndex == -1 && e.RowIndex >= 0);
		}

		/// <summary>
		/// Fill the User Variables Grid with the available data providers..
		/// </summary>
		private void FillDataSourceList()
		{
			this.QueueOnUI(() =>
			{
				// If the queued callback runs after the form has been disposed, it does nothing.
				if (IsDisposed)
					return;

				// _diagram is non-null whenever this is, and returning here leaves the current
				// rows untouched.
				if (_dataProvidersSource == null)
					return;

				// Saved before Rows.Clear resets it, and restored once the rows are rebuilt.
				int firstDisplayedScrollingRowIndex = dataGridView.FirstDisplayedScrollingRowIndex;
				dataGridView.Rows.Clear();

				_availableDataProviders.Clear();

				if (_diagram == null)
					return;

				// Mark and sweep: every existing node is marked, nodes found again are unmarked
				// while rebuilding, and DeleteNodes drops the rest. Reusing the Node objects keeps
				// their Collapsed and Visible state across refreshes.
				PrepareNodesToRemove(_nodes);

				var measurementPoints = _diagram.SortedMeasurementPoints;
				foreach (var measurementPoint in measurementPoints)
				{
					var measurementMethod = measurementPoint.MeasurementMethod;
					if (measurementMethod == null) continue;

					var userFormulas = measurementMethod.Formulas;
					if (userFormulas == null || userFormulas.Count == 0) continue;

					var block = measurementPoint.Parent.Block.Name;
					var parentNode = _nodes.Where(n => n.Name == block).FirstOrDefault();
					if (parentNode == null)
					{
						parentNode = new Node { Name = block };
						_nodes.Add(parentNode);
					}
					// A block stays in the tree even when none of its formulas pass the filters
					// below.
					parentNode.RemoveMe = false;

					var mpNode = parentNode.Children.Where(n => n.Name == measurementPoint.Name).FirstOrDefault();
					if (mpNode == null)
					{
						// A new measurement point node starts with the same collapsed state as its
						// block.
						mpNode = new Node { Name = measurementPoint.Name, Level = parentNode.Level + 1, ParentName = parentNode.Name, Collapsed = parentNode.Collapsed };
						parentNode.Children.Add(mpNode);
					}
					mpNode.RemoveMe = false;
					// We need to add all the outputs created by the Measurement Point to a tree structure
					//   so we can prepend the correct expander and images.
					foreach (var userFormula in userFormulas)
					{
						if (userFormula == null) continue;
						if (string.IsNullOrEmpty(userFormula.OriginalName)) continue;

						// Formulas whose OriginalName does not extend past the identifier are not
						// listed.
						if (!ContainsParent(measurementPoint.Identifier, userFormula.OriginalName)) continue;

						_availableDataProviders.Add(userFormula);
						// Drops the identifier and the separator after it. Example: identifier
						// "MP1" and "MP1.Power.Total" give "Power.Total".
						string original = userFormula.OriginalName.Substring(measurementPoint.Identifier.Length + 1);
						string userName = "";
						if (!string.IsNullOrEmpty(userFormula.UserDefinedName) && ContainsParent(measurementPoint.Identifier, userFormula.UserDefinedName))
						{
							userName = userFormula.UserDefinedName.Substring(measurementPoint.Identifier.Length + 1);
						}
						AddNode(mpNode, original, userName);
					}
				}

				var effBlocks = _diagram.EfficiencyBlocks;
				foreach (var effBlock in effBlocks)
				{
					var userFormulas = effBlock.Formulas;
					if (userFormulas == null || userFormulas.Count == 0) continue;

					var node = _nodes.Where(n => n.Name == effBlock.Name).FirstOrDefault();
					if (node == null)
					{
						node = new Node { Name = effBlock.Name };
						_nodes.Add(node);
					}
					node.RemoveMe = false;
					// We need to add all the outputs created by the Measurement Point to a tree structure
					//   so we can prepend the correct expander and images.
					foreach (var userFormula in userFormulas)
					{
						if (userFormula == null) continue;

						if (string.IsNullOrEmpty(userFormula.OriginalName)) continue;
						if (!ContainsParent(effBlock.Name, userFormula.OriginalName)) continue;

						_availableDataProviders.Add(userFormula);
						string original = userFormula.OriginalName.Substring(effBlock.Name.Length + 1);
						string userName = "";
						if (!string.IsNullOrEmpty(userFormula.UserDefinedName) && ContainsParent(effBlock.Name, userFormula.UserDefinedName))
							userName = userFormula.UserDefinedName.Substring(effBlock.Name.Length + 1);
						AddNode(node, original, userName);
					}
				}

				if (_diagram.Formulas != null)
				{
					foreach (KeyValuePair<string, IReadOnlyList<IPWFormulaOperation>> formulaList in _diagram.Formulas)
					{
						string parent = formulaList.Key;
						int parentLen = formulaList.Key.Length + 1;

						// Generic_Variables formulas have no group prefix. An empty parent makes
						// ContainsParent accept every name and parentLen 0 keeps the name whole.
						if (string.Equals(formulaList.Key, "Generic_Variables"))
						{
							parent = "";
							parentLen = 0;
						}

						var node = _nodes.Where(n => n.Name == formulaList.Key).FirstOrDefault();
						if (node == null)
						{
							node = new Node { Name = formulaList.Key };
							_nodes.Add(node);
						}
						node.RemoveMe = false;
						// We need to add all the outputs created by the Measurement Point to a tree structure
						//   so we can prepend the correct expander and images.
						foreach (var userFormula in formulaList.Value)
						{
							if (userFormula == null) continue;

							if (string.IsNullOrEmpty(userFormula.OriginalName)) continue;
							if (!ContainsParent(parent, userFormula.OriginalName)) continue;
							_availableDataProviders.Add(userFormula);
							string original = userFormula.OriginalName.Substring(parentLen);
							string userName = "";
							if (!string.IsNullOrEmpty(userFormula.UserDefinedName) && ContainsParent(parent, userFormula.UserDefinedName))
								userName = userFormula.UserDefinedName.Substring(parentLen);
							AddNode(node, original, userName);
						}
					}
				}

				// Sweep must come after all three sources have unmarked their nodes, and sorting
				// must come before rows are emitted. Expand and collapse rely on the row order.
				DeleteNodes(_nodes);
				SortNodes(_nodes);

				// Emits rows depth-first, so each parent is followed directly by all of its
				// descendants. IsRowExpanded and GetNextParentIndex depend on that layout.
				foreach (var node in _nodes)
				{
					ChildNodeToRow(node, RowType.Parent);
				}

				if (firstDisplayedScrollingRowIndex >= 0 && firstDisplayedScrollingRowIndex < dataGridView.RowCount && dataGridView.Rows[firstDisplayedScrollingRowIndex].Visible)
				{
					dataGridView.FirstDisplayedScrollingRowIndex = firstDisplayedScrollingRowIndex;
				}
			});
		}

		/// <summary>
		/// Returns True if the destination name lies below the source name.
		/// </summary>
		/// <param name="source">The parent name.</param>
		/// <param name="destination">The name to check.</param>
		/// <returns>True if source is empty or destination starts with source and is longer than source plus separator.</returns>
		private bool ContainsParent(string source, string destination)
		{
			if (string.IsNullOrEmpty(source)) return true;
			// Accepts destination only if it starts with source and has at least one character
			// after the separator position. This keeps Substring(source.Length + 1) non-empty.
			return (destination.StartsWith(source) && destination.Length > source.Length + 1);
		}

		/// <summary>
		/// SortNodes.
		/// </summary>
		/// <param name="nodes">The nodes.</param>
		private void SortNodes(List<Node> nodes)
		{
			// List.Sort with no comparer uses Node's default comparison, applied at every level.
			nodes.Sort();

			foreach (var node in nodes)
			{
				if (node.Children.Count > 0)
					SortNodes(node.Children);
			}
		}

		/// <summary>
		/// PrepareNodes To Remove.
		/// </summary>
		/// <param name="nodes">The nodes.</param>
		private void PrepareNodesToRemove(List<Node> nodes)
		{
			foreach (var node in nodes)
			{
				node.RemoveMe = true;
				PrepareNodesToRemove(node.Children);
			}
		}

		/// <summary>
		/// Delete Nodes.
		/// </summary>
		/// <param name="nodes">The nodes.</param>
		private void DeleteNodes(List<Node> nodes)
		{
			if (nodes == null) return;

			// Iterates over a copy because nodes is modified inside the loop.
			foreach (var node in nodes.ToList())
			{
				if (node.RemoveMe)
					nodes.Remove(node);

				DeleteNodes(node.Children);
			}
		}

		/// <summary>
		/// Child Node To Row.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="rowType">Type of the row.</param>
		private void ChildNodeToRow(Node node, RowType rowType)
		{
			// Parent rows are read-only in the name column. Leaf rows show the stored user name.
			// Each row's visibility follows its Node, so collapsed branches stay hidden after a
			// refresh.
			int rowIndex = dataGridView.Rows.Add();
			DataGridViewRow row = dataGridView.Rows[rowIndex];
			row.Tag = new RowTag(rowType, node);
			row.HeaderCell.Value = node.Name;
			row.Cells[0].ReadOnly = true;
			row.Visible = node.Visible;

			if (node.Children == null)
				return;

			foreach (var childDataRow in node.Children)
			{
				if (childDataRow.Children.Count == 0)
				{
					// Add Original Name
					rowIndex = dataGridView.Rows.Add();
					row = dataGridView.Rows[rowIndex];
					row.HeaderCell.Value = childDataRow.Name;
					row.Tag = new RowTag(RowType.Child, childDataRow);
					row.Cells[0].Value = childDataRow.UserName;
					row.Visible = childDataRow.Visible;
				}
				else
				{
					ChildNodeToRow(childDataRow, RowType.Parent);
				}
			}
		}

		/// <summary>
		/// Add InnerNode.
		/// </summary>
		/// <param name="parent">The parent.</param>
		/// <param name="child">The child.</param>
		/// <param name="userName">The user name.</param>
		private void AddInnerNode(Node parent, string child, string userName)
		{
			// Splits on the first '.' and adds one tree level per segment. Example: "Power.Total"
			// adds or reuses node "Power", then leaf "Total" beneath it.
			int index = child.IndexOf('.');
			if (index != -1)
			{
				// Get Tag
				string firstPart = child.Substring(0, index);
				string remainingParts = child.Substring(index + 1);
				// Add child
				Node result = parent.Children.Where(n => n.Name == firstPart).FirstOrDefault();
				// If the user name repeats the same leading segment, that segment is stripped, so
				// the leaf receives only the remaining part.
				if (!string.IsNullOrEmpty(userName) && ContainsParent(firstPart, userName))
					userName = userName.Substring(firstPart.Length + 1);
				if (result != null)
				{
					result.RemoveMe = false;
					AddInnerNode(result, remainingParts, userName);
				}
				else
				{
					result = parent.Children.Where(n => n.Name == firstPart).FirstOrDefault();
					if (result == null)
					{
						result = new Node();
						result.Name = firstPart;
						// ParentName is the dotted path of the ancestors. Example: under "B" then
						// "P", a new node gets "B.P".
						result.ParentName = (string.IsNullOrEmpty(parent.ParentName) ? parent.Name : $"{parent.ParentName}.{parent.Name}");
						result.Level = parent.Level + 1;
						result.UserName = userName;
						// A new node is hidden when any ancestor is collapsed or hidden.
						result.Visible = parent.Visible && !parent.Collapsed;
						parent.Children.Add(result);
					}
					else
					{
						result.UserName = userName;
					}
					result.RemoveMe = false;
					AddInnerNode(result, remainingParts, userName);
				}
			}
			else
			{
				Node result = parent.Children.Where(n => n.Name == child).FirstOrDefault();
				if (result == null)
				{
					result = new Node();
					result.Name = child;
					result.ParentName = (string.IsNullOrEmpty(parent.ParentName) ? parent.Name : $"{parent.ParentName}.{parent.Name}");
					result.Level = parent.Level + 1;
					result.UserName = userName;
					result.Visible = parent.Visible && !parent.Collapsed;
					parent.Children.Add(result);
				}
				else
					result.UserName = userName;
				result.RemoveMe = false;
			}
		}

		/// <summary>
		/// Add Node.
		/// </summary>
		/// <param name="parent">The parent.</param>
		/// <param name="original">The original.</param>
		/// <param name="userName">The user name.</param>
		private void AddNode(Node parent, string original, string userName)
		{
			AddInnerNode(parent, original, userName);
		}

		/// <summary>
		/// Method called when user clicks the OK button.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event arguments.</param>
		private void OnOkClicked(object sender, EventArgs e)
		{
			ApplyChanges();
		}

		/// <summary>
		/// Method called when user clicks the Apply button.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event arguments.</param>
		private void OnApplyClicked(object sender, EventArgs e)
		{
			ApplyChanges();
		}

		/// <summary>
		/// Applies the changes.
		/// </summary>
		private void ApplyChanges()
		{
			Dictionary<string, string> expressionNames = [];
			// Collects (original, requested) full-name pairs that were held back because of a
			// conflict. They are only listed in the confirmation prompt.
			List<(string oldName, string newName)> duplicateList = [];

			if (_diagram == null) return;
			// From here on, every path must end with EndDeferDeploy or CancelDeploy. Returning
			// between them would leave the deployment deferred.
			Deployer.Instance.BeginDeferDeploy();

			// Determine expression list to replace
			for (int rowIndex = 0; rowIndex < dataGridView.RowCount; ++rowIndex)
			{
				DataGridViewRow dataGridViewRow = dataGridView.Rows[rowIndex];
				// Only child (leaf) rows carry an editable user name. Parent rows are skipped.
				if (dataGridViewRow.Tag is RowTag row && (dataGridViewRow.Tag as RowTag)?.Type == RowType.Child)
				{
					DataGridViewRowHeaderCell rowHeaderCell = dataGridViewRow.HeaderCell;
					if (rowHeaderCell != null)
					{
						DataGridViewTextBoxCell cell = dataGridViewRow.Cells[dgvcUserDefinedName.Index] as DataGridViewTextBoxCell;
						if (cell != null)
						{
							string originalTxt = rowHeaderCell.Value as string;
							if (!string.IsNullOrEmpty(originalTxt))
							{
								// The header shows only the last name segment. Prefixing
								// ParentName with a dot rebuilds the full name that
								// _availableDataProviders is searched by. Generic_Variables names
								// have no prefix.
								if (!string.IsNullOrEmpty(row.ParentName) && !string.Equals(row.ParentName, "Generic_Variables"))
									originalTxt = $"{row.ParentName}.{originalTxt}";

								string userTxt = cell.EditedFormattedValue as string;
								if (!string.IsNullOrEmpty(userTxt))
								{
									DataSrcManager.IDataManager dataSourceManager = new DataSrcManager.DataManager();
									// MakeValidName may rewrite userTxt in place. The group prefix
									// is added only after validation, so validation sees the bare
									// name. An empty result is stored as a cleared name.
									dataSourceManager.MakeValidName(ref userTxt, DataSrcManager.DataManagerValidateName.DM_VALIDATE_UNIQUE);
									if (!string.IsNullOrEmpty(userTxt) && !string.IsNullOrEmpty(row.ParentName) && !string.Equals(row.ParentName, "Generic_Variables"))
									{
										userTxt = $"{row.ParentName}.{userTxt}";
									}
								}

								// Rows whose rebuilt name matches no formula collected by
								// FillDataSourceList are dropped. For a repeated name, the last
								// row wins.
								var userFormula = _availableDataProviders.Where(p => p.OriginalName == originalTxt).FirstOrDefault();
								if (userFormula != null)
								{
									if (userFormula != null)
										expressionNames[originalTxt] = userTxt;
								}
							}
						}
					}
				}
			}

			var measurementPoints = _diagram.SortedMeasurementPoints;
			foreach (var measurementPoint in measurementPoints)
			{
				var measurementMethod = measurementPoint.MeasurementMethod;
				if (measurementMethod != null)
				{
					var userFormulas = measurementMethod.Formulas;
					if (userFormulas != null)
					{
						foreach (var userFormula in userFormulas)
						{
							if (userFormula == null) continue;
							if (string.IsNullOrEmpty(userFormula.OriginalName)) continue;
							if (!ContainsParent(measurementPoint.Identifier, userFormula.OriginalName)) continue;

							// Only formulas that had a row in the grid are touched. Formulas
							// without one keep their stored names.
							if (!expressionNames.ContainsKey(userFormula.OriginalName)) continue;

							string original = userFormula.OriginalName.Substring(measurementPoint.Identifier.Length + 1);
							string userName = expressionNames[userFormula.OriginalName];
							// Non-empty values in expressionNames carry the "Identifier." prefix
							// added above. This strips it back to the short form kept in
							// UserDefinedFormulaNames. An empty value stays empty.
							if (ContainsParent(measurementPoint.Identifier, userName))
								userName = userName.Substring(measurementPoint.Identifier.Length + 1);

							if (!string.IsNullOrEmpty(userName))
							{
								bool dup = HasDuplicate(measurementPoint.Identifier, measurementPoint.Identifier.Length + 1, original, userName, expressionNames, userFormulas, measurementPoint.UserDefinedFormulaNames);

								if (dup)
								{
									// A conflicting name that is already this formula's current
									// name is left alone and not reported.
									if (string.Equals(userFormula.UserDefinedName, $"{measurementPoint.Identifier}.{userName}"))
										continue;

									// A conflicting name is left out of the write-back below. The
									// pair is only listed for the confirmation prompt.
									duplicateList.Add((userFormula.OriginalName, $"{measurementPoint.Identifier}.{userName}"));
									continue;
								}
							}
							// An existing entry is updated even to an empty string, so a cleared
							// name stays in the dictionary as "". A new entry is added only for a
							// non-empty name.
							if (!string.IsNullOrEmpty(original))
							{
								if (measurementPoint.UserDefinedFormulaNames.ContainsKey(original))
								{
									if (!Equals(measurementPoint.UserDefinedFormulaNames[original], userName))
										measurementPoint.UserDefinedFormulaNames[original] = userName;
								}
								else if (!string.IsNullOrEmpty(userName))
									measurementPoint.UserDefinedFormulaNames.Add(original, userName);
							}
						}
					}
				}
			}
			var effBlocks = _diagram.EfficiencyBlocks;
			foreach (var effBlock in effBlocks)
			{
				var userFormulas = effBlock.Formulas;
				if (userFormulas != null)
				{
					foreach (var userFormula in userFormulas)
					{
						if (userFormula == null) continue;

						if (string.IsNullOrEmpty(userFormula.OriginalName)) continue;
						if (!ContainsParent(effBlock.Name, userFormula.OriginalName)) continue;

						if (!expressionNames.ContainsKey(userFormula.OriginalName)) continue;

						string original = userFormula.OriginalName.Substring(effBlock.Name.Length + 1);
						string userName = expressionNames[userFormula.OriginalName];
						if (ContainsParent(effBlock.Name, userName))
							userName = userName.Substring(effBlock.Name.Length + 1);

						if (!string.IsNullOrEmpty(userName))
						{
							bool dup = HasDuplicate(effBlock.Name, effBlock.Name.Length + 1, original, userName, expressionNames, userFormulas, effBlock.UserDefinedFormulaNames);

							if (dup)
							{
								if (string.Equals(userFormula.UserDefinedName, $"{effBlock.Name}.{userName}"))
									continue;

								duplicateList.Add((userFormula.OriginalName, $"{effBlock.Name}.{userName}"));
								continue;
							}
						}
						if (!string.IsNullOrEmpty(original))
						{
							if (effBlock.UserDefinedFormulaNames.ContainsKey(original))
							{
								if (!Equals(effBlock.UserDefinedFormulaNames[original], userName))
									effBlock.UserDefinedFormulaNames[original] = userName;
							}
							else if (!string.IsNullOrEmpty(userName))
								effBlock.UserDefinedFormulaNames.Add(original, userName);
						}
					}
				}
			}
			if (_diagram.Formulas != null)
			{
				foreach (KeyValuePair<string, IReadOnlyList<IPWFormulaOperation>> formulaList in _diagram.Formulas)
				{
					string parent = formulaList.Key;
					int parentLen = formulaList.Key.Length + 1;

					if (string.Equals(formulaList.Key, "Generic_Variables"))
					{
						parent = "";
						parentLen = 0;
					}
					if (!string.IsNullOrEmpty(formulaList.Key))
					{
						// Groups without an existing entry in _diagram.UserDefinedFormulaNames are
						// skipped. No new group dictionary is created here.
						if (_diagram.UserDefinedFormulaNames.ContainsKey(formulaList.Key))
						{
							var userList = _diagram.UserDefinedFormulaNames[formulaList.Key];
							// We need to add all the outputs created by the Measurement Point to a tree structure
							//   so we can prepend the correct expander and images.
							foreach (var userFormula in formulaList.Value)
							{
								if (userFormula == null) continue;

								if (string.IsNullOrEmpty(userFormula.OriginalName)) continue;
								if (!ContainsParent(parent, userFormula.OriginalName)) continue;
								if (!expressionNames.ContainsKey(userFormula.OriginalName)) continue;
								string original = userFormula.OriginalName.Substring(parentLen);
								string userName = expressionNames[userFormula.OriginalName];
								if (ContainsParent(parent, userName))
									userName = userName.Substring(parentLen);
								if (!string.IsNullOrEmpty(userName))
								{
									// With Generic_Variables, parent is empty and parentLen is 0,
									// so names are compared whole.
									bool dup = HasDuplicate(parent, parentLen, original, userName, expressionNames, formulaList.Value, userList);

									if (dup)
									{
										string fullUserName = string.IsNullOrEmpty(parent) ? userName : $"{parent}.{userName}";
										if (string.Equals(userFormula.UserDefinedName, fullUserName))
											continue;

										duplicateList.Add((userFormula.OriginalName, fullUserName));
										continue;
									}
								}
								if (!string.IsNullOrEmpty(original))
								{
									if (userList.ContainsKey(original))
									{
										if (!Equals(userList[original], userName))
											userList[original] = userName;
									}
									else if (!string.IsNullOrEmpty(userName))
										userList.Add(original, userName);
								}
							}
						}
					}
				}
			}

			// The dictionary writes above have already been made when this prompt appears.
			// Answering No only cancels the deferred deployment and keeps the dialog open.
			if (duplicateList.Count > 0)
			{
				// Tell user there is a potential for duplicates, user clicks yes to confirm or No to cancel
				StringBuilder builder = new();
				builder.AppendLine(Resources.IDS_USERVARIABLES_DUPLICATE_MESSAGE);
				builder.AppendLine();
				foreach (var pair in duplicateList)
				{
					builder.AppendLine($"{pair.oldName} -> {pair.newName}");
				}
				builder.AppendLine();
				var dlgResult = PerceptionMessageBox.Show(builder.ToString(), Resources.IDS_USERVARIABLES_CAPTION, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (dlgResult == DialogResult.No)
				{
					// btnOk has DialogResult.OK. Resetting the form's DialogResult to None stops
					// the OK click from closing the form.
					DialogResult = DialogResult.None;
					Deployer.Instance.CancelDeploy();
					return;
				}
			}

			Deployer.Instance.EndDeferDeploy(true);
			// Rebuilds the grid from the diagram so it shows the names as stored after deployment.
			FillDataSourceList();
		}


		/// <summary>
		/// Reports whether userName would collide with another name in the same group (key). The
		/// first check looks for another row in this pass asking for the same full name. The second
		/// looks for an already stored user name held by a different original. The third looks for
		/// an original name in the group equal to userName whose own row is not being renamed away
		/// (no entry, or an empty one). keyLen must be key.Length + 1, or 0 when key is empty.
		/// </summary>
		private bool HasDuplicate(string key, int keyLen, string original, string userName, Dictionary<string, string> namesMap, IReadOnlyList<IPWFormulaOperation> formulas, ObservableDictionary<string, string> userDefinedFormulaNames)
		{
			// namesMap holds full names on both sides, so they are compared with the "key."
			// prefix. Example: if "B.a" and "B.b" are both renamed to "B.x", checking "a" finds
			// the "B.b" entry. Checking "b" finds "B.a", so both are reported.
			string fullUserName = string.IsNullOrEmpty(key) ? userName : $"{key}.{userName}";
			string fullOriginal = string.IsNullOrEmpty(key) ? original : $"{key}.{original}";
			string keyResult = namesMap.FirstOrDefault(v => string.Equals(v.Value, fullUserName) && !string.Equals(v.Key, fullOriginal)).Key;
			if (!string.IsNullOrEmpty(keyResult))
				return true;

			// The stored dictionary is keyed and valued by short names without the group prefix.
			// An entry for this same original is not a conflict.
			keyResult = userDefinedFormulaNames.FirstOrDefault(x => string.Equals(x.Value, userName)).Key;
			if (!string.IsNullOrEmpty(keyResult) && !string.Equals(keyResult, original))
				return true;

			// if namesMap doesn't contain a pair, then try the FormulaList for a formula with the same userName
			IPWFormulaOperation pwFormula = null;
			// Example: renaming "B.v" to "i" conflicts with formula "B.i" unless "B.i" is itself
			// being renamed to something non-empty in this pass.
			foreach (var userFormula in formulas)
			{
				if (userFormula == null) continue;

				if (string.IsNullOrEmpty(userFormula.OriginalName)) continue;
				if (!ContainsParent(key, userFormula.OriginalName)) continue;
				string original2 = userFormula.OriginalName.Substring(keyLen);
				if (string.Equals(userName, original2))
				{
					pwFormula = userFormula;
					break;
				}
			}
			if (pwFormula != null && !string.IsNullOrEmpty(pwFormula.OriginalName))
			{
				if (!namesMap.ContainsKey(pwFormula.OriginalName) || string.IsNullOrEmpty(namesMap[pwFormula.OriginalName]))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Deletes the selected cells.
		/// </summary>
		/// <param name="sender">DataGridVew object.</param>
		/// <param name="e">Event arguments.</param>
		private void DataGridView_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Delete)
			{
				DoClearSelectedCells();
				// Marked handled so the Delete key does not go on to the grid's default handling.
				e.Handled = true;
			}
		}

		/// <summary>
		/// Method called when the delete key is depressed.
		/// </summary>
		private void DoClearSelectedCells()
		{
			if (dataGridView.SelectedCells == null) return;
			var userFormulaNames = new List<DataGridViewCell>(); // can be empty on start ...

			foreach (DataGridViewCell cell in dataGridView.SelectedCells)
			{
				// Only editable text cells with a value count. Read-only parent cells are never
				// cleared.
				if (cell is DataGridViewTextBoxCell textBoxCell && !textBoxCell.ReadOnly)
				{
					string userTxt = textBoxCell.EditedFormattedValue as string;
					if (!string.IsNullOrEmpty(userTxt))
						userFormulaNames.Add(textBoxCell);
				}
			}

			if (userFormulaNames.Count > 0)
			{
				DialogResult dlgResult = PerceptionMessageBox.Show(Resources.IDS_USERVARIABLES_DELETE_MESSAGE, Resources.IDS_USERVARIABLES_CAPTION, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (dlgResult == DialogResult.No) return;
				foreach (DataGridViewCell cell in userFormulaNames)
				{
					// Only the grid cell is cleared. The stored name changes when ApplyChanges
					// reads EditedFormattedValue.
					cell.Value = string.Empty;
				}
				dataGridView.Invalidate();
			}
		}

		/// <summary>
		/// Start modifying the cell background color.
		/// </summary>
		/// <param name="sender">DataGridVew object.</param>
		/// <param name="e">Event arguments.</param>
		private void DataGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			DataGridViewRow dataGridViewRow = dataGridView.Rows[e.RowIndex];
			DataGridViewCell dataGridViewCell = dataGridViewRow.Cells[e.ColumnIndex];

			dataGridViewCell.Style.BackColor = Color.White;
		}

		/// <summary>
		/// On leaving the cell, set the background color back to SELDAVIK_LIGHT_BLUE.
		/// </summary>
		/// <param name="sender">DataGridVew object.</param>
		/// <param name="e">Event arguments.</param>
		private void DataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			DataGridViewRow dataGridViewRow = dataGridView.Rows[e.RowIndex];
			DataGridViewCell dataGridViewCell = dataGridViewRow.Cells[e.ColumnIndex];

			// Return the cell to its original color,....
			dataGridViewCell.Style.BackColor = ColorHelper.SELDAVIK_LIGHT_BLUE;
		}

		/// <summary>
		/// Gets the border pen.
		/// </summary>
		/// <value>The border pen.</value>
		private Pen BorderPen
		{
			get
			{
				// Created once from GridColor. A later change to GridColor does not reach this
				// pen.
				_borderPen ??= new Pen(dataGridView.GridColor);

				return _borderPen ?? Pens.Gray;
			}
		}

		/// <summary>
		/// Gets the column header back brush.
		/// </summary>
		/// <param name="e">The <see cref="DataGridViewCellPaintingEventArgs">DataGridViewCellPaintingEventArgs</see> instance containing the event data.</param>
		/// <returns>Brush.</returns>
		private Brush GetColumnHeaderBackBrush(DataGridViewCellPaintingEventArgs e)
		{
			return new SolidBrush(GetColumnHeaderBackColor(e));
		}

		/// <summary>
		/// Gets the column header back color.
		/// </summary>
		/// <param name="e">The <see cref="DataGridViewCellPaintingEventArgs">DataGridViewCellPaintingEventArgs</see> instance containing the event data.</param>
		/// <returns>Color.</returns>
		private Color GetColumnHeaderBackColor(DataGridViewCellPaintingEventArgs e)
		{
			// Using selected styles?
			return ((e.State & DataGridViewElementStates.Selected) != DataGridViewElementStates.Selected) ? e.CellStyle.BackColor : e.CellStyle.SelectionBackColor;
		}

		/// <summary>
		/// Gets the color of the column header fore.
		/// </summary>
		/// <param name="e">The <see cref="DataGridViewCellPaintingEventArgs">DataGridViewCellPaintingEventArgs</see> instance containing the event data.</param>
		/// <returns>Color.</returns>
		private Color GetColumnHeaderForeColor(DataGridViewCellPaintingEventArgs e)
		{
			return ((e.State & DataGridViewElementStates.Selected) != DataGridViewElementStates.Selected) ? e.CellStyle.ForeColor : e.CellStyle.SelectionForeColor;
		}

		/// <summary>
		/// Gets the row header back brush.
		/// </summary>
		/// <param name="e">The <see cref="DataGridViewCellPaintingEventArgs">DataGridViewCellPaintingEventArgs</see> instance containing the event data.</param>
		/// <returns>Brush.</returns>
		private Brush GetRowHeaderBackBrush(DataGridViewCellPaintingEventArgs e)
		{
			return new SolidBrush(GetRowHeaderBackColor(e));
		}

		/// <summary>
		/// Gets the color of the row header back.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		/// <returns>Color.</returns>
		private Color GetRowHeaderBackColor(DataGridViewCellPaintingEventArgs e)
		{
			return ((e.State & DataGridViewElementStates.Selected) != DataGridViewElementStates.Selected) ? e.CellStyle.BackColor : e.CellStyle.SelectionBackColor;
		}

		/// <summary>
		/// Gets the color of the row header fore.
		/// </summary>
		/// <param name="e">The <see cref="DataGridViewCellPaintingEventArgs">DataGridViewCellPaintingEventArgs</see> instance containing the event data.</param>
		/// <returns>Color.</returns>
		private Color GetRowHeaderForeColor(DataGridViewCellPaintingEventArgs e)
		{
			return ((e.State & DataGridViewElementStates.Selected) != DataGridViewElementStates.Selected) ? e.CellStyle.ForeColor : e.CellStyle.SelectionForeColor;
		}
		/// <summary>
		/// Gets the cell back brush.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		/// <returns>Brush.</returns>
		private Brush GetCellBackBrush(DataGridViewCellPaintingEventArgs e)
		{
			return new SolidBrush(GetCellBackColor(e));
		}

		/// <summary>
		/// Gets the color of the cell back.
		/// </summary>
		/// <param name="e">The <see cref="DataGridViewCellPaintingEventArgs">DataGridViewCellPaintingEventArgs</see> instance containing the event data.</param>
		/// <returns>Color.</returns>
		private Color GetCellBackColor(DataGridViewCellPaintingEventArgs e)
		{
			return ((e.State & DataGridViewElementStates.Selected) != DataGridViewElementStates.Selected) ? e.CellStyle.BackColor : e.CellStyle.SelectionBackColor;
		}

		/// <summary>
		/// Gets the read only cell back color.
		/// </summary>
		/// <param name="e">The <see cref="DataGridViewCellPaintingEventArgs">DataGridViewCellPaintingEventArgs</see> instance containing the event data.</param>
		/// <returns>Color.</returns>
		private Color GetReadOnlyCellBackColor(DataGridViewCellPaintingEventArgs e)
		{
			return ((e.State & DataGridViewElementStates.Selected) != DataGridViewElementStates.Selected) ? ColorHelper.SELDAVIK_NEUTRAL_GRAY : e.CellStyle.SelectionBackColor;
		}

		/// <summary>
		/// Gets the cell fore color.
		/// </summary>
		/// <param name="cell">The cell.</param>
		/// <returns>Color.</returns>
		private Color GetCellForeColor(DataGridViewCell cell)
		{
			return cell.ReadOnly ? SystemColors.GrayText : (cell.Style.ForeColor.IsEmpty ? cell.DataGridView.Rows[cell.RowIndex].DefaultCellStyle.ForeColor : cell.Style.ForeColor);
		}

		/// <summary>
		/// Paints the x column.
		/// </summary>
		/// <param name="e">Paint event arguments.</param>
		/// <param name="memGraphics">The <see cref="Graphics">Graphics</see>associated with bitmap.</param>
		private void PaintSourceCell(DataGridViewCellPaintingEventArgs e, Graphics memGraphics)
		{
			e.Handled = true;
			Rectangle bounds = new Rectangle(0, 0, e.CellBounds.Width, e.CellBounds.Height);
			Rectangle bounds2 = new Rectangle(0, 0, e.CellBounds.Width - 1, e.CellBounds.Height - 1);
			using (Brush brush = new LinearGradientBrush(e.CellBounds, ColorHelper.SELDAVIK_NAVY_BLUE, ColorHelper.SELDAVIK_MACHINE_BLUE, LinearGradientMode.Vertical))
			{
				memGraphics.FillRectangle(brush, bounds);
			}
			memGraphics.DrawRectangle(BorderPen, bounds2);

			using Bitmap memImage = new(e.CellBounds.Width, e.CellBounds.Height);
			using (Graphics memImageGraphics = Graphics.FromImage(memImage))
			{
				memImageGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
				// Draw the text using GDI text renderer for optimal rendering.
				const TextFormatFlags flags = TextFormatFlags.HorizontalCenter
					| TextFormatFlags.NoPrefix
					| TextFormatFlags.VerticalCenter
					| TextFormatFlags.WordBreak;

				TextRenderer.DrawText(memImageGraphics, Resources.IDS_VARIABLE_RENAME_GRID_TOPLEFT, e.CellStyle.Font, bounds, Color.White, Color.Transparent, flags);
				memGraphics.DrawImage(memImage, bounds);
			}
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Paints the column header.
		/// </summary>
		/// <param name="e">Paint event arguments.</param>
		/// <param name="memGraphics">The <see cref="Graphics">Graphics</see>associated with bitmap.</param>
		private void PaintColumnHeader(DataGridViewCellPaintingEventArgs e, Graphics memGraphics)
		{
			e.Handled = true;

			Rectangle bounds = new Rectangle(0, 0, e.CellBounds.Width, e.CellBounds.Height);
			// x = -1 puts the left edge outside the bitmap, so the left border line is not drawn.
			Rectangle bounds2 = new Rectangle(-1, 0, e.CellBounds.Width, e.CellBounds.Height - 1);

			if (e.ColumnIndex >= dataGridView.ColumnCount)
			{
				memGraphics.FillRectangle(SystemBrushes.Control, bounds);
				memGraphics.DrawRectangle(BorderPen, bounds2);
			}
			else
			{
				using (Brush brush = GetColumnHeaderBackBrush(e))
				{
					memGraphics.FillRectangle(brush, bounds);
				}
				memGraphics.DrawRectangle(BorderPen, bounds2);

				// Draw the text on the background
				if (e.FormattedValue != null)
				{
					bounds.Inflate(-2, 0);
					const TextFormatFlags flags =
							TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;
					TextRenderer.DrawText(memGraphics, e.FormattedValue.ToString().Trim(), e.CellStyle.Font, bounds, GetColumnHeaderForeColor(e),
						GetColumnHeaderBackColor(e), flags);
				}
			}
		}
		//---------------------------------------------------------------------------
		/// <summary>
		/// Draws the small + or - within the row header.
		/// </summary>
		/// <param name="e">Paint event arugments.</param>
		/// <param name="memGraphics">The <see cref="Graphics">Graphics</see>associated with bitmap.</param>
		private void PaintRowHeader(DataGridViewCellPaintingEventArgs e, Graphics memGraphics)
		{
			e.Handled = true;
			Rectangle bounds = new Rectangle(0, 0, e.CellBounds.Width, e.CellBounds.Height);
			// y = -1 puts the top edge outside the bitmap, so the top border line is not drawn.
			Rectangle bounds2 = new Rectangle(0, -1, e.CellBounds.Width - 1, e.CellBounds.Height);

			using (Brush brush = GetRowHeaderBackBrush(e))
			{
				memGraphics.FillRectangle(brush, bounds);
			}
			memGraphics.DrawRectangle(BorderPen, bounds2);

			const int indentWidth = 13;

			// The background and border are already drawn when the row index is out of range.
			if (e.RowIndex >= dataGridView.RowCount) return;
			// (GetRowIndent * IndentWidth) = 0 for parent, 13 for level 1, 26 for level 2..
			int left = (GetRowIndent(e.RowIndex) * indentWidth) + 3;
			Image image = GetLevelIcon(e.RowIndex);
			if (image != null)
			{
				using (image)
				{
					// Same geometry as the hit test in MouseInRowHeaderExpand.
					Rectangle imageRectangle = new Rectangle(left - 10, (e.CellBounds.Height - image.Height) / 2, image.Width, image.Height);
					memGraphics.DrawImage(image, imageRectangle);
					// Header text for parent rows starts half an icon width after left.
					left += image.Width / 2;
				}
			}
			else
			{
				// Draw UserDefinedVariable's Image.
				image = Resources.User_Variable_24x24;
				if (image != null)
				{
					// Where to draw in Y on a 24 high cell.
					Rectangle imageRectangle = new Rectangle(left, (e.CellBounds.Height - 16) / 2, 16, 16);
					memGraphics.DrawImage(image, imageRectangle);
					left += 20; // 16+4 = image width + padding
				}
			}
			if (image != null)
			{
				image.Dispose();
			}

			// Draw the text on the background
			if (e.FormattedValue != null)
			{
				int width = left;

				Rectangle rowHeaderBounds = new Rectangle(width, bounds.Top, bounds.Width - width, bounds.Height);

				const TextFormatFlags flags =
						TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter;

				// Draw the text with cleartype
				string text = e.FormattedValue.ToString().Trim();
				TextRenderer.DrawText(memGraphics, text, e.CellStyle.Font, rowHeaderBounds, GetRowHeaderForeColor(e), GetRowHeaderBackColor(e), flags);
			}
		}
		//---------------------------------------------------------------------------
		/// <summary>
		/// Paints the cell.
		/// </summary>
		/// <param name="e">Paint event arugments.</param>
		/// <param name="memGraphics">The <see cref="Graphics">Graphics</see>associated with bitmap.</param>
		private void PaintCell(DataGridViewCellPaintingEventArgs e, Graphics memGraphics)
		{
			if (e.ColumnIndex >= dataGridView.ColumnCount)
			{
				PaintImageInCell(e, memGraphics, Resources.SPREADSHEET_MISC_NA_GRAY);
				return;
			}

			DataGridViewRow dataGridViewRow = dataGridView.Rows[e.RowIndex];
			DataGridViewTextBoxCell dataGridViewTextBoxCell = dataGridViewRow.Cells[e.ColumnIndex] as DataGridViewTextBoxCell;
			if (dataGridViewTextBoxCell == null || dataGridViewRow.Tag == null)
			{
				if (!dataGridViewTextBoxCell.ReadOnly)
					dataGridViewTextBoxCell.ReadOnly = true;
			}
			// We need to make sure all read only cells are dimmed.
			if (dataGridViewTextBoxCell.ReadOnly)
			{
				// Handled stays false here, so the grid draws the cell itself using this back
				// color.
				e.CellStyle.BackColor = GetReadOnlyCellBackColor(e);
			}
		}
		//---------------------------------------------------------------------------
		/// <summary>
		/// Paints the image in cell.
		/// </summary>
		/// <param name="e">Paint event arguments.</param>
		/// <param name="memGraphics">The <see cref="Graphics">Graphics</see>associated with bitmap.</param>
		/// <param name="image">The image.</param>
		private void PaintImageInCell(DataGridViewCellPaintingEventArgs e, Graphics memGraphics, Image image)
		{
			e.Handled = true;
			Rectangle bounds = new Rectangle(0, 0, e.CellBounds.Width, e.CellBounds.Height);
			Rectangle bounds2 = bounds;
			bounds2.Offset(-1, -1);
			DataGridViewCell gridViewCell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
			using (Brush brush = GetCellBackBrush(e))
			{
				memGraphics.FillRectangle(brush, bounds);
			}
			memGraphics.DrawRectangle(BorderPen, bounds2);
			memGraphics.DrawImage(image,
				new Rectangle((e.CellBounds.Width - image.Width) / 2, (e.CellBounds.Height - image.Height) / 2, image.Width, image.Height));
		}
		//---------------------------------------------------------------------------
		/// <summary>
		/// Returns the icon that should be displayed beside each parent row.
		/// </summary>
		/// <param name="rowIndex">Index of the row.</param>
		/// <returns>Bitmap.</returns>
		private Bitmap GetLevelIcon(int rowIndex)
		{
			if (rowIndex < 0) return null;
			if (rowIndex > dataGridView.RowCount) return null;

			DataGridViewRow dataGridViewRow = dataGridView.Rows[rowIndex];
			if (dataGridViewRow.Tag is RowTag && (dataGridViewRow.Tag as RowTag)?.Type == RowType.Child)
				return null;

			bool collapsed = IsRowExpanded(dataGridViewRow);
			// IsRowExpanded returns true for an expanded parent, so the expanded icon is shown
			// then.
			return !collapsed ? Resources.Collapsed_32x32 : Resources.Expanded_32x32;
		}
		//---------------------------------------------------------------------------
		/// <summary>
		/// Returns number of indents for current row.
		/// </summary>
		/// <param name="rowIndex">Index of the row.</param>
		/// <returns>Integer.</returns>
		private int GetRowIndent(int rowIndex)
		{
			if (rowIndex >= 0 && rowIndex < dataGridView.RowCount)
			{
				DataGridViewRow dataGridViewRow = dataGridView.Rows[rowIndex];
				if (dataGridViewRow.Tag is RowTag rowTag)
				{
					// Row indent is the tree level plus 2.
					return rowTag.Level + 2;
				}
			}
			return 0;
		}
		/// <summary>
		/// Check to see if the user has expanded or collapsed the row.
		/// </summary>
		/// <param name="dataGridViewRow">Specified row.</param>
		/// <returns>True if row is expanded.</returns>
		private bool IsRowExpanded(DataGridViewRow dataGridViewRow)
		{
			// See if Parent Node is Expanded or Collapsed.
			int index = dataGridViewRow.Index + 1;
			// Scans forward for the first tagged row at the same or a shallower level. That row
			// ends the parent's block.
			int totalRows = dataGridView.RowCount;

			if (dataGridViewRow.Tag is RowTag parentRow && (dataGridViewRow.Tag as RowTag).Type == RowType.Parent)
			{
				// Look forward finding a Node, unit................................[RowType.Parent] or is unit at a lower level.
				for (int i = index; i < totalRows; i++)
				{
					DataGridViewRow dgvRow = dataGridView.Rows[i];
					if (dgvRow.Tag is RowTag rowTag && (dgvRow.Tag as RowTag).Level <= parentRow.Level)
					{
						totalRows = i;
						break;
					}
				}
			}
			else
			{
				return false;
			}

			// If there is a row below it, and that row is visiable, then they hit the low-level expand/collapse button ('+' or '-').
			if (index < totalRows)
			{
				// The block's first row being visible means the parent is shown expanded.
				DataGridViewRow nextRow = dataGridView.Rows[index];
				return nextRow.Visible;
			}
			// A parent with no rows in its block counts as expanded.
			return true;
		}
		/// <summary>
		/// Gets the index of the next parent.
		/// </summary>
		/// <param name="dataGridViewRow">The <see cref="DataGridViewRow">DataGridViewRow</see> instance containing the event data.</param>
		/// <returns>Integer.</returns>
		private int GetNextParentIndex(DataGridViewRow dataGridViewRow)
		{
			// See if Parent Node is Expanded or Collapsed.
			int index = dataGridViewRow.Index + 1;
			// Returns the exclusive end of the row's block, or RowCount if the block runs to the
			// end. Example: a level-0 parent at row 5, deeper rows 6 to 9 and a level-0 row at 10
			// give 10.
			int totalRows = dataGridView.RowCount;

			if (dataGridViewRow.Tag is RowTag parentRow && (dataGridViewRow.Tag as RowTag).Type == RowType.Parent)
			{
				// Look forward finding a Node, unit................................[RowType.Parent] or is unit at a lower level.
				for (int i = index; i < totalRows; i++)
				{
					DataGridViewRow dgvRow = dataGridView.Rows[i];
					if (dgvRow.Tag is RowTag rowTag && (dgvRow.Tag as RowTag).Level <= parentRow.Level)
					{
						totalRows = i;
						break;
					}
				}
			}
			return totalRows;
		}
		/// <summary>
		/// Sets the Specified row collapsed or expanded depending upon designation.
		/// </summary>
		/// <param name="dataGridViewRow">The <see cref="DataGridViewRow">DataGridViewRow</see> instance containing the event data.</param>
		/// <param name="expand">True is the parent should be expanded.</param>
		private void SetRowExpanded(DataGridViewRow dataGridViewRow, bool expand)
		{
			// NOTE:  Inner Expanding/Collapsing could take forever, so we should determine
			//        if we have already been to this node by other means.
			RowTag node = dataGridViewRow.Tag as RowTag;
			// Remembers which parents the user collapsed, so expanding an ancestor later does not
			// reopen them.
			if (expand)
				_collapsedClicked.Remove(node);
			else if (!_collapsedClicked.Contains(node))
				_collapsedClicked.Add(node);

			RowTag rowTag = dataGridViewRow.Tag as RowTag;
			// Stored on the Node as well, so nodes added on the next refresh start hidden under
			// it.
			if (rowTag != null)
				rowTag.Node.Collapsed = !expand;

			int lowRow = dataGridViewRow.Index + 1;
			int highRow = GetNextParentIndex(dataGridViewRow);

			SetExpand(lowRow, highRow, expand);

		}
		/// <summary>
		/// Sets the expand for all rows.
		/// </summary>
		/// <param name="startIndex">Index of the start.</param>
		/// <param name="endIndex">Index of the end.</param>
		/// <param name="expand">expand rows.</param>
		private void SetExpand(int startIndex, int endIndex, bool expand)
		{
			// When expanding, a remembered collapsed descendant becomes visible itself. Its own
			// block up to endingClickIndex is skipped and stays hidden. Collapsing hides every row
			// in the range.
			bool turnCollapsedOn = false;
			int endingClickIndex = endIndex;
			for (int i = startIndex; i < endIndex; i++)
			{
				DataGridViewRow dataGridViewRow = dataGridView.Rows[i];
				if (expand)
				{
					if (turnCollapsedOn)
					{
						if (dataGridViewRow.Index < endingClickIndex) continue;
					}
					RowTag collapseRowTag = dataGridViewRow.Tag as RowTag;
					if (_collapsedClicked.Contains(collapseRowTag))
					{
						// Row was previously collapsed, then expanded... re-collapse it
						//   and turn collapse on until endindClickIndex.
						turnCollapsedOn = _collapsedClicked.Contains(collapseRowTag);
						endingClickIndex = GetNextParentIndex(dataGridViewRow);
					}
				}
				// Node.Visible is kept in step so the next FillDataSourceList restores the same
				// visibility.
				dataGridViewRow.Visible = expand;
				RowTag rowTag = dataGridViewRow.Tag as RowTag;
				if (rowTag != null)
					rowTag.Node.Visible = expand;
			}
		}
	}
}
