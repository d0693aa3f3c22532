/*
 * Stages definition assignments for wall-model elements and builds the units a loaded wall storage
 * model is set to. DefinitionAssignments keeps pending plate, stiffener, support and spring
 * definitions in dictionaries keyed by shapes, linear objects and nodes, apart from the elements'
 * own assignments. Its getters prefer a staged value and otherwise fall back to the element's
 * current one, and ApplyAssignments writes staged values onto elements still in the model.
 * WallUnitsApplier converts a storage model into the user's default units for its unit system,
 * with factory units as the fallback, and then sets both its metric and English unit sets.
 * ApplicationInfoProvider returns a fixed application name.
 */
using App.UnitDisplay;
using MeldaZa.CoreAssets.AppManager.Wall.Services;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Units;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EditorSupport
{
	/// <summary>
	/// Elements are not changed when a value is set here; that happens only when ApplyAssignments
	/// runs with apply set to true.
	/// </summary>
	internal sealed class DefinitionAssignments
	{
		public Dictionary<ShapeModel, PlateDefinitionModel> ShapeAssignments
		{
			get
			{
				return this.shapeAssignments;
			}
		}
		public Dictionary<LinearObjectModel, StiffenerDefinitionModel> StiffenerAssignments
		{
			get
			{
				return this.stiffenerAssignments;
			}
		}
		public Dictionary<NodeModel, SupportDefinitionModel> NodeSupportAssignments
		{
			get
			{
				return this.nodeSupportAssignments;
			}
		}
		public Dictionary<NodeModel, SpringDefinitionModel> NodeSpringsAssignments
		{
			get
			{
				return this.nodeSpringsAssignments;
			}
		}
		public Dictionary<LinearObjectModel, SupportDefinitionModel> StiffenerSupportAssignments
		{
			get
			{
				return this.stiffenerSupportAssignments;
			}
		}
		/// <summary>
		/// Returns true if at least one staged key is still in the model. With apply false this is
		/// only a check and nothing is written or cleared. Staged entries for elements no longer in
		/// the model are skipped. For example, with shapes A and B staged and B removed from the
		/// model, applying writes A's plate, returns true and then drops both entries.
		/// </summary>
		public bool ApplyAssignments(WallModel model, bool apply)
		{
			bool result = false;
			foreach (KeyValuePair<ShapeModel, PlateDefinitionModel> current in this.ShapeAssignments)
			{
				if (model.Shapes.Contains(current.Key))
				{
					if (apply)
					{
						current.Key.Assignments.PlateDefinition = current.Value;
					}
					result = true;
				}
			}
			foreach (KeyValuePair<LinearObjectModel, StiffenerDefinitionModel> current2 in this.StiffenerAssignments)
			{
				if (model.LinearObjects.Contains(current2.Key))
				{
					if (apply)
					{
						current2.Key.LinearObjectAssignments.StiffenerDefinition = current2.Value;
					}
					result = true;
				}
			}
			foreach (KeyValuePair<NodeModel, SupportDefinitionModel> current3 in this.NodeSupportAssignments)
			{
				if (model.Nodes.Contains(current3.Key))
				{
					if (apply)
					{
						current3.Key.Assignments.SupportDefinition = current3.Value;
					}
					result = true;
				}
			}
			foreach (KeyValuePair<NodeModel, SpringDefinitionModel> current4 in this.NodeSpringsAssignments)
			{
				if (model.Nodes.Contains(current4.Key))
				{
					if (apply)
					{
						current4.Key.Assignments.SpringDefinition = current4.Value;
					}
					result = true;
				}
			}
			foreach (KeyValuePair<LinearObjectModel, SupportDefinitionModel> current5 in this.StiffenerSupportAssignments)
			{
				if (model.LinearObjects.Contains(current5.Key))
				{
					if (apply)
					{
						current5.Key.LinearObjectAssignments.SupportDefinition = current5.Value;
					}
					result = true;
				}
			}
			// Staging is emptied only after a real apply, so later getters read the values just
			// written to the elements.
			if (apply)
			{
				this.ClearAll();
			}
			return result;
		}
		public void ClearAll()
		{
			this.ShapeAssignments.Clear();
			this.StiffenerAssignments.Clear();
			this.NodeSupportAssignments.Clear();
			this.NodeSpringsAssignments.Clear();
			this.StiffenerSupportAssignments.Clear();
		}
		public void SetNodeSupport(NodeModel node, SupportDefinitionModel support)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			// The indexer replaces any earlier staged value for the same node. A null support is
			// stored as null and later written as null by ApplyAssignments, but GetNodeSupport
			// shows the node's current value instead.
			this.NodeSupportAssignments[node] = support;
		}
		public void SetNodeSpring(NodeModel node, SpringDefinitionModel spring)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			this.NodeSpringsAssignments[node] = spring;
		}
		public void SetStiffenerSupport(LinearObjectModel linearObject, SupportDefinitionModel support)
		{
			if (linearObject == null)
			{
				throw new ArgumentNullException("support");
			}
			this.StiffenerSupportAssignments[linearObject] = support;
		}
		public SupportDefinitionModel GetNodeSupport(NodeModel node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			// When the staged lookup yields null, the node's own definition is returned. Callers
			// therefore see the pending value if there is one, and otherwise the applied one.
			return DictionaryExtensions.GetValue(this.NodeSupportAssignments, node) ?? node.Assignments.SupportDefinition;
		}
		public SpringDefinitionModel GetNodeSpring(NodeModel node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			return DictionaryExtensions.GetValue(this.NodeSpringsAssignments, node) ?? node.Assignments.SpringDefinition;
		}
		public SupportDefinitionModel GetStiffenerSupport(LinearObjectModel linearObject)
		{
			if (linearObject == null)
			{
				throw new ArgumentNullException("support");
			}
			return DictionaryExtensions.GetValue(this.StiffenerSupportAssignments, linearObject) ?? linearObject.LinearObjectAssignments.SupportDefinition;
		}
		public void SetShapePlate(ShapeModel shape, PlateDefinitionModel plate)
		{
			if (shape == null)
			{
				throw new ArgumentNullException("shape");
			}
			this.ShapeAssignments[shape] = plate;
		}
		/// <summary>
		/// Unlike the other getters, a null shape returns null here instead of throwing.
		/// </summary>
		public PlateDefinitionModel GetShapePlate(ShapeModel shape)
		{
			if (shape == null)
			{
				return null;
			}
			PlateDefinitionModel plateDefinitionModel = DictionaryExtensions.GetValue(this.ShapeAssignments, shape);
			return plateDefinitionModel ?? shape.Assignments.PlateDefinition;
		}
		/// <summary>
		/// Only shapes that already have a staged entry are changed; unstaged shapes are left
		/// alone. The keys are copied to a list because writing to the dictionary while enumerating
		/// its Keys would break the enumeration.
		/// </summary>
		public bool ReplaceAllShapePlates(PlateDefinitionModel plate)
		{
			List<ShapeModel> enumerable = this.ShapeAssignments.Keys.ToList();
			bool result = false;
			foreach (ShapeModel current in enumerable)
			{
				PlateDefinitionModel plateDefinitionModel = this.ShapeAssignments[current];
				// The result becomes true once any previous staged plate differs from the new one
				// by ==. For example, {A: p1, B: p2} replaced with p2 returns true because of A,
				// and both end as p2. An empty staging returns false.
				result = (result || !(plateDefinitionModel == plate));
				this.ShapeAssignments[current] = plate;
			}
			return result;
		}
		public void SetStiffener(LinearObjectModel linearObject, StiffenerDefinitionModel stiffener)
		{
			if (linearObject == null)
			{
				throw new ArgumentNullException("linearObject");
			}
			this.StiffenerAssignments[linearObject] = stiffener;
		}
		public StiffenerDefinitionModel GetStiffener(LinearObjectModel linearObject)
		{
			if (linearObject == null)
			{
				throw new ArgumentNullException("linearObject");
			}
			StiffenerDefinitionModel stiffenerDefinitionModel = DictionaryExtensions.GetValue(this.StiffenerAssignments, linearObject);
			return stiffenerDefinitionModel ?? linearObject.LinearObjectAssignments.StiffenerDefinition;
		}
		/// <summary>
		/// Works like ReplaceAllShapePlates on the staged stiffeners: only staged keys change, and
		/// the result reports whether any of them had a different value.
		/// </summary>
		public bool ReplaceAllStiffeners(StiffenerDefinitionModel stiffener)
		{
			List<LinearObjectModel> enumerable = this.StiffenerAssignments.Keys.ToList();
			bool result = false;
			foreach (LinearObjectModel current in enumerable)
			{
				StiffenerDefinitionModel stiffenerDefinitionModel = this.StiffenerAssignments[current];
				result = (result || !(stiffenerDefinitionModel == stiffener));
				this.StiffenerAssignments[current] = stiffener;
			}
			return result;
		}

		private readonly Dictionary<ShapeModel, PlateDefinitionModel> shapeAssignments = new Dictionary<ShapeModel, PlateDefinitionModel>();
		private readonly Dictionary<LinearObjectModel, StiffenerDefinitionModel> stiffenerAssignments = new Dictionary<LinearObjectModel, StiffenerDefinitionModel>();
		private readonly Dictionary<NodeModel, SupportDefinitionModel> nodeSupportAssignments = new Dictionary<NodeModel, SupportDefinitionModel>();
		private readonly Dictionary<NodeModel, SpringDefinitionModel> nodeSpringsAssignments = new Dictionary<NodeModel, SpringDefinitionModel>();
		private readonly Dictionary<LinearObjectModel, SupportDefinitionModel> stiffenerSupportAssignments = new Dictionary<LinearObjectModel, SupportDefinitionModel>();
	}
	/// <summary>
	/// Acts as a storage transformer that rewrites a model's values and unit sets in place and
	/// returns the same instance.
	/// </summary>
	internal sealed class WallUnitsApplier : IWallStorageTransformer
	{
		private readonly ISettingsManager settingsManager;

		public WallUnitsApplier(ISettingsManager settingsManager)
		{
			this.settingsManager = settingsManager;
		}

		public WallStorageModel TransformStorageModel(WallStorageModel model)
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
			WallUnits wallUnits;
			// Any unit system other than SIMetric is treated as US customary.
			if (model.ModelInfo.UnitSystem != UnitSystem.SIMetric)
			{
				wallUnits = (this.settingsManager.UserDefaultUSCustomaryUnits ?? WallUnitsFactory.GetWallUnitsWithForcePerArea(UnitSystem.USCustomary));
			}
			else
			{
				wallUnits = (this.settingsManager.UserDefaultSIMetricUnits ?? WallUnitsFactory.GetWallUnitsWithForcePerArea(UnitSystem.SIMetric));
			}
			WallUnits wallUnits2 = wallUnits;
			// This is null only if both the user setting and the factory give null; the values are
			// then left unconverted, but the unit sets are still assigned.
			if (wallUnits2 == null)
			{
				this.ApplyDefaultUnits(model);
				return model;
			}
			// Converts from the units the model currently holds into the target units. This has to
			// run before ApplyDefaultUnits, which replaces the model's unit sets.
			UnitsConverter unitsConverter = new UnitsConverter(model.Units, wallUnits2);
			unitsConverter.ConvertStorageModel(model);
			this.ApplyDefaultUnits(model);
			return model;
		}
		private void ApplyDefaultUnits(WallStorageModel model)
		{
			// Both unit sets are rebuilt from the settings on every call, whichever system the
			// model uses.
			model.MetricUnits = new WallUnits(settingsManager.UserDefaultSIMetricUnits ?? WallUnitsFactory.GetWallUnitsWithForcePerArea(UnitSystem.SIMetric));
			model.EnglishUnits = new WallUnits(settingsManager.UserDefaultUSCustomaryUnits ?? WallUnitsFactory.GetWallUnitsWithForcePerArea(UnitSystem.USCustomary));
		}
	}
	internal sealed class ApplicationInfoProvider : IApplicationInfoProvider
	{
		public string ApplicationName
		{
			get
			{
				return this.applicationName;
			}
		}

		/// <summary>
		/// Fixed name, returned as is by ApplicationName.
		/// </summary>
		private readonly string applicationName = "spWall";
	}
}
