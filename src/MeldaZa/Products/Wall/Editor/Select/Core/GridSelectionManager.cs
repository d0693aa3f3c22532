/*
 * Tracks which grid lines of a wall project are selected, works out direction flags on each
 * refresh, and keeps two cached selections that can be applied again later. Each time objects are
 * added to the selection, the whole current selection is copied into one cache if all its lines
 * share a direction. A mixed selection leaves both caches untouched. ReapplyLastSelection clears
 * the selection and selects one cached list again, and ClearSelectionCache empties one cache.
 */
namespace MeldaZa.Products.Wall.Editor.Select.Core {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using EditorSupport;
	using MeldaZa.Products.Wall.Model;
	using MeldaZa.CoreAssets.AppFramework.Editor.Selection;
	using MeldaZa.Products.Wall.Model.Entities;


	/// <summary>
	///     Provides settings and methods for managing the selection of grid line models
	/// </summary>
	internal sealed class GridSelectionManager : ObjectsSelectionManager<GridLineModel> {
		/// <summary>
		/// Supplies the total grid line count that AllSelected is compared with.
		/// </summary>
		private readonly IWallProjectContext _project;
		/// <summary>
		/// Filled when every selected line is horizontal, and restored by
		/// ReapplyLastSelection(true).
		/// </summary>
		private readonly List<GridLineModel> _verticalObjectsSelection = new List<GridLineModel>();
		/// <summary>
		/// Filled when no selected line is horizontal, and restored by ReapplyLastSelection(false).
		/// </summary>
		private readonly List<GridLineModel> _horizontalObjectsSelection = new List<GridLineModel>();
		private bool _disableLastSelectionRefresh;
		private bool _isInOneDirection;
		private bool _isVertical;
		private bool _isHorizontal;
		private bool _allSelected;

		internal GridSelectionManager ( IWallProjectContext project ) {
			_project = project;
			// Each addition to the selection may replace one of the two caches.
			SelectionAdded += SelectedObjects_ItemsAdded;
		}

		/// <summary>
		///   Only used when restoring the selection
		/// </summary>
		public bool DisableLastSelectionRefresh {
			get => _disableLastSelectionRefresh;
			set => _disableLastSelectionRefresh = value;
		}

		public bool IsInOneDirection {
			get => _isInOneDirection;
			private set {
				_isInOneDirection = value;
			}
		}

		public bool IsVertical {
			get => _isVertical;
			private set {
				_isVertical = value;
			}
		}
		public bool IsHorizontal {
			get => _isHorizontal;
			private set {
				_isHorizontal = value;
			}
		}
		public bool AllSelected {
			get => _allSelected;
			private set {
				_allSelected = value;
			}
		}

		protected override void RefreshSelectionFlags () {
			// All flags start false, so an empty selection leaves every one of them false.
			IsInOneDirection = false;
			IsHorizontal = false;
			IsVertical = false;
			AllSelected = false;
			if ( Any ) {
				IsInOneDirection = true;
				IsVertical = true;
				IsHorizontal = true;
				var firstItem = SelectedObjects.First();
				// Example: with two horizontal lines and one vertical line, IsInOneDirection,
				// IsHorizontal and IsVertical all end false; with only horizontal lines,
				// IsHorizontal and IsInOneDirection stay true and IsVertical becomes false.
				foreach ( var item in SelectedObjects ) {
					if ( firstItem.IsHorizontal != item.IsHorizontal ) {
						IsInOneDirection = false;
					}
					IsHorizontal = IsHorizontal && item.IsHorizontal;
					IsVertical = IsVertical && !item.IsHorizontal;
				}
				// Only the counts are compared, so selecting 3 lines in a model with 3 grid lines
				// gives true.
				AllSelected = SelectedObjects.Count == _project.Model.GridLines.Count;
			}

			base.RefreshSelectionFlags();
		}

		public void ClearSelectionCache ( bool vertical ) {
			if ( vertical ) {
				_verticalObjectsSelection.Clear();
			}
			else {
				_horizontalObjectsSelection.Clear();
			}
		}

		public void ReapplyLastSelection ( bool vertical ) {
			ClearSelection(true);
			SelectObjects(vertical ? _verticalObjectsSelection : _horizontalObjectsSelection, true);
		}

		/// <summary>
		///     Sets the last selected item
		/// </summary>
		private void SelectedObjects_ItemsAdded ( object sender, EventArgs e ) {
			SetLastSelectedObject();
		}

		/// <summary>
		///     Remembers the current selection when all its grid lines run in one direction
		/// </summary>
		private void SetLastSelectedObject () {
			//If disable return it is mostly because we are restoring a selection from the grid view
			if ( Any && !DisableLastSelectionRefresh ) {
				// A selection of one line always matches one of the two branches, so it always
				// replaces a cache.
				if ( SelectedObjects.All(item => item.IsHorizontal) ) {
					_verticalObjectsSelection.Clear();
					_verticalObjectsSelection.AddRange(SelectedObjects);
				}
				else if ( SelectedObjects.All(item => !item.IsHorizontal) ) {
					_horizontalObjectsSelection.Clear();
					_horizontalObjectsSelection.AddRange(SelectedObjects);
				}
			}
		}
	}
}
