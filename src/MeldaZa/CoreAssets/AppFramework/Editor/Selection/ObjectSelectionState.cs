namespace MeldaZa.CoreAssets.AppFramework.Editor.Selection {
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using System.ComponentModel;
	using MeldaZa.CoreAssets.GUI.DesktopControls.Data;


	/// <summary>
	///     Represents the current selection state of objects
	/// </summary>
	[DebuggerDisplay("Any: {" + nameof(AnySelected) + "}, Only: {" + nameof(OnlySelected) + "}, Single: {" + nameof(SingleSelected) + "}")]
	public class ObjectSelectionState : NotifyPropertyChangedObjectBase {
		private bool _singleSelected;
		private bool _anySelected;
		private bool _onlySelected;

		/// <summary>
		///     There is any selected object
		/// </summary>
		public bool AnySelected { get => _anySelected;
			private set => SetProperty(ref _anySelected, value);
		}
		/// <summary>
		///     There is only one type of object in selection
		/// </summary>
		public bool OnlySelected { get => _onlySelected;
			private set => SetProperty(ref _onlySelected, value);
		}
		/// <summary>
		///     There is only one object in selection
		/// </summary>
		public bool SingleSelected { get => _singleSelected;
			private set => SetProperty(ref _singleSelected, value);
		}

		/// <summary>
		///     Refreshes the current selection state
		/// </summary>
		public virtual void UpdateSelectionState ( IObjectsSelectionManager target, IReadOnlyCollection<IObjectsSelectionManager> all ) {
			// Order matters: OnlySelected reads AnySelected and SingleSelected reads OnlySelected.
			AnySelected = target.Any;
			// The target is skipped by reference comparison, so only other managers' selections
			// count.
			OnlySelected = AnySelected && !all.Where(item => item != target).Any(item => item.Any);	// as an optimization this evaluates faster: not any of other selections And any selections
			// One object in the target plus anything selected in another manager gives false,
			// since OnlySelected is then false.
			SingleSelected = OnlySelected && target.NoOfSelectedObjects == 1;
		}
	}
}
