/*
 * Holds one wall model as a data contract: model info, solver options, a metric and a US customary
 * unit set, drafting settings, and one list for each kind of entity, definition and load
 * combination. The copy constructor, also used by Clone, rebuilds every part through that part's
 * own copy constructor. Units chooses one of the two unit sets by ModelInfo.UnitSystem, and
 * SetUnits replaces one set. The remaining helpers derive new ids as the current maximum plus one,
 * renumber plates when ids are missing or repeated, and collect all geometry points into a
 * bounding box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using App.UnitDisplay;
using Helpers;
using JetBrains.Annotations;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Units;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel
{
	/// <summary>
	/// The contract Name and Namespace set the XML element names and namespace, so changing either
	/// string stops files written with the current values from matching on read.
	/// </summary>
	[DataContract(
		Namespace = "http://vendor.example/schemas/xml/modeler/Wall_10_0_0/",
		Name = "WallStrageModel")]
	[KnownType(typeof(Point))]
	public sealed class WallStorageModel
	{
		public WallStorageModel()
		{}

		[UsedImplicitly, PublicAPI]
		public WallStorageModel(WallStorageModel other)
		{
			// Every member of other is read below, so null is rejected before any part of this
			// object is filled.
			if (other == null)
			{
				throw new ArgumentNullException("other");
			}

			// Property initializers run before this body, so each list is already a new empty list
			// and AddRange fills it with copies instead of sharing other's lists.
			ModelInfo = new ModelInfo(other.ModelInfo);
			SolverOptions = new SolverOptions(other.SolverOptions);
			this.MetricUnits = new WallUnits(other.MetricUnits);
			this.EnglishUnits = new WallUnits(other.EnglishUnits);
			this.DraftingSettings = new DraftingSettings(other.DraftingSettings);
			// Items are copied one by one through their copy constructors, and list order is kept,
			// which the id helpers and ReAssignUniqueShapeId depend on.
			this.LoadCaseDefinitions.AddRange(other.LoadCaseDefinitions.Select(item => new LoadCaseDefinition(item)));
			this.GridLines.AddRange(other.GridLines.Select(item => new GridLine(item)));
			this.Plates.AddRange(other.Plates.Select(item => new Plate(item)));
			this.Nodes.AddRange(other.Nodes.Select(item => new Node(item)));
			this.LinearObjects.AddRange(other.LinearObjects.Select(item => new LinearObject(item)));
			this.PlateDefinitions.AddRange(other.PlateDefinitions.Select(item => new PlateDefinition(item)));
			this.StiffenerDefinitions.AddRange(other.StiffenerDefinitions.Select(item => new StiffenerDefinition(item)));
			this.ConcreteDefinitions.AddRange(other.ConcreteDefinitions.Select(item => new ConcreteDefinition(item)));
			this.ReinforcementDefinitions.AddRange(other.ReinforcementDefinitions.Select(item => new ReinforcementDefinition(item)));
			this.PlateCrackingCoefficientDefinitions.AddRange(other.PlateCrackingCoefficientDefinitions.Select(item => new PlateCrackingCoefficientDefinition(item)));
			this.StiffenerCrackingCoefficientDefinitions.AddRange(other.StiffenerCrackingCoefficientDefinitions.Select(item => new StiffenerCrackingCoefficientDefinition(item)));
			this.SupportDefinitions.AddRange(other.SupportDefinitions.Select(item => new SupportDefinition(item)));
			this.SpringDefinitions.AddRange(other.SpringDefinitions.Select(item => new SpringDefinition(item)));
			this.PlateDesignCriteriaDefinitions.AddRange(other.PlateDesignCriteriaDefinitions.Select(item => new PlateDesignCriteriaDefinition(item)));
			this.StiffenerDesignCriteriaDefinitions.AddRange(other.StiffenerDesignCriteriaDefinitions.Select(item => new StiffenerDesignCriteriaDefinition(item)));
			// Ultimate and service combinations share one element type and differ only by the list
			// they are in.
			this.UltimateLoadCombinations.AddRange(other.UltimateLoadCombinations.Select(item => new LoadCombinationDefinition(item)));
			this.ServiceLoadCombinations.AddRange(other.ServiceLoadCombinations.Select(item => new LoadCombinationDefinition(item)));
		}

		/// <summary>
		/// Order sets the sequence of elements in the serialized output; steps of ten leave gaps,
		/// such as GridLines at 55 between load cases and plates.
		/// </summary>
		[DataMember(Order = 0, Name = "ModelInfo")]
		public ModelInfo ModelInfo { get; set; } = new ModelInfo();

		[DataMember(Order = 10, Name = "SolverOptions")]
		public SolverOptions SolverOptions { get; set; } = new SolverOptions();

		[DataMember(Order = 20, Name = "MetricUnits")]
		public WallUnits MetricUnits { get; set; } = WallUnitsFactory.GetWallUnitsWithForcePerArea(UnitSystem.SIMetric);

		[DataMember(Order = 30, Name = "EnglishUnits")]
		public WallUnits EnglishUnits { get; set; } = WallUnitsFactory.GetWallUnitsWithForcePerArea(UnitSystem.USCustomary);

		[DataMember(Order = 40, Name = "DraftingSettings")]
		public DraftingSettings DraftingSettings { get; set; } = new DraftingSettings();

		[DataMember(Order = 50, Name = "LoadCaseDefinitions")]
		[NotNull]
		public List<LoadCaseDefinition> LoadCaseDefinitions { get; set; } = new List<LoadCaseDefinition>();

		/// <summary>
		/// GridLines may be absent from a stored file; OnDeserializingMethod supplies an empty list
		/// so that the copy constructor and other callers never meet null here.
		/// </summary>
		[DataMember(Order = 55, Name = "GridLines", IsRequired = false)]
		[NotNull]
		public List<GridLine> GridLines { get; set; } = new List<GridLine>();

		[DataMember(Order = 60, Name = "Plates")]
		[NotNull]
		public List<Plate> Plates { get; set; } = new List<Plate>();

		[DataMember(Order = 70, Name = "Nodes")]
		[NotNull]
		public List<Node> Nodes { get; set; } = new List<Node>();

		[DataMember(Order = 80, Name = "LinearObjects")]
		[NotNull]
		public List<LinearObject> LinearObjects { get; set; } = new List<LinearObject>();

		[DataMember(Order = 90, Name = "PlateDefinitions")]
		[NotNull]
		public List<PlateDefinition> PlateDefinitions { get; set; } = new List<PlateDefinition>();

		[DataMember(Order = 100, Name = "StiffenerDefinitions")]
		[NotNull]
		public List<StiffenerDefinition> StiffenerDefinitions { get; set; } = new List<StiffenerDefinition>();

		[DataMember(Order = 110, Name = "ConcreteDefinitions")]
		[NotNull]
		public List<ConcreteDefinition> ConcreteDefinitions { get; set; } = new List<ConcreteDefinition>();

		[DataMember(Order = 120, Name = "ReinforcementDefinitions")]
		[NotNull]
		public List<ReinforcementDefinition> ReinforcementDefinitions { get; set; } = new List<ReinforcementDefinition>();

		[DataMember(Order = 130, Name = "PlateCrackingCoefficientDefinitions")]
		[NotNull]
		public List<PlateCrackingCoefficientDefinition> PlateCrackingCoefficientDefinitions { get; set; } = new List<PlateCrackingCoefficientDefinition>();

		[DataMember(Order = 140, Name = "StiffenerCrackingCoefficientDefinitions")]
		[NotNull]
		public List<StiffenerCrackingCoefficientDefinition> StiffenerCrackingCoefficientDefinitions { get; set; } = new List<StiffenerCrackingCoefficientDefinition>();

		[DataMember(Order = 150, Name = "SupportDefinitions")]
		[NotNull]
		public List<SupportDefinition> SupportDefinitions { get; set; } = new List<SupportDefinition>();

		[DataMember(Order = 160, Name = "SpringDefinitions")]
		[NotNull]
		public List<SpringDefinition> SpringDefinitions { get; set; } = new List<SpringDefinition>();

		[DataMember(Order = 170, Name = "PlateDesignCriteriaDefinitions")]
		[NotNull]
		public List<PlateDesignCriteriaDefinition> PlateDesignCriteriaDefinitions { get; set; } = new List<PlateDesignCriteriaDefinition>();

		[DataMember(Order = 180, Name = "StiffenerDesignCriteriaDefinitions")]
		[NotNull]
		public List<StiffenerDesignCriteriaDefinition> StiffenerDesignCriteriaDefinitions { get; set; } = new List<StiffenerDesignCriteriaDefinition>();

		[DataMember(Order = 190, Name = "UltimateLoadCombinations")]
		[NotNull]
		public List<LoadCombinationDefinition> UltimateLoadCombinations { get; set; } = new List<LoadCombinationDefinition>();

		[DataMember(Order = 200, Name = "ServiceLoadCombinations")]
		[NotNull]
		public List<LoadCombinationDefinition> ServiceLoadCombinations { get; set; } = new List<LoadCombinationDefinition>();

		[IgnoreDataMember]
		[NotNull]
		public WallUnits Units
		{
			get
			{
				// Any value other than SIMetric, not only USCustomary, selects EnglishUnits.
				return ModelInfo.UnitSystem != UnitSystem.SIMetric
					? (this.EnglishUnits)
					: (this.MetricUnits);
			}
		}

		[NotNull]
		public WallStorageModel Clone()
		{
			return new WallStorageModel(this);
		}

		public void SetUnits(UnitSystem unitSystem, IWallUnits units)
		{
			// Only the set for the given system is replaced; the other set stays as it was.
			switch (unitSystem)
			{
				case UnitSystem.SIMetric:
					// The given units are passed through the WallUnits constructor rather than
					// stored as the IWallUnits object the caller supplied.
					this.MetricUnits = new WallUnits(units);
					break;
				case UnitSystem.USCustomary:
					this.EnglishUnits = new WallUnits(units);
					break;
				// Any unit system other than the two handled above throws.
				default:
					throw new ArgumentOutOfRangeException("unitSystem", unitSystem, null);
			}
		}

		/// <summary>
		/// DataContract deserialization does not run constructors or property initializers, so this
		/// callback runs before members are read and puts an empty GridLines list in place.
		/// </summary>
		[OnDeserializing]
		internal void OnDeserializingMethod(StreamingContext context)
		{
			if (this.GridLines == null)
				this.GridLines = new List<GridLine>();
		}

		/// <summary>
		/// Returns the largest node Id plus one, or 1 when there are no nodes; for ids 3 and 7 the
		/// result is 8, and gaps such as 4 to 6 are not reused.
		/// </summary>
		public int GetNewNodeId()
		{
			var result = 0;
			if (this.Nodes.Any())
			{
				result = this.Nodes.Max(item => item.Id);
			}
			return result + 1;
		}

		/// <summary>
		/// Reads Assignments.Id from each linear object. Because result starts at 0, negative ids
		/// are ignored and an empty list gives 1; for ids 2 and 5 the result is 6.
		/// </summary>
		public int GetNewStiffenerId()
		{
			var result = 0;
			foreach (var lineStiffener in this.LinearObjects)
			{
				result = Math.Max(lineStiffener.Assignments.Id, result);
			}
			return result + 1;
		}

		/// <summary>
		/// Works the same way as GetNewStiffenerId but uses Assignments.PlateId; for plate ids 1
		/// and 4 the result is 5.
		/// </summary>
		public int GetNewPlateId()
		{
			var result = 0;
			foreach (var plate in this.Plates)
			{
				result = Math.Max(plate.Assignments.PlateId, result);
			}
			return result + 1;
		}

		/// <summary>
		/// Changes the given plates in place. The first pass gives each plate whose id is zero or
		/// negative a new id above the current maximum. If ids still repeat, every id is cleared
		/// and the list is numbered 1..n in list order. Example: ids 2,0,2 become 2,3,2, which
		/// still repeat, then 0,0,0, then 1,2,3.
		/// </summary>
		public static void ReAssignUniqueShapeId(IList<Plate> polygons)
		{
			Action<IList<Plate>> ReassignId = shapes =>
			{
				var tempId = shapes.Any()
					? shapes.Max(item => item.Assignments.PlateId) + 1
					: 1;
				foreach (Plate p in shapes)
				{
					if (p.Assignments.PlateId <= 0)
					{
						p.Assignments.PlateId = tempId++;
					}
				}
			};

			ReassignId(polygons);
			// The check covers the whole list, so repeated positive ids that the first pass never
			// touches also trigger the full renumbering.
			if (polygons.Select(item => item.Assignments.PlateId).Distinct().Count() != polygons.Count)
			{
				// After every id is set to 0, the maximum is 0, so the second pass starts at 1.
				CollectionExtensions2.ForEach(polygons, item => item.Assignments.PlateId = 0);
				ReassignId(polygons);
			}
		}

		[NotNull]
		public BoundingBoxData CalculateBoundingBox()
		{
			// Points come from node locations, both ends of each linear object, and every polygon
			// point of each plate.
			var points = this.Nodes.Select(x => x.Location).ToList();
			points.AddRange(this.LinearObjects.Select(x => x.StartPoint));
			points.AddRange(this.LinearObjects.Select(x => x.EndPoint));
			points.AddRange(this.Plates.SelectMany(b => b.GetPolygonsPoints()));

			// With no geometry, the parameterless BoundingBoxData is returned instead of building
			// one from an empty point list.
			return points.Any() ? new BoundingBoxData(points) : new BoundingBoxData();
		}
	}
}
