/*
 * Adds flags about the selected linear objects to the generic selection state. These flags are
 * read from the linear-object selection of the SelectionManager given at construction, not from
 * the target argument. They are computed before the base class sets AnySelected, OnlySelected and
 * SingleSelected from target and all.
 */
namespace MeldaZa.Products.Wall.Editor.Select.Core {
	using System.Linq;
	using MeldaZa.CoreAssets.AppFramework.Editor.Selection;
	using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
	using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
	using MeldaZa.Products.Wall.Model;


	/// <summary>
	///     Provides settings and methods for managing the selection of linear object models
	/// </summary>
	internal sealed class LinearObjectsSelectionState : ObjectSelectionState {
		private bool _isAnySupportSelected;
		private bool _isAnyStiffenerSelected;
		private bool _isAnyLinearLoadSelected;
		private bool _allHorizontal;
		private bool _allVertical;
		private readonly SelectionManager _selection;

		public LinearObjectsSelectionState ( SelectionManager selection ) {
			_selection = selection;
		}

		public bool IsAnySupportSelected { get => _isAnySupportSelected;
			private set => SetProperty(ref _isAnySupportSelected, value);
		}
		public bool IsAnyStiffenerSelected { get => _isAnyStiffenerSelected;
			private set => SetProperty(ref _isAnyStiffenerSelected, value);
		}
		public bool IsAnyLinearLoadSelected { get => _isAnyLinearLoadSelected;
			private set => SetProperty(ref _isAnyLinearLoadSelected, value);
		}

		/// <summary>
		///    All the objects in the selection are horizontal
		/// </summary>
		public bool AllHorizontal { get => _allHorizontal;
			// Unlike the other flags, this setter is public, so a caller can change the value
			// until the next UpdateSelectionState.
			set => SetProperty(ref _allHorizontal, value);
		}
		/// <summary>
		///    All the objects in the selection are vertical
		/// </summary>
		public bool AllVertical { get => _allVertical;
			set => SetProperty(ref _allVertical, value);
		}

		public override void UpdateSelectionState ( IObjectsSelectionManager target, System.Collections.Generic.IReadOnlyCollection<IObjectsSelectionManager> all ) {
			var items = _selection.LinearObjects.SelectedObjects;
			// A support counts as assigned when its label holds any non-whitespace character.
			IsAnySupportSelected = items.Any(item => !string.IsNullOrWhiteSpace(item.LinearObjectAssignments.SupportLabel));
			// True whenever any linear object is selected, whatever its kind.
			IsAnyStiffenerSelected = items.Any();
			// All is true for an empty sequence, so the Any check makes both direction flags false
			// when nothing is selected.
			AllHorizontal = items.Any() && items.All(item => DefinitionsHelper.IsHorizontal(item));
			AllVertical = items.Any() && items.All(item => DefinitionsHelper.IsVertical(item));
			var renderOptions = _selection.Selector.RenderOptions;
			var linearLoadColor = renderOptions.NodesLoadCasePointLoadColorFilter;
			var showLinearLoads = renderOptions.ShowUniformLinearLoads && renderOptions.ShowStiffeners;
			// Stays false if either render switch is off, even when a selected object has a
			// uniform line load that matches the color filter.
			IsAnyLinearLoadSelected = showLinearLoads && items.Any(item => item.LinearObjectAssignments.FindUniformLineLoad(linearLoadColor) != null);
			base.UpdateSelectionState(target, all);
		}
	}
}
