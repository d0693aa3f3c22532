/*
 * Holds the switches and sizes that control how a wall model is rendered, exposed as properties
 * that go through SetProperty from NotifyPropertyChangedObjectBase. The constructor calls
 * ApplyDefaults, which writes most backing fields directly. ResetBooleanFields clears every bool
 * field by reflection. CopyValuesTo and CopyTo move values between two instances, and
 * ToGridRendererOptions hands the grid subset to a GridRendererOptions. Three static lists supply
 * the text categories a view can pick for plate, stiffener and node labels, and all instances
 * share them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Palettes;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Grid.Models;
using MeldaZa.CoreAssets.Localizer;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering.Core
{
	public sealed class WallRenderOptions : NotifyPropertyChangedObjectBase
	{
		#region Constructors: Public

		/// <summary>
		/// Fields that ApplyDefaults does not write keep their type defaults after construction:
		/// ShowGridUnits, ShowMeshElementIdLabel, ShowMeshJointIdLabel and HideModel start false,
		/// and NodesLoadCasePointLoadColorFilter starts null.
		/// </summary>
		public WallRenderOptions ()
		{
			ApplyDefaults ();
		}

		#endregion

		#region Public Properties

		public bool Extrude
		{
			get { return _extrude; }
			set { SetProperty (ref _extrude, value); }
		}

		public bool ShowPlates
		{
			get { return _showPlates; }
			set { SetProperty (ref _showPlates, value); }
		}

		public bool ShowPlateLabels
		{
			get { return _showPlateLabels; }
			set { SetProperty (ref _showPlateLabels, value); }
		}

		/// <summary>
		/// ApplyDefaults sets Label, which is one of the items in PlateTextCategories.
		/// </summary>
		public TextCategory SelectedPlateTextCategory
		{
			get { return _selectedPlateTextCategory; }
			set { SetProperty (ref _selectedPlateTextCategory, value); }
		}

		/// <summary>
		/// Static, so every instance and every view sees the same collection, and adding or
		/// removing an item affects all of them.
		/// </summary>
		public static ObservableCollection<ComboItem<TextCategory>> PlateTextCategories => _plateTextCategories;

		public bool ShowStiffeners
		{
			get { return _showStiffeners; }
			set { SetProperty (ref _showStiffeners, value); }
		}

		public bool ShowStiffenerLabels
		{
			get { return _showStiffenerLabels; }
			set { SetProperty (ref _showStiffenerLabels, value); }
		}

		public TextCategory SelectedStiffenerTextCategory
		{
			get { return _selectedStiffenerTextCategory; }
			set { SetProperty (ref _selectedStiffenerTextCategory, value); }
		}

		/// <summary>
		/// Offers the same choices as the plate list except Thickness.
		/// </summary>
		public static ObservableCollection<ComboItem<TextCategory>> StiffenerTextCategories => _stiffenerTextCategories;

		public bool ShowNodes
		{
			get { return _showNodes; }
			set { SetProperty (ref _showNodes, value); }
		}

		public bool ShowNodeLabels
		{
			get { return _showNodeLabels; }
			set { SetProperty (ref _showNodeLabels, value); }
		}

		public TextCategory SelectedNodeTextCategory
		{
			get { return _selectedNodeTextCategory; }
			set { SetProperty (ref _selectedNodeTextCategory, value); }
		}

		/// <summary>
		/// Offers only Id, which is also the value ApplyDefaults sets for SelectedNodeTextCategory.
		/// </summary>
		public static ObservableCollection<ComboItem<TextCategory>> NodeTextCategories => _nodeTextCategories;

		public bool ShowLinearAreaLoads
		{
			get { return _showLinearAreaLoads; }
			set { SetProperty (ref _showLinearAreaLoads, value); }
		}

		public bool ShowUniformAreaLoads
		{
			get { return _showUniformAreaLoads; }
			set { SetProperty (ref _showUniformAreaLoads, value); }
		}

		public bool ShowUniformLinearLoads
		{
			get { return _showUniformLinearLoads; }
			set { SetProperty (ref _showUniformLinearLoads, value); }
		}

		public bool ShowPointLoads
		{
			get { return _showPointLoads; }
			set { SetProperty (ref _showPointLoads, value); }
		}

		public bool ShowPointLoadTexts
		{
			get { return _showPointLoadTexts; }
			set { SetProperty (ref _showPointLoadTexts, value); }
		}

		/// <summary>
		/// ApplyDefaults never sets this, so it starts null and keeps whatever a caller last
		/// assigned.
		/// </summary>
		public string NodesLoadCasePointLoadColorFilter
		{
			get { return _nodesLoadCasePointLoadColorFilter; }
			set { SetProperty (ref _nodesLoadCasePointLoadColorFilter, value); }
		}

		public double PointLoadSize
		{
			get { return _pointLoadSize; }
			set { SetProperty (ref _pointLoadSize, value); }
		}

		public bool ShowLoadUnits
		{
			get { return _showLoadUnits; }
			set { SetProperty (ref _showLoadUnits, value); }
		}

		public bool ShowSupports
		{
			get { return _showSupports; }
			set { SetProperty (ref _showSupports, value); }
		}

		public bool ShowSprings
		{
			get { return _showSprings; }
			set { SetProperty (ref _showSprings, value); }
		}

		public bool ShowRestraintsLabels
		{
			get { return _showRestraintsLabels; }
			set { SetProperty (ref _showRestraintsLabels, value); }
		}

		public double RestraintsSize
		{
			get { return _restraintsSize; }
			set { SetProperty (ref _restraintsSize, value); }
		}

		public bool ShowGrid
		{
			get { return _showGrid; }
			set { SetProperty (ref _showGrid, value); }
		}

		public bool ShowGridDimensions
		{
			get { return _showGridDimensions; }
			set { SetProperty (ref _showGridDimensions, value); }
		}

		public bool ShowGridLabels
		{
			get { return _showGridLabels; }
			set { SetProperty (ref _showGridLabels, value); }
		}

		public bool ShowGridUnits
		{
			get { return _showGridUnits; }
			set { SetProperty (ref _showGridUnits, value); }
		}

		public double GridLabelSize
		{
			get { return _gridLabelSize; }
			set { SetProperty (ref _gridLabelSize, value); }
		}

		public bool ShowMeshStiffenerElementIdLabel
		{
			get { return _showMeshStiffenerElementIdLabel; }
			set { SetProperty (ref _showMeshStiffenerElementIdLabel, value); }
		}

		public bool ShowMesh
		{
			get { return _showMesh; }
			set { SetProperty (ref _showMesh, value); }
		}

		public bool ShowContours
		{
			get { return _showContours; }
			set { SetProperty (ref _showContours, value); }
		}

		public bool ContoursShowDeformed
		{
			get { return _contoursShowDeformed; }
			set { SetProperty (ref _contoursShowDeformed, value); }
		}

		/// <summary>
		/// These three plain auto-properties do not go through SetProperty and ApplyDefaults leaves
		/// them alone, but ResetBooleanFields still clears them, because each one is stored in a
		/// private bool instance field.
		/// </summary>
		public bool WasMeshPreviouslyEnabled { get; set; }
		public bool WasExtrudePreviouslyEnabled { get; set; }
		public bool WasContoursPreviouslyEnabled { get; set; }

		/// <summary>
		/// Not touched by ApplyDefaults, CopyValuesTo or ResetBooleanFields, so it stays 1 unless
		/// it is set directly.
		/// </summary>
		public double BatchProcessingTextCoefficient { get; set; } = 1;

		public bool HideModel
		{
			get { return _hideModel; }
			set { SetProperty (ref _hideModel, value); }
		}

		public bool ShowMeshElementIdLabel
		{
			get { return _showMeshElementIdLabel; }
			set { SetProperty (ref _showMeshElementIdLabel, value); }
		}

		public bool ShowMeshJointIdLabel
		{
			get { return _showMeshJointIdLabel; }
			set { SetProperty (ref _showMeshJointIdLabel, value); }
		}

		public double DeformedContourScale
		{
			get { return _deformedContourScale; }
			set { SetProperty (ref _deformedContourScale, value); }
		}

		public bool ContoursShowElements
		{
			get { return _contoursShowElements; }
			set { SetProperty (ref _contoursShowElements, value); }
		}

		public bool ContoursShowOriginalShape
		{
			get { return _contoursShowOriginalShape; }
			set { SetProperty (ref _contoursShowOriginalShape, value); }
		}

		/// <summary>
		/// Has no initializer and is never assigned in this class, so it is null until a caller
		/// sets it; CopyValuesTo does not copy it.
		/// </summary>
		public Dictionary<RenderContextKey, bool> RenderOptionsCache { get; set; }

		public bool ShowDiagrams
		{
			get { return _showDiagrams; }
			set { SetProperty (ref _showDiagrams, value); }
		}

		public bool FillDiagrams
		{
			get { return _fillDiagrams; }
			set { SetProperty (ref _fillDiagrams, value); }
		}

		public bool DiagramsShowValues
		{
			get { return _diagramsShowValues; }
			set { SetProperty (ref _diagramsShowValues, value); }
		}

		public bool DiagramsShowMinMaxOnly
		{
			get { return _diagramsShowMinMaxOnly; }
			set { SetProperty (ref _diagramsShowMinMaxOnly, value); }
		}

		public double DiagramsScale
		{
			get { return _diagramsScale; }
			set { SetProperty (ref _diagramsScale, value); }
		}

		public bool DiagramsShowShearForce
		{
			get { return _diagramsShowShearForce; }
			set { SetProperty (ref _diagramsShowShearForce, value); }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Finds every non-public instance bool field declared on this type, including the storage
		/// behind the bool auto-properties, and writes false into each one. TextCategory, double
		/// and string fields keep their values. For example, after ApplyDefaults and then this
		/// call, ShowPlates is false but PointLoadSize is still 100.
		/// </summary>
		public void ResetBooleanFields ()
		{
			// Get all fields of type bool
			List<FieldInfo> allFields = typeof(WallRenderOptions)
				.GetFields (BindingFlags.Instance | BindingFlags.NonPublic)
				.Where (x => x.FieldType == typeof(bool))
				.ToList ();

			// Set them all to false
			foreach (FieldInfo field in allFields)
			{
				// Writes the field directly, so SetProperty and the property setters do not run
				// for the cleared values.
				field.SetValue (this, false);
			}
		}

		/// <summary>
		/// Restores the default look. Plates, stiffeners, nodes, loads, restraints and grid are
		/// shown, while extrude, mesh, contours, diagrams and node labels are off, and sizes are
		/// 100. Fields that are not listed here, such as HideModel or ShowGridUnits, keep their
		/// current values, so calling this later does not reset them.
		/// </summary>
		public void ApplyDefaults ()
		{
			_extrude = false;
			_showPlates = true;
			_showPlateLabels = true;
			_selectedPlateTextCategory = TextCategory.Label;
			_showStiffeners = true;
			_showStiffenerLabels = true;
			_selectedStiffenerTextCategory = TextCategory.Label;
			_showNodes = true;
			// Assigned through the property, unlike the neighbouring lines, so SetProperty handles
			// this one value.
			ShowNodeLabels = false;
			_selectedNodeTextCategory = TextCategory.Id;
			_showLinearAreaLoads = true;
			_showUniformAreaLoads = true;
			_showUniformLinearLoads = true;
			_showPointLoads = true;
			_showPointLoadTexts = true;
			_pointLoadSize = 100;
			_showLoadUnits = true;
			_showSupports = true;
			_showSprings = true;
			_showRestraintsLabels = true;
			_restraintsSize = 100;
			_showGrid = true;
			_showGridDimensions = true;
			_showGridLabels = true;
			_gridLabelSize = 100;
			_showMesh = false;
			_showContours = false;
			_deformedContourScale = -1;
			_contoursShowElements = true;
			_contoursShowDeformed = true;
			_contoursShowOriginalShape = false;
			_showStiffeners = true;
			_showMeshStiffenerElementIdLabel = false;
			_showDiagrams = false;
			_fillDiagrams = true;
			_diagramsShowValues = true;
			_diagramsShowMinMaxOnly = true;
			_diagramsScale = 100;
			_diagramsShowShearForce = false;
		}

		/// <summary>
		/// Fills this instance from options by calling options.CopyValuesTo(this): options is the
		/// source and this instance is the target. A null argument throws before anything is read.
		/// </summary>
		public void CopyTo (WallRenderOptions options)
		{
			if (options == null)
			{
				throw new ArgumentNullException (nameof (options));
			}

			options.CopyValuesTo (this);
		}

		/// <summary>
		/// Pushes this instance's values into options through its property setters, so options
		/// processes each value through its own SetProperty. A null target throws before any
		/// assignment. BatchProcessingTextCoefficient and RenderOptionsCache are not copied, and
		/// the string filter is passed by reference.
		/// </summary>
		public void CopyValuesTo (WallRenderOptions options)
		{
			if (options == null)
			{
				throw new ArgumentNullException (nameof (options));
			}

			options.Extrude = Extrude;
			options.ShowPlates = ShowPlates;
			options.ShowPlateLabels = ShowPlateLabels;
			options.SelectedPlateTextCategory = SelectedPlateTextCategory;
			options.ShowStiffeners = ShowStiffeners;
			options.ShowStiffenerLabels = ShowStiffenerLabels;
			options.SelectedStiffenerTextCategory = SelectedStiffenerTextCategory;
			options.ShowNodes = ShowNodes;
			options.ShowNodeLabels = ShowNodeLabels;
			options.SelectedNodeTextCategory = SelectedNodeTextCategory;
			options.ShowLinearAreaLoads = ShowLinearAreaLoads;
			options.ShowUniformAreaLoads = ShowUniformAreaLoads;
			options.ShowUniformLinearLoads = ShowUniformLinearLoads;
			options.ShowPointLoads = ShowPointLoads;
			options.ShowPointLoadTexts = ShowPointLoadTexts;
			options.NodesLoadCasePointLoadColorFilter = NodesLoadCasePointLoadColorFilter;
			options.PointLoadSize = PointLoadSize;
			options.ShowLoadUnits = ShowLoadUnits;
			options.ShowSupports = ShowSupports;
			options.ShowSprings = ShowSprings;
			options.ShowRestraintsLabels = ShowRestraintsLabels;
			options.RestraintsSize = RestraintsSize;
			options.ShowGrid = ShowGrid;
			options.ShowGridDimensions = ShowGridDimensions;
			options.ShowGridLabels = ShowGridLabels;
			options.ShowGridUnits = ShowGridUnits;
			options.GridLabelSize = GridLabelSize;
			options.WasExtrudePreviouslyEnabled = WasExtrudePreviouslyEnabled;
			options.ShowRestraintsLabels = ShowRestraintsLabels;
			options.ShowSprings = ShowSprings;
			options.ShowMesh = ShowMesh;
			options.WasMeshPreviouslyEnabled = WasMeshPreviouslyEnabled;
			options.ShowContours = ShowContours;
			options.ContoursShowDeformed = ContoursShowDeformed;
			options.WasExtrudePreviouslyEnabled = WasExtrudePreviouslyEnabled;
			options.WasContoursPreviouslyEnabled = WasContoursPreviouslyEnabled;
			options.HideModel = HideModel;
			options.ShowMeshElementIdLabel = ShowMeshElementIdLabel;
			options.ShowMeshJointIdLabel = ShowMeshJointIdLabel;
			options.DeformedContourScale = DeformedContourScale;
			options.ContoursShowElements = ContoursShowElements;
			options.ContoursShowOriginalShape = ContoursShowOriginalShape;
			options.ShowSupports = ShowSupports;
			options.ShowStiffeners = ShowStiffeners;
			options.ShowMeshStiffenerElementIdLabel = ShowMeshStiffenerElementIdLabel;
			options.DiagramsShowMinMaxOnly = DiagramsShowMinMaxOnly;
			options.DiagramsShowValues = DiagramsShowValues;
			options.FillDiagrams = FillDiagrams;
			options.DiagramsScale = DiagramsScale;
			options.ShowDiagrams = ShowDiagrams;
			options.DiagramsShowShearForce = DiagramsShowShearForce;
		}

		/// <summary>
		/// Maps only the five grid settings, with GridLabelSize becoming LabelSize and
		/// ShowGridUnits becoming ShowUnits. Each call builds a new object, so later changes here
		/// do not reach one that was already returned.
		/// </summary>
		public GridRendererOptions ToGridRendererOptions ()
		{
			return new GridRendererOptions
			       {
				       LabelSize = GridLabelSize,
				       ShowGrid = ShowGrid,
				       ShowGridDimensions = ShowGridDimensions,
				       ShowUnits = ShowGridUnits,
				       ShowGridLabels = ShowGridLabels
			       };
		}

		#endregion

		#region Fields

		/// <summary>
		/// ResetBooleanFields finds every bool among these fields by reflection, so a new bool
		/// field added here is also cleared by that method.
		/// </summary>
		private bool _extrude;
		private bool _showPlates;
		private bool _showPlateLabels;
		private TextCategory _selectedPlateTextCategory;
		private bool _showStiffeners;
		private bool _showStiffenerLabels;
		private TextCategory _selectedStiffenerTextCategory;
		private bool _showNodes;
		private bool _showNodeLabels;
		private TextCategory _selectedNodeTextCategory;
		private bool _showLinearAreaLoads;
		private bool _showUniformAreaLoads;
		private bool _showUniformLinearLoads;
		private bool _showPointLoads;
		private bool _showPointLoadTexts;
		private string _nodesLoadCasePointLoadColorFilter;
		private double _pointLoadSize;
		private bool _showLoadUnits;
		private bool _showSupports;
		private bool _showSprings;
		private bool _showRestraintsLabels;
		private double _restraintsSize;
		private bool _showGrid;
		private bool _showGridDimensions;
		private bool _showGridLabels;
		private bool _showGridUnits;
		private double _gridLabelSize;
		/// <summary>
		/// ApplyDefaults writes the same false value into the fields that have explicit false
		/// initializers, except _hideModel; for that field the initializer is its only default.
		/// </summary>
		private bool _showMesh = false;
		private bool _showMeshElementIdLabel;
		private bool _showMeshJointIdLabel;
		private bool _showContours = false;
		private double _deformedContourScale;
		private bool _contoursShowElements;
		private bool _contoursShowDeformed;
		private bool _contoursShowOriginalShape = false;
		private bool _showMeshStiffenerElementIdLabel;
		private bool _showDiagrams = false;
		private bool _fillDiagrams;
		private bool _diagramsShowValues;
		private bool _diagramsShowMinMaxOnly;
		private double _diagramsScale;
		private bool _diagramsShowShearForce = false;
		private bool _hideModel = false;
		/// <summary>
		/// These items keep the order shown, and each one pairs a TextCategory with its localized
		/// text from Strings. The list is built once for the type.
		/// </summary>
		private static readonly ObservableCollection<ComboItem<TextCategory>> _plateTextCategories =
			new ObservableCollection<ComboItem<TextCategory>>
			{
				new ComboItem<TextCategory> (TextCategory.Id, Strings.StringId),
				new ComboItem<TextCategory> (TextCategory.Label, Strings.StringLabel),
				new ComboItem<TextCategory> (TextCategory.Thickness, Strings.StringThickness),
				new ComboItem<TextCategory> (TextCategory.Concrete, Strings.StringConcrete),
				new ComboItem<TextCategory> (TextCategory.Reinforcement, Strings.StringReinforcement),
				new ComboItem<TextCategory> (TextCategory.DesignCriteria, Strings.StringDesignCriteria),
				new ComboItem<TextCategory> (TextCategory.CrackingCoefficient, Strings.StringCrackingCoeff),
			};

		private static readonly ObservableCollection<ComboItem<TextCategory>> _stiffenerTextCategories =
			new ObservableCollection<ComboItem<TextCategory>>
			{
				new ComboItem<TextCategory> (TextCategory.Id, Strings.StringId),
				new ComboItem<TextCategory> (TextCategory.Label, Strings.StringLabel),
				new ComboItem<TextCategory> (TextCategory.Concrete, Strings.StringConcrete),
				new ComboItem<TextCategory> (TextCategory.Reinforcement, Strings.StringReinforcement),
				new ComboItem<TextCategory> (TextCategory.DesignCriteria, Strings.StringDesignCriteria),
				new ComboItem<TextCategory> (TextCategory.CrackingCoefficient, Strings.StringCrackingCoeff),
			};

		private static readonly ObservableCollection<ComboItem<TextCategory>> _nodeTextCategories =
			new ObservableCollection<ComboItem<TextCategory>>
			{
				new ComboItem<TextCategory> (TextCategory.Id, Strings.StringId),
			};

		#endregion
	}
}
