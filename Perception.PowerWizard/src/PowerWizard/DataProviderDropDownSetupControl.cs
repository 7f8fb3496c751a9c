/*
 * Shows data providers as a checkable tree, grouped into folders by their backslash-separated
 * group names, and writes check changes back into the setup's selected-provider collection.
 * InitSettings detaches the check handler, rebuilds the tree from the available and selected
 * providers, sizes the control to fit the expanded tree, applies the read-only state, and then
 * reattaches the handler. The setup and source objects are held from construction until the
 * control is disposed. Subclasses can replace the provider list, the removal rule, the read-only
 * handling and the event hooks.
 */
using Perception.Controls.Extended_Controls;
using Perception.Controls.Generic;
using Perception.Core;
using Perception.Core.Extensions;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
	// ReSharper disable once InconsistentNaming
	internal partial class DataProviderDropDownSetupControl : BaseDropDownControl, IRestrictions
	{
		/// <summary>
		/// Both references are cleared on dispose. While they are null, SetupDataSources builds an
		/// empty tree and the check handler does nothing.
		/// </summary>
		private IPWDataProvidersSetup _dataProvidersSetup;
		private IPWDataProvidersSource _dataProvidersSource;
		private RestrictionsType m_Restrictions;
		
		/// <summary>
		/// With no setup, SetupDataSources returns at its first check, so the tree stays empty.
		/// </summary>
		public DataProviderDropDownSetupControl()
			: this(null, null)
		{

		}

		public DataProviderDropDownSetupControl(IPWDataProvidersSetup dataProvidersSetup, IPWDataProvidersSource dataProvidersSource)
		{
			InitializeComponent();
			_dataProvidersSetup = dataProvidersSetup;
			_dataProvidersSource = dataProvidersSource;
			Disposed += OnDisposed;
		}

		private void OnDisposed(object sender, EventArgs e)
		{
			UnhookUIControls();
			_dataProvidersSetup = null;
			_dataProvidersSource = null;
		}

		protected override void InitSettings()
		{
			base.InitSettings();
			// The handler is detached first so that any check changes made while the tree is
			// rebuilt are not written back to the selected providers.
			UnhookUIControls();
			SetupDataSources(_dataProvidersSetup, _dataProvidersSource);
			HookUIControls();
		}

		/// <summary>
		/// Returns null when there is no source. The tree then shows only the selected providers
		/// that are unavailable.
		/// </summary>
		protected virtual IReadOnlyList<IPWDataProvider> GetAvailableDataProviders(IPWDataProvidersSource dataProvidersSource)
		{
			if (dataProvidersSource == null)
			{
				return null;
			}

			return dataProvidersSource.AvailableAsyncDataProviders;
		}

		protected virtual void RemoveItem(RangeObservableCollection<IPWDataProvider> dataProviders, IPWDataProvider dataProvider)
		{
			if (dataProvider != null && dataProviders != null)
			{
				// Removal matches by ID, so every entry with that ID is removed, even a different
				// instance.
				dataProviders.RemoveAll(s => s.ID == dataProvider.ID);
			}
		}

		private void SetupDataSources(IPWDataProvidersSetup dataProvidersSetup, IPWDataProvidersSource dataProvidersSource)
		{
			tvDataSources.Nodes.Clear();

			// Without a selection collection the tree stays empty, and the resizing and read-only
			// steps below are skipped.
			var selectedDataProviders = dataProvidersSetup?.SelectedDataProviders?.ReadOnlyCollection;
			if (selectedDataProviders == null)
			{
				return;
			}

			// The dictionaries are keyed by provider ID. TryAdd keeps the first entry for a
			// duplicate ID, and under Parallel.ForEach which duplicate comes first is not fixed.
			// Concurrent dictionaries are used because the loops add from several threads.
			var dicAvailableDataProviders = new ConcurrentDictionary<string, Tuple<string, IPWDataProvider>>();
			var dicSelectedDataProviders = new ConcurrentDictionary<string, Tuple<string, IPWDataProvider>>();
			List<string> alreadyIncluded = new List<string>();
			SortedDictionary<string, List<TreeNode>> dataModelsAndTheirTreeNodes = new SortedDictionary<string, List<TreeNode>>();

			#region IndividualThread
			// The loops below rely on both dictionaries being complete once this call returns.
			// Their enumeration order is undefined, but the sorted group dictionary and SortItems
			// restore a fixed order.
			Task.Factory.StartInMtaAndWait(() =>
			{
				var availableDataProviders = GetAvailableDataProviders(dataProvidersSource);
				if (availableDataProviders == null)
				{
					return;
				}

				Parallel.ForEach(availableDataProviders, dataProvider =>
				{
					var tuple = new Tuple<string, IPWDataProvider>(dataProvider.Name, dataProvider);
					dicAvailableDataProviders.TryAdd(dataProvider.ID, tuple);
				});

				Parallel.ForEach(selectedDataProviders, dataProvider =>
				{
					var tuple = new Tuple<string, IPWDataProvider>(dataProvider.Name, dataProvider);
					dicSelectedDataProviders.TryAdd(dataProvider.ID, tuple);
				});
			});
			#endregion

			foreach (var itAvailableDataProvider in dicAvailableDataProviders)
			{
				var dataProviderId = itAvailableDataProvider.Key;
				var tuple = itAvailableDataProvider.Value;
				var dataProviderName = tuple.Item1;
				var dataProvider = tuple.Item2;
				var dataProviderRenameId = (dataProvider as IPWRenameIdProvider)?.ID;

				// A provider is skipped if its ID, or its rename ID, was already added. Only plain
				// IDs go into the list, so a rename ID matches only when it equals an earlier
				// provider's ID.
				if (!alreadyIncluded.Contains(dataProviderId) && !alreadyIncluded.Contains(dataProviderRenameId))
				{
					var node = new TreeNode(dataProviderName);
					// A node is checked when the ID is selected, or when any selected provider has
					// the same name. For example, available "A" with ID x is checked if the
					// selected entry with ID y is also named "A".
					node.Checked = dicSelectedDataProviders.ContainsKey(dataProviderId) ||
					               dicSelectedDataProviders.Values.Any(item => item.Item1 == dataProviderName);
					node.Tag = dataProvider;

					var dataModelName = dataProvider.GroupName;
					// GroupName must not be null, because SortedDictionary rejects null keys.
					if (!dataModelsAndTheirTreeNodes.ContainsKey(dataModelName))
					{
						dataModelsAndTheirTreeNodes.Add(dataModelName,new List<TreeNode>());
					}

					dataModelsAndTheirTreeNodes[dataModelName].Add(node);

					alreadyIncluded.Add(dataProviderId);
				}
			}

			/* Process for selected data providers that can't be found... */
			foreach (var dataProviderIt in dicSelectedDataProviders)
			{
				var dataProviderId = dataProviderIt.Key;
				var tuple = dataProviderIt.Value;
				var dataProviderName = tuple.Item1;
				var dataProvider = tuple.Item2;
				var dataProviderRenameId = (dataProvider as IPWRenameIdProvider)?.ID;

				// Adds selected providers that were not matched above, except SpecialDataProvider,
				// labelled with their ID and always checked, so the selection is still visible.
				if (!alreadyIncluded.Contains(dataProviderId) && !alreadyIncluded.Contains(dataProviderRenameId) && !(dataProvider is SpecialDataProvider))
				{
					var text = string.Format(Resources.IDS_DATAPROVIDER_UNAVAILABLE, dataProviderId);
					var node = new TreeNode(text);
					node.Checked = true;
					node.Tag = dataProvider;

					var dataModelName = dataProvider.GroupName;
					if (!dataModelsAndTheirTreeNodes.ContainsKey(dataModelName))
					{
						dataModelsAndTheirTreeNodes.Add(dataModelName, new List<TreeNode>());
					}

					dataModelsAndTheirTreeNodes[dataModelName].Add(node);

					alreadyIncluded.Add(dataProviderId);
				}
			}

			#region ProcessModelsAndNodes

			// Groups come out in sorted order, so neighbouring groups share path prefixes.
			// beforeTreeNode tracks the deepest folder node of the previous group. For example,
			// after "A\B", the group "A\C" shares one part. The code climbs 2−1=1 level from B to
			// A, adds C under A, and puts the providers under C.
			string beforeGroupName = null;
			TreeNode beforeTreeNode = null;
			foreach(var item in dataModelsAndTheirTreeNodes)
			{
				string dataModelName = item.Key;
				string[] partsOfModelName = dataModelName.Split('\\');

				// This branch runs only for the first group and builds its whole folder chain.
				// Because beforeGroupName then equals the key, the same iteration continues into
				// the equal-name branch below.
				if(beforeGroupName == null && beforeTreeNode == null)
				{
					foreach(var part in partsOfModelName)
					{
						TreeNode node = new TreeNode(part);
						if(beforeTreeNode == null)
						{
							tvDataSources.Nodes.Add(node);
						}
						else
						{
							beforeTreeNode.Nodes.Add(node);
						}

						beforeTreeNode = node;
					}

					beforeGroupName = dataModelName;
				}

				if(string.Equals(beforeGroupName, dataModelName))
				{
					/* The same group name, no more nodes needed, just copy the tree nodes over... */
					TreeNode[] sortedTreeNodes = SortItems(item.Value.ToArray());
					beforeTreeNode.Nodes.AddRange(sortedTreeNodes);
				}
				else
				{
					/* more complicated processing needed */
					string[] beforePartsOfModelName = beforeGroupName.Split('\\');
					int index = 0;
					var samePart = new List<string>();
					// Counts the leading path parts shared with the previous group.
					for(; index < beforePartsOfModelName.Length && index < partsOfModelName.Length && string.Equals(beforePartsOfModelName[index], partsOfModelName[index]); index++)
					{
						samePart.Add(beforePartsOfModelName[index]);
					}

					// Climbs out of each part that is not shared. With no shared parts, the walk
					// reaches null, and the next part becomes a new root node.
					for(int count = 0; count < (beforePartsOfModelName.Length - index); count++)
					{
						beforeTreeNode = beforeTreeNode.Parent;
					}

					IEnumerable<string> partNames = partsOfModelName.Skip(index);

					foreach(string partName in partNames)
					{
						TreeNode node = new TreeNode(partName);
						if(beforeTreeNode == null)
						{
							tvDataSources.Nodes.Add(node);
						}
						else
						{
							beforeTreeNode.Nodes.Add(node);
						}

						beforeTreeNode = node;
					}

					TreeNode[] sortedTreeNodes = SortItems(item.Value.ToArray());
					beforeTreeNode.Nodes.AddRange(sortedTreeNodes);

					beforeGroupName = dataModelName;
				}
			}

			#endregion

			#region MoreThingsToWorkOutSuchAsButtonWithAndSize/Check/Origin into the size of the form

			// The tree is fully expanded before measuring, because collapsed nodes do not report
			// real bounds.
			tvDataSources.ExpandAll();

			tvDataSources.Initialize();

			var itemWidth = MeasureMaxNodeWidth(tvDataSources.Nodes, tvDataSources.PreferredSize.Width);
			// The width is the widest node's right edge, but never less than the tree's preferred
			// width, plus 30 and the horizontal padding.
			Width = itemWidth + 30 + Padding.Horizontal;

			if (tvDataSources.Nodes.Count > 0)
			{
				// The height runs from the top of the first root to the bottom of the last visible
				// node, found by following the last expanded child. For example, with top 0,
				// bottom 180, tree Top 5 and Padding.Bottom 3, the height is 5+180+3+30=218.
				var top = tvDataSources.Nodes[0].Bounds.Top;
				var node = tvDataSources.Nodes[tvDataSources.Nodes.Count - 1];
				while (node.IsExpanded && node.Nodes.Count > 0)
				{
					node = node.Nodes[node.Nodes.Count - 1];
				}
				var bottom = node.Bounds.Bottom;

				Height = tvDataSources.Top + (bottom - top) + Padding.Bottom + 30;
			}

			#endregion

			SetReadOnly();
		}

		/// <summary>
		/// Recursively returns the larger of the given width and every node's right edge, at every
		/// depth.
		/// </summary>
		private int MeasureMaxNodeWidth(TreeNodeCollection nodes, int width)
		{
			foreach (TreeNode node in nodes)
			{
				width = Math.Max(width, node.Bounds.Right);
				if (node.Nodes.Count > 0)
				{
					width = MeasureMaxNodeWidth(node.Nodes, width);
				}
			}

			return width;
		}

		/// <summary>
		/// Sorts a copy by node Text using String.Compare, so the input array is left unchanged.
		/// </summary>
		private TreeNode[] SortItems(TreeNode[] unsortedItems)
		{
			var sortedItems = new TreeNode[unsortedItems.Length];
			unsortedItems.CopyTo(sortedItems, 0);
			Array.Sort(sortedItems, new TreeNodeItemSorter(SortOrder.Ascending));
			return sortedItems;
		}

		protected virtual void SetReadOnly()
		{
			// Passes true exactly when Restrictions is ReadOnly.
			tvDataSources.DisableNodes(!IsReadWrite());
		}

		protected bool IsReadWrite()
		{
			return (m_Restrictions != RestrictionsType.ReadOnly);
		}

		#region Event Handlers and setting hooking up/breaking down

		protected virtual void HookUIControls()
		{
			tvDataSources.AfterCheck += tvDataSources_AfterCheck;
		}

		protected virtual void UnhookUIControls()
		{
			tvDataSources.AfterCheck -= tvDataSources_AfterCheck;
		}

		private void tvDataSources_AfterCheck(object sender, TreeViewEventArgs e)
		{
			var node = e.Node;
			if (node == null)
			{
				return;
			}

			var dataProviders = _dataProvidersSetup?.SelectedDataProviders;
			if (dataProviders == null)
			{
				return;
			}

			// All changes for the toggled node are made between SuspendNotifications and
			// ResumeNotifications. For a folder node there can be many changes.
			dataProviders.SuspendNotifications();

			ItemChecked(node, node.Checked, dataProviders);

			dataProviders.ResumeNotifications();
		}

		private void ItemChecked(TreeNodeCollection treeNodes, bool itemChecked, RangeObservableCollection<IPWDataProvider> dataProviders)
		{
			foreach (TreeNode treeNode in treeNodes)
			{
				ItemChecked(treeNode, itemChecked, dataProviders);
			}
		}

		/// <summary>
		/// A folder applies the new check state to every leaf beneath it. A leaf's Tag is the
		/// provider that is added or removed.
		/// </summary>
		private void ItemChecked(TreeNode treeNode, bool itemChecked, RangeObservableCollection<IPWDataProvider> dataProviders)
		{
			if (treeNode.Nodes.Count > 0)
			{
				ItemChecked(treeNode.Nodes, itemChecked, dataProviders);
			}
			else
			{
				var item = treeNode.Tag as IPWDataProvider;
				if (itemChecked)
				{
					// The presence check uses equality, while removal goes through RemoveItem,
					// which matches by ID.
					if (!dataProviders.Contains(item))
					{
						var indexFound = -1;
						bool bHeaderFound = false;

						// Looks for the header whose Properties.Text equals the item's GroupName,
						// then takes the index of the next header. For example, in [H1 "G1", a, H2
						// "G2", b], an item in G1 is inserted at 2, giving [H1, a, item, H2, b].
						// If no header matches, or the matching header is the last one, the item
						// is appended.
						foreach (IPWDataProvider dataProvider in dataProviders)
						{
							var headerDataProvider = dataProvider as HeaderDataProvider;
							if (headerDataProvider != null)
							{
								if (bHeaderFound)
								{
									indexFound = dataProviders.IndexOf(dataProvider);
									break;
								}

								var dataProviderProperties = dataProvider?.Properties;
								if (dataProviderProperties == null)
								{
									// A header without Properties stops the insertion, and the
									// item is not added.
									return;
								}
								
								if (string.Compare(dataProviderProperties.Text, item.GroupName) == 0)
								{
									bHeaderFound = true;
								}
							}
						}

						if (indexFound > 0)
						{
							dataProviders.Insert(indexFound, item);
						}
						else
						{
							dataProviders.Add(item);
						}
					}
				}
				else
				{
					RemoveItem(dataProviders, item);
				}
			}
		}

		#endregion

		public RestrictionsType Restrictions
		{
			get => m_Restrictions;
			set
			{
				// Read-only state is reapplied only when the value actually changes.
				if (m_Restrictions == value)
				{
					return;
				}
				m_Restrictions = value;
				SetReadOnly();
			}
		}
	}
}
