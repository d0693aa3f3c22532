using System;
using System.Collections.Generic;
using System.Linq;
using Wall.Project;
using MeshGeneration;
using Runtime.Utilities;
using SchemaAndOptions;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.Solver;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Units;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results;

namespace MeldaZa.CoreAssets.AppManager.Wall.Services
{
    /// <summary>
    /// Applies unit conversion beween different unit systems to Building-related entities.
    /// </summary>
    public class UnitsConverter
    {
        private readonly IWallUnits sourceUnits;
        private readonly IWallUnits targetUnits;

        private readonly LengthConverter lengthConverter = new LengthConverter();
        private readonly UnitConversion.AngleConverter angleConverter = new UnitConversion.AngleConverter();
        private readonly UnitConversion.DensityAndUnitWeightConverter densityConverter = new UnitConversion.DensityAndUnitWeightConverter();
        private readonly UnitConversion.ForcePerAreaUnitConverter forcePerAreaConverter = new UnitConversion.ForcePerAreaUnitConverter();
        private readonly UnitConversion.DimensionlessConverter dimensionlessConverter = new UnitConversion.DimensionlessConverter();
        private readonly UnitConversion.ForcePerLengthUnitConverter forcePerLengthConverter = new UnitConversion.ForcePerLengthUnitConverter();
        private readonly UnitConversion.ForceUnitConverter forceConverter = new UnitConversion.ForceUnitConverter();
        private readonly UnitConversion.MomentUnitConverter momentConverter = new UnitConversion.MomentUnitConverter();
        private readonly UnitConversion.MomentPerLengthConverter momentPerLengthConverter = new UnitConversion.MomentPerLengthConverter();
        private readonly UnitConversion.AreaConverter areaConverter = new UnitConversion.AreaConverter();
        private readonly UnitConversion.AreaPerLengthConverter areaPerLengthConverter = new UnitConversion.AreaPerLengthConverter();
        private readonly UnitConversion.MomentPerAngleConverter momentPerAngleConverter = new UnitConversion.MomentPerAngleConverter();

        /// <summary>
        /// Creates an instance of the <see cref="UnitsConverter"/> class.
        /// </summary>
        /// <param name="source">The source wall units descriptor.</param>
        /// <param name="target">The target wall units descriptor.</param>
        /// <exception cref="System.ArgumentNullException">source</exception>
        /// <exception cref="ArgumentNullException">target</exception>
        public UnitsConverter(IWallUnits source, IWallUnits target)
        {
            // Both descriptors are required. Every conversion reads its unit pair from them, so a
            // null here would fail only later.
            sourceUnits = source ?? throw new ArgumentNullException(nameof(source));
            targetUnits = target ?? throw new ArgumentNullException(nameof(target));
        }

        /// <summary>
        /// Gets the source wall units descriptor.
        /// </summary>
        public IWallUnits Source
        {
            get { return sourceUnits; }
        }

        /// <summary>
        /// Gets the target wall units descriptor.
        /// </summary>
        public IWallUnits Target
        {
            get { return targetUnits; }
        }

        #region Convert Results

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="result">The results instance to convert.</param>
        public void ConvertStiffenerInternalForces(StiffenerInternalForces result)
        {
            ConvertStiffenerNodeForces(result.StartForces);
            ConvertStiffenerNodeForces(result.EndForces);
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="result">The results instance to convert.</param>
        public void ConvertCrossSectionalForces(CrossSectionalForces result)
        {
            // Results are stored as float. Each value is converted in double precision and
            // narrowed back, so very large or very small values lose precision.
            result.Vux = (float)ConvertForce(result.Vux);
            result.Vuz = (float)ConvertForce(result.Vuz);
            result.Nuy = (float)ConvertForce(result.Nuy);
            result.Mux = (float)ConvertMoment(result.Mux);
            result.Muy = (float)ConvertMoment(result.Muy);
            result.Muz = (float)ConvertMoment(result.Muz);
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="result">The results instance to convert.</param>
        public void ConvertStiffenerNodeForces(StiffenerNodeInternalForces result)
        {
            result.Nx = (float)ConvertForce(result.Nx);
            result.Vy = (float)ConvertForce(result.Vy);
            result.Vz = (float)ConvertForce(result.Vz);
            result.Tx = (float)ConvertMoment(result.Tx);
            result.BMy = (float)ConvertMoment(result.BMy);
            result.BMz = (float)ConvertMoment(result.BMz);
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="result">The results instance to convert.</param>
        public void ConvertShearStrengthEnvelope(WallConcreteShearStrengthEnvelope result)
        {
            result.Vu = (float)ConvertForce(result.Vu);
            result.Nu = (float)ConvertForce(result.Nu);
            result.PhiVc = (float)ConvertForce(result.PhiVc);
            result.Mu = (float)ConvertMoment(result.Mu);
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="result">The results instance to convert.</param>
        public void ConvertElementForces(ElementInternalForcesAndMoments result)
        {
            // Membrane forces are per unit length and plate moments are per unit length, so they
            // use the per-length converters, not the force and moment ones.
            result.Nxx = (float)ConvertForcePerLength(result.Nxx);
            result.Nxy = (float)ConvertForcePerLength(result.Nxy);
            result.Nyy = (float)ConvertForcePerLength(result.Nyy);
            result.Mxx = (float)ConvertMomentPerLength(result.Mxx);
            result.Mxy = (float)ConvertMomentPerLength(result.Mxy);
            result.Myy = (float)ConvertMomentPerLength(result.Myy);
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="result">The results instance to convert.</param>
        public void ConvertNodeDisplacementEnvelope(NodeDisplacementEnvelope result)
        {
            // Both ends of each envelope are converted with the same length scale, so the sign and
            // order of the min and max are preserved.
            result.Dx.MaxPositiveValue = (float)ConvertTranslation(result.Dx.MaxPositiveValue);
            result.Dx.MinNegativeValue = (float)ConvertTranslation(result.Dx.MinNegativeValue);
            result.Dy.MaxPositiveValue = (float)ConvertTranslation(result.Dy.MaxPositiveValue);
            result.Dy.MinNegativeValue = (float)ConvertTranslation(result.Dy.MinNegativeValue);
            result.Dz.MaxPositiveValue = (float)ConvertTranslation(result.Dz.MaxPositiveValue);
            result.Dz.MinNegativeValue = (float)ConvertTranslation(result.Dz.MinNegativeValue);
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="result">The results instance to convert.</param>
        public void ConvertPlateFlexureEnvelope(PlateFlexureReinforcementEnvelope result)
        {
            // Plate steel areas are per unit length, while the stiffener As and Al values use
            // plain area.
            result.AreaOfSteel_h = (float)ConvertReinforcementAreaPerLength(result.AreaOfSteel_h);
            result.AreaOfSteel_v = (float)ConvertReinforcementAreaPerLength(result.AreaOfSteel_v);
            result.Mu_h = (float)ConvertMomentPerLength(result.Mu_h);
            result.Mu_v = (float)ConvertMomentPerLength(result.Mu_v);
            result.Pu_h = (float)ConvertForcePerLength(result.Pu_h);
            result.Pu_v = (float)ConvertForcePerLength(result.Pu_v);
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="result">The results instance to convert.</param>
        public void ConvertPlateCracking(PlateCracking result)
        {
            //nothing to convert
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="result">The results instance to convert.</param>
        public void ConvertStiffenerReinforcementSummary(StiffenerReinforcementEnvelopeSummary result)
        {
            result.As = (float)ConvertReinforcementArea(result.As);
            result.Al = (float)ConvertReinforcementArea(result.Al);
            result.Avs_y = (float)ConvertReinforcementAreaPerLength(result.Avs_y);
            result.Avs_z = (float)ConvertReinforcementAreaPerLength(result.Avs_z);
            result.Ats = (float)ConvertReinforcementAreaPerLength(result.Ats);
            // The maximum spacing is rounded to the target section precision, unlike the other
            // result values.
            result.MaxSpacing = (float)ConvertSectionDimension(result.MaxSpacing);
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="result">The results instance to convert.</param>
        public void ConvertStiffenerTorsionEnvelope(StiffenerTorsionReinforcementEnvelope result)
        {
            result.Ats = (float)ConvertReinforcementAreaPerLength(result.Ats);
            result.Al = (float)ConvertReinforcementArea(result.Al);
            result.MaxSpacing = (float)ConvertSectionDimension(result.MaxSpacing);
            result.Pu = (float)ConvertForce(result.Pu);
            result.Vu = (float)ConvertForce(result.Vu);
            result.Tu = (float)ConvertMoment(result.Tu);
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="result">The results instance to convert.</param>
        public void ConvertStiffenerShearEnvelope(StiffenerShearReinforcementEnvelope result)
        {
            result.Avs_y = (float)ConvertReinforcementAreaPerLength(result.Avs_y);
            result.Avs_z = (float)ConvertReinforcementAreaPerLength(result.Avs_z);
            result.MaxSpacing_z = (float)ConvertSectionDimension(result.MaxSpacing_z);
            result.MaxSpacing_y = (float)ConvertSectionDimension(result.MaxSpacing_y);
            result.Pu_y = (float)ConvertForce(result.Pu_y);
            result.Pu_z = (float)ConvertForce(result.Pu_z);
            result.Vu_y = (float)ConvertForce(result.Vu_y);
            result.Vu_z = (float)ConvertForce(result.Vu_z);
            result.Tu_y = (float)ConvertMoment(result.Tu_y);
            result.Tu_z = (float)ConvertMoment(result.Tu_z);
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="result">The results instance to convert.</param>
        public void ConvertStiffenerFlexureEnvelope(StiffenerFlexureReinforcementEnvelope result)
        {
            result.As = (float)ConvertReinforcementArea(result.As);
            result.Muy = (float)ConvertMoment(result.Muy);
            result.Muz = (float)ConvertMoment(result.Muz);
            result.Pu = (float)ConvertForce(result.Pu);
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="result">The results instance to convert.</param>
        public void ConvertNodeReactionEnvelope(NodeReactionEnvelope result)
        {
            // The moment and force envelope ends are converted separately per axis. Both the min
            // and max must be converted for each axis to keep them consistent.
            result.Mx.MinNegativeValue = (float)ConvertMoment(result.Mx.MinNegativeValue);
            result.Mx.MaxPositiveValue = (float)ConvertMoment(result.Mx.MaxPositiveValue);
            result.My.MinNegativeValue = (float)ConvertMoment(result.My.MinNegativeValue);
            result.My.MaxPositiveValue = (float)ConvertMoment(result.My.MaxPositiveValue);
            result.Mz.MinNegativeValue = (float)ConvertMoment(result.Mz.MinNegativeValue);
            result.Mz.MaxPositiveValue = (float)ConvertMoment(result.Mz.MaxPositiveValue);
            result.Fx.MinNegativeValue = (float)ConvertForce(result.Fx.MinNegativeValue);
            result.Fx.MaxPositiveValue = (float)ConvertForce(result.Fx.MaxPositiveValue);
            result.Fy.MinNegativeValue = (float)ConvertForce(result.Fy.MinNegativeValue);
            result.Fy.MaxPositiveValue = (float)ConvertForce(result.Fy.MaxPositiveValue);
            result.Fz.MinNegativeValue = (float)ConvertForce(result.Fz.MinNegativeValue);
            result.Fz.MaxPositiveValue = (float)ConvertForce(result.Fz.MaxPositiveValue);
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="result">The results instance to convert.</param>
        public void ConvertNodeReaction(NodeReaction result)
        {
            result.Fx = (float)ConvertForce(result.Fx);
            result.Fy = (float)ConvertForce(result.Fy);
            result.Fz = (float)ConvertForce(result.Fz);
            result.Mx = (float)ConvertMoment(result.Mx);
            result.My = (float)ConvertMoment(result.My);
            result.Mz = (float)ConvertMoment(result.Mz);
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="result">The results instance to convert.</param>
        public void ConvertPointLoad(PointLoad result)
        {
            result.Px = (float)ConvertForce(result.Px);
            result.Py = (float)ConvertForce(result.Py);
            result.Pz = (float)ConvertForce(result.Pz);
            result.Mx = (float)ConvertMoment(result.Mx);
            result.My = (float)ConvertMoment(result.My);
            result.Mz = (float)ConvertMoment(result.Mz);
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="node">The node instance to convert.</param>
        public void ConvertModelNode(MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model.Node node)
        {
            // The node coordinates use the non-rounding structure conversion, and all three of X,
            // Y and Z are converted.
            node.X = (float)ConvertStructureDimension((double)node.X);
            node.Y = (float)ConvertStructureDimension((double)node.Y);
            node.Z = (float)ConvertStructureDimension((double)node.Z);
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="result">The results instance to convert.</param>
        public void ConvertNodeDisplacement(NodeDisplacement result)
        {
            result.Dx = (float)ConvertTranslation(result.Dx);
            result.Dy = (float)ConvertTranslation(result.Dy);
            result.Dz = (float)ConvertTranslation(result.Dz);
            // Rotations are converted as angles, independently of the length unit used for the
            // translations.
            result.Rx = (float)ConvertRotation(result.Rx);
            result.Ry = (float)ConvertRotation(result.Ry);
            result.Rz = (float)ConvertRotation(result.Rz);
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="cache">The results instance to convert.</param>
        public void ConvertEngineResults(EngineResultsCache cache)
        {
            // Every conversion here mutates the cache in place. Calling this twice on the same
            // cache converts the values twice.
            cache.StiffenerInternalForces.ForEach(ConvertStiffenerInternalForces);
            cache.NodeDisplacementEnvelopes.ForEach(ConvertNodeDisplacementEnvelope);
            cache.AreaElementInternalForcesAndMoments.ForEach(ConvertElementForces);
            cache.NodeDisplacements.ForEach(ConvertNodeDisplacement);
            cache.PlateFlexureReinforcementEnvelopes.ForEach(ConvertPlateFlexureEnvelope);
            cache.PlateCrackings.ForEach(ConvertPlateCracking);
            cache.CrossSectionalForces.ForEach(ConvertCrossSectionalForces);
            cache.WallConcreteInPlaneShearStrengthEnvelopes.ForEach(ConvertShearStrengthEnvelope);
            cache.WallConcreteOutOfPlaneShearStrengthEnvelopes.ForEach(ConvertShearStrengthEnvelope);
            cache.StiffenerReinforcementEnvelopeSummary.ForEach(ConvertStiffenerReinforcementSummary);
            cache.StiffenerTorsionReinforcementEnvelopes.ForEach(ConvertStiffenerTorsionEnvelope);
            cache.StiffenerShearReinforcementEnvelopes.ForEach(ConvertStiffenerShearEnvelope);
            cache.StiffenerFlexureReinforcementEnvelopes.ForEach(ConvertStiffenerFlexureEnvelope);
            cache.NodeReactionEnvelopes_Ultimate.ForEach(ConvertNodeReactionEnvelope);
            cache.NodeReactionEnvelopes_Service.ForEach(ConvertNodeReactionEnvelope);
            // NodeReactions is a list of lists, so each inner list is passed through
            // ConvertNodeReactions.
            cache.NodeReactions.ForEach(ConvertNodeReactions);
            cache.SumOfRactionsAtCenterOfGravity.ForEach(ConvertNodeReaction);
            cache.SumOfLoadsAtCenterOfGravity.ForEach(ConvertPointLoad);
            // The centre of gravity may be absent, and only then is it skipped. All other
            // collections are assumed non-null.
            if (cache.CenterOfGravity != null)
            {
                ConvertModelNode(cache.CenterOfGravity);
            }
        }

        /// <summary>
        /// Converts every reaction in one group of NodeReactions.
        /// </summary>
        private void ConvertNodeReactions(List<NodeReaction> reactions)
        {
            reactions.ForEach(ConvertNodeReaction);
        }

        #endregion

        #region Convert Entities

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="source">The analytical model instance to convert.</param>
        /// <returns>
        /// A new instance of analytical model with an units system represented by Target.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">source</exception>
        public AnalyticalModel ConvertAnalyticalModel(AnalyticalModel source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // The new element array has the same length as the source one. FillElementGrid fills
            // it further down, once the converted grid lines exist.
            var modelElements = new MeshElement[source.Elements.Length];
            // Only the X count is given here. Both line lists are filled from the source positions
            // just below, so the grid keeps the same number of lines in each direction.
            var lines = new GridLines2(source.Lines.CountX);
            var result = new AnalyticalModel(modelElements, lines)
            {
                NumberOfElements = source.NumberOfElements
            };

            // The grid lines must be converted before FillElementGrid runs, because that call lays
            // out the elements from these positions.
            source.Lines.LinesY.ForEach(position => lines.LinesY.Add(ConvertStructureDimension(position)));
            source.Lines.LinesX.ForEach(position => lines.LinesX.Add(ConvertStructureDimension(position)));

            // Joints are rebuilt first because the dictionary below and every element relink look
            // joints up by JointId in this collection.
            result.Joints.AddRange(source.Joints.Select(joint => new MeshJoint(ConvertDataPoint(joint.Location), joint)));
            // Each point is cloned before conversion because ConvertDataPoint3D changes the point
            // it receives in place. Without the clone the source model's outlines would be
            // converted as well.
            result.Outlines.AddRange(source.Outlines.Select(outline => new InnerLine(outline.Points.Transform(point3D => ConvertDataPoint3D((devDept.Geometry.Point3D)point3D.Clone())))));
            result.InnerLines.AddRange(source.InnerLines.Select(innerLine => new InnerLine(innerLine.Points.Transform(point3D => ConvertDataPoint3D((devDept.Geometry.Point3D)point3D.Clone())))));
            // Stiffener and linear elements are cloned here, but they still reference the source
            // model's element and joints. The loop after BuildIndexes rebinds them to this model.
            result.StiffenerElements.AddRange(source.StiffenerElements.Select(element => element.Clone()));
            result.LinearElements.AddRange(source.LinearElements.Select(element => element.Clone()));

            // ToDictionary throws ArgumentException if two joints share a JointId, so joint ids
            // must be unique within the source model.
            var joints = result.Joints.ToDictionary(joint => joint.JointId);
            // The element grid is rebuilt from the converted lines. The loop below then copies
            // per-cell data from the source element at the same (i, j) cell. This relies on both
            // grids having identical dimensions.
            AnalyticalModelBuilder.FillElementGrid(modelElements, lines, 1d, TokenCancellationSignal.None);

            for (var i = 0; i < lines.CountX; i++)
            {
                for (var j = 0; j < lines.CountY; j++)
                {
                    // Cells with no element in either model are skipped, so a hole in the source
                    // grid stays a hole in the result.
                    var sourceElement = source.GetElementAt(i, j);
                    if (sourceElement == null)
                    {
                        continue;
                    }

                    var targetElement = result.GetElementAt(i, j);
                    if (targetElement == null)
                    {
                        continue;
                    }

                    // Corner joints are resolved by id against the new joints, so elements point
                    // at the converted locations rather than at the source joints. A missing id
                    // yields whatever GetValue returns for an absent key.
                    targetElement.TopLeftJoint = sourceElement.TopLeftJoint != null ? joints.GetValue(sourceElement.TopLeftJoint.JointId) : null;
                    targetElement.BottomLeftJoint = sourceElement.BottomLeftJoint != null ? joints.GetValue(sourceElement.BottomLeftJoint.JointId) : null;
                    targetElement.TopRightJoint = sourceElement.TopRightJoint != null ? joints.GetValue(sourceElement.TopRightJoint.JointId) : null;
                    targetElement.BottomRightJoint = sourceElement.BottomRightJoint != null ? joints.GetValue(sourceElement.BottomRightJoint.JointId) : null;
                    targetElement.ModelShape = sourceElement.ModelShape;
                    // These values are assigned by reference and are not converted. Result data
                    // held here stays in the source units and is shared with the source element.
                    targetElement.DisplacementValues = sourceElement.DisplacementValues;
                    targetElement.NodalValues = sourceElement.NodalValues;
                    targetElement.Id = sourceElement.Id;
                    targetElement.ShapeGeometry = sourceElement.ShapeGeometry;
                    targetElement.Shape = sourceElement.Shape;
                    targetElement.VerticalStiffener = sourceElement.VerticalStiffener;
                    targetElement.HorizontalStiffener = sourceElement.HorizontalStiffener;
                }
            }

            // Indexes must be built before FindElement and FindJoint are used below, since those
            // lookups rely on them.
            result.BuildIndexes();
            // Union drops duplicates, so an element present in both lists is relinked only once.
            var elements = result.StiffenerElements.Union(result.LinearElements);
            foreach (var element in elements)
            {
                // Each reference is replaced with the same-id instance from this model, so no
                // clone keeps pointing into the source model.
                element.Element = element.Element != null ? result.FindElement(element.Element.Id) : null;
                element.StartJoint = element.StartJoint != null ? result.FindJoint(element.StartJoint.JointId) : null;
                element.EndJoint = element.EndJoint != null ? result.FindJoint(element.EndJoint.JointId) : null;
            }

            // Point loads are converted through the new joints. If a joint's PointLoads collection
            // is shared with the source joint, the source loads are converted too.
            foreach (var joint in result.Joints)
            {
                foreach (var load in joint.PointLoads)
                {
                    ConvertPointLoadAssignment(load);
                }
            }

            // The source model's elements, outlines and inner lines are left untouched. The
            // returned model holds the converted geometry.
            return result;
        }

        /// <summary>
        /// Convert the specified model from its current Units system to a Units system specified by the Target variable. 
        /// </summary>
        /// <param name="model">The model to convert.</param>
        /// <exception cref="System.ArgumentNullException">model</exception>
        public void ConvertStorageModel(WallStorageModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            // The model is converted in place. Calling this twice applies the conversion twice.
            model.Plates.ForEach(ConvertPlate);
            model.Nodes.ForEach(ConvertNode);
            model.LinearObjects.ForEach(ConvertLinearObject);
            model.PlateDefinitions.ForEach(ConvertPlateDefinition);
            model.StiffenerDefinitions.ForEach(ConvertStiffenerDefinition);
            model.ConcreteDefinitions.ForEach(ConvertConcreteDefinition);
            model.ReinforcementDefinitions.ForEach(ConvertReinforcementDefinition);
            model.PlateCrackingCoefficientDefinitions.ForEach(ConvertPlateCrackingCoefficient);
            model.StiffenerCrackingCoefficientDefinitions.ForEach(ConvertStiffenerCrackingCoefficient);
            model.SupportDefinitions.ForEach(ConvertSupportDefinition);
            model.SpringDefinitions.ForEach(ConvertSpringDefinition);
            model.PlateDesignCriteriaDefinitions.ForEach(ConvertPlateDesignCriteria);
            model.StiffenerDesignCriteriaDefinitions.ForEach(ConvertStiffenerDesignCriteria);
            model.GridLines.ForEach(ConvertGridLine);
            ConvertDraftingSettings(model.DraftingSettings);
            // This cast throws InvalidCastException if the solver options do not implement
            // IWallCrackingOptions.
            ConvertSolverOptions((IWallCrackingOptions)model.SolverOptions);
            // This cast throws InvalidCastException if the model info does not implement
            // IModelInfo.
            ConvertModelInfo((IModelInfo)model.ModelInfo);
        }

        /// <summary>
        /// Creates a new instance of <see cref="UnitsConverter"/> witch reverses the conversions direction performed by the current instance..
        /// </summary>
        /// <returns>
        /// A new instance of <see cref="UnitsConverter"/> witch reverses the conversions direction performed by the current instance.
        /// </returns>
        public UnitsConverter Reversed()
        {
            // Because section dimensions are rounded, a conversion followed by its reverse may
            // differ slightly from the starting value.
            return new UnitsConverter(Target, Source);
        }

        /// <summary>
        /// Converts the units of the specified definition instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="definition">The model instance to convert.</param>
        /// <exception cref="System.ArgumentNullException">definition</exception>
        public void ConvertDefinition(IDefinition definition)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            //solve type ambiguity by checking explicitly for derived types
            if (definition is ISpringDefinition)
            {
                ConvertSpringDefinition((ISpringDefinition)definition);
                return;
            }

            if (definition is ISupportDefinition)
            {
                ConvertSupportDefinition((ISupportDefinition)definition);
                return;
            }

            if (definition is IPlateDefinition)
            {
                ConvertPlateDefinition((IPlateDefinition)definition);
                return;
            }

            if (definition is IConcreteDefinition)
            {
                ConvertConcreteDefinition((IConcreteDefinition)definition);
                return;
            }

            if (definition is IPlateCrackingCoefficientDefinition)
            {
                ConvertPlateCrackingCoefficient((IPlateCrackingCoefficientDefinition)definition);
                return;
            }

            if (definition is IPlateDesignCriteriaDefinition)
            {
                ConvertPlateDesignCriteria((IPlateDesignCriteriaDefinition)definition);
                return;
            }

            if (definition is IReinforcementDefinition)
            {
                ConvertReinforcementDefinition((IReinforcementDefinition)definition);
                return;
            }

            if (definition is IStiffenerCrackingCoefficientDefinition)
            {
                ConvertStiffenerCrackingCoefficient((IStiffenerCrackingCoefficientDefinition)definition);
                return;
            }

            if (definition is IStiffenerDefinition)
            {
                ConvertStiffenerDefinition((IStiffenerDefinition)definition);
                return;
            }

            if (definition is IStiffenerDesignCriteriaDefinition)
            {
                // A definition matching none of the checked interfaces is left unchanged and
                // raises no error.
                ConvertStiffenerDesignCriteria((IStiffenerDesignCriteriaDefinition)definition);
            }

        }

        /// <summary>
        /// Converts the units of the specified definition instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="definition">The definition instance to convert.</param>
        /// <exception cref="System.ArgumentNullException">definition</exception>
        public void ConvertPlateDefinition(IPlateDefinition definition)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            // The thickness is rounded to the target section precision.
            definition.Thickness = ConvertSectionDimension(definition.Thickness);
        }

        /// <summary>
        /// Converts the units of the specified drafting settings instance from the units system represented by Source to the units system represented by Target.
        /// </summary>
        /// <param name="settings">The settings instance to convert.</param>
        /// <exception cref="System.ArgumentNullException">settings</exception>
        public void ConvertDraftingSettings(DraftingSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            // Drawing grid and snap spacings are converted with the structure unit so they stay
            // aligned with the converted geometry.
            settings.DrawingGridSettings.SpacingX = ConvertStructureDimension(settings.DrawingGridSettings.SpacingX);
            settings.DrawingGridSettings.SpacingY = ConvertStructureDimension(settings.DrawingGridSettings.SpacingY);
            settings.SnappingSettings.SnapSpacingX = ConvertStructureDimension(settings.SnappingSettings.SnapSpacingX);
            settings.SnappingSettings.SnapSpacingY = ConvertStructureDimension(settings.SnappingSettings.SnapSpacingY);
        }

        /// <summary>
        /// Converts the units of the specified options instance to the target units system. 
        /// </summary>
        /// <param name="options">The options instance to convert.</param>
        /// <exception cref="ArgumentNullException">options</exception>
        public void ConvertSolverOptions(IWallCrackingOptions options)
        {
            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }
            // The maximum mesh size is a structure length, while the allowed deflection uses the
            // displacement translation unit.
            options.MaximumMeshSize = ConvertStructureDimension(options.MaximumMeshSize);
            options.UserDefinedMaxAllowedOutOfPlaneDeflection = ConvertTranslation(options.UserDefinedMaxAllowedOutOfPlaneDeflection);
        }

        /// <summary>
        /// Converts the units of the specified model info instance to the target units system. 
        /// </summary>
        /// <param name="modelInfo">The model info instance to convert.</param>
        /// <exception cref="ArgumentNullException">modelInfo</exception>
        public void ConvertModelInfo(IModelInfo modelInfo)
        {
            if (modelInfo == null)
            {
                throw new ArgumentNullException(nameof(modelInfo));
            }
            modelInfo.EdgeExtensionHorizontal = ConvertStructureDimension(modelInfo.EdgeExtensionHorizontal);
            modelInfo.EdgeExtensionVertical = ConvertStructureDimension(modelInfo.EdgeExtensionVertical);
        }

        /// <summary>
        /// Converts the units of the specified definition instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="definition">The definition instance to convert.</param>
        /// <exception cref="System.ArgumentNullException">definition</exception>
        public void ConvertStiffenerDefinition(IStiffenerDefinition definition)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            // All six section dimensions are rounded to the target section precision.
            definition.DimensionB = ConvertSectionDimension(definition.DimensionB);
            definition.DimensionD = ConvertSectionDimension(definition.DimensionD);
            definition.FlangeThicknessLeft = ConvertSectionDimension(definition.FlangeThicknessLeft);
            definition.FlangeThicknessRight = ConvertSectionDimension(definition.FlangeThicknessRight);
            definition.FlangeWidthLeft = ConvertSectionDimension(definition.FlangeWidthLeft);
            definition.FlangeWidthRight = ConvertSectionDimension(definition.FlangeWidthRight);
        }

        /// <summary>
        /// Converts the units of the specified definition instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="definition">The definition instance to convert.</param>
        /// <exception cref="System.ArgumentNullException">definition</exception>
        public void ConvertConcreteDefinition(IConcreteDefinition definition)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            // The modulus and strength have their own unit pairs, even though both are forces per
            // area.
            definition.YoungModulus = ConvertYoungModulus(definition.YoungModulus);
            definition.CompressiveStrength = ConvertStrength(definition.CompressiveStrength);
            definition.DensityAndUnitWeight = ConvertWeightVolume(definition.DensityAndUnitWeight);
        }

        /// <summary>
        /// Converts the units of the specified definition instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="definition">The definition instance to convert.</param>
        /// <exception cref="System.ArgumentNullException">definition</exception>
        public void ConvertReinforcementDefinition(IReinforcementDefinition definition)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            definition.YoungModulus = ConvertYoungModulus(definition.YoungModulus);
            definition.YieldStrength = ConvertStrength(definition.YieldStrength);
        }

        /// <summary>
        /// Converts the units of the specified definition instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="definition">The definition instance to convert.</param>
        /// <exception cref="System.ArgumentNullException">definition</exception>
        public void ConvertPlateCrackingCoefficient(IPlateCrackingCoefficientDefinition definition)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            //no conversion
        }

        /// <summary>
        /// Converts the units of the specified definition instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="definition">The definition instance to convert.</param>
        /// <exception cref="System.ArgumentNullException">definition</exception>
        public void ConvertStiffenerCrackingCoefficient(IStiffenerCrackingCoefficientDefinition definition)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            //no conversion
        }

        /// <summary>
        /// Converts the units of the specified definition instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="definition">The definition instance to convert.</param>
        /// <exception cref="System.ArgumentNullException">definition</exception>
        public void ConvertSupportDefinition(ISupportDefinition definition)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            //no conversion
        }

        /// <summary>
        /// Converts the units of the specified definition instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="definition">The definition instance to convert.</param>
        /// <exception cref="System.ArgumentNullException">definition</exception>
        public void ConvertSpringDefinition(ISpringDefinition definition)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            // The translational stiffnesses use spring linear stiffness units, and the rotational
            // ones use moment per angle.
            definition.Dx = ConvertSpringTranslation(definition.Dx);
            definition.Dy = ConvertSpringTranslation(definition.Dy);
            definition.Dz = ConvertSpringTranslation(definition.Dz);
            definition.Rx = ConvertRotationalStiffness(definition.Rx);
            definition.Ry = ConvertRotationalStiffness(definition.Ry);
            definition.Rz = ConvertRotationalStiffness(definition.Rz);
        }

        /// <summary>
        /// Converts the units of the specified definition instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="definition">The definition instance to convert.</param>
        /// <exception cref="System.ArgumentNullException">definition</exception>
        public void ConvertLoadCaseDefinition(ILoadCaseDefinition definition)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            //no conversion
        }

        /// <summary>
        /// Converts the units of the specified coefficient instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="coefficient">The coefficient instance to convert.</param>
        /// <exception cref="System.ArgumentNullException">coefficient</exception>
        public void ConvertLoadCaseCoefficient(ILoadCaseCoefficient coefficient)
        {
            if (coefficient == null)
            {
                throw new ArgumentNullException(nameof(coefficient));
            }

            //no conversion
        }

        /// <summary>
        /// Converts the units of the specified definition instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="definition">The definition instance to convert.</param>
        /// <exception cref="ArgumentNullException">definition</exception>
        public void ConvertPlateDesignCriteria(IPlateDesignCriteriaDefinition definition)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }
            // The curtain locations are rounded to the target section precision.
            definition.BackCourtainLocationHorizontal = ConvertSectionDimension(definition.BackCourtainLocationHorizontal);
            definition.BackCourtainLocationVertical = ConvertSectionDimension(definition.BackCourtainLocationVertical);
            definition.FrontCourtainLocationHorizontal = ConvertSectionDimension(definition.FrontCourtainLocationHorizontal);
            definition.FrontCourtainLocationVertical = ConvertSectionDimension(definition.FrontCourtainLocationVertical);
        }

        /// <summary>
        /// Converts the units of the specified definition instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="definition">The definition instance to convert.</param>
        /// <exception cref="ArgumentNullException">definition</exception>
        public void ConvertStiffenerDesignCriteria(IStiffenerDesignCriteriaDefinition definition)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }
            // The covers are rounded to the target section precision.
            definition.CoverLongitudinalFrontBack = ConvertSectionDimension(definition.CoverLongitudinalFrontBack);
            definition.CoverLongitudinalLeftRight = ConvertSectionDimension(definition.CoverLongitudinalLeftRight);
            definition.CoverTransverseFrontBack = ConvertSectionDimension(definition.CoverTransverseFrontBack);
            definition.CoverTransverseLeftRight = ConvertSectionDimension(definition.CoverTransverseLeftRight);
        }

        /// <summary>
        /// Converts the units of the specified <see cref="devDept.Geometry.Point3D"/> instance from the Source to the Target units system
        /// considering only its X and Y values.
        /// </summary>
        /// <param name="point">The point to convert.</param>
        /// <returns></returns>
        public devDept.Geometry.Point3D ConvertDataPoint3D(devDept.Geometry.Point3D point)
        {
            // Only X and Y are converted; Z is kept in its original units. The point is changed in
            // place and also returned.
            point.X = ConvertStructureDimension(point.X);
            point.Y = ConvertStructureDimension(point.Y);
            return point;
        }

        /// <summary>
        /// Converts the units of the specified <see cref="Point"/> instance from the Source to the Target units system
        /// considering only its X and Y values.
        /// </summary>
        /// <param name="point">The point to convert.</param>
        /// <returns></returns>
        public Point ConvertDataPoint(Point point)
        {
            // The caller must assign the returned value back. The plate and linear object code
            // below does this, which suggests Point is copied by value.
            point.X = ConvertStructureDimension(point.X);
            point.Y = ConvertStructureDimension(point.Y);
            return point;
        }

        /// <summary>
        /// Converts the units of the specified <see cref="Point"/> instance from the Source to the Target units system
        /// considering only its X and Y values.
        /// </summary>
        /// <param name="point">The nullable point to convert.</param>
        /// <returns></returns>
        public Point? ConvertNullableDataPoint(Point? point)
        {
            if (!point.HasValue)
            {
                return null;
            }

            // The change is made on a copy of the wrapped value and that copy is returned, so the
            // caller has to store the result.
            var innerValue = point.Value;
            innerValue.X = ConvertStructureDimension(innerValue.X);
            innerValue.Y = ConvertStructureDimension(innerValue.Y);
            return innerValue;
        }

        /// <summary>
        /// Converts the units of the specified <see cref="Point3D"/> instance from the Source to the Target units system
        /// considering only its X and Y values.
        /// </summary>
        /// <param name="point">The point to convert.</param>
        /// <returns></returns>
        public Point3D ConvertDataPoint3D(Point3D point)
        {
            // Only X and Y are converted; Z keeps its original value.
            point.X = ConvertStructureDimension(point.X);
            point.Y = ConvertStructureDimension(point.Y);
            return point;
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="node">The node instance to convert.</param>
        public void ConvertNode(INode node)
        {
            // The converted location is written back through the setter. The node's point loads
            // are converted along with it.
            node.Location = ConvertDataPoint(node.Location);
            foreach (var load in node.NodeAssignments.PointLoads)
            {
                ConvertPointLoadAssignment(load);
            }
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="gridLine">The gridline instance to convert.</param>
        /// <exception cref="ArgumentNullException">gridLine</exception>
        public void ConvertGridLine(IGridLine gridLine)
        {
            if (gridLine == null)
            {
                throw new ArgumentNullException(nameof(gridLine));
            }
            // Both location and spacing use the structure unit, so the grid keeps its proportions.
            gridLine.Location = ConvertStructureDimension(gridLine.Location);
            gridLine.Spacing = ConvertStructureDimension(gridLine.Spacing);
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="load">The load instance to convert.</param>
        /// <exception cref="System.ArgumentNullException">load</exception>
        public void ConvertPointLoadAssignment(IPointLoadAssignment load)
        {
            if (load == null)
            {
                throw new ArgumentNullException(nameof(load));
            }

            // Ez is treated as a section dimension, so it is rounded to the target section
            // precision, unlike the forces and moments.
            load.Ez = ConvertSectionDimension(load.Ez);
            load.Px = ConvertForce(load.Px);
            load.Py = ConvertForce(load.Py);
            load.Pz = ConvertForce(load.Pz);
            load.Mx = ConvertMoment(load.Mx);
            load.My = ConvertMoment(load.My);
            load.Mz = ConvertMoment(load.Mz);
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="load">The load instance to convert.</param>
        /// <exception cref="System.ArgumentNullException">load</exception>
        public void ConvertUniformAreaLoadAssignment(IUniformAreaLoadAssignment load)
        {
            if (load == null)
            {
                throw new ArgumentNullException(nameof(load));
            }

            load.Wx = ConvertForcePerArea(load.Wx);
            load.Wy = ConvertForcePerArea(load.Wy);
            load.Wz = ConvertForcePerArea(load.Wz);
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="load">The load instance to convert.</param>
        /// <exception cref="System.ArgumentNullException">load</exception>
        public void ConvertLinearAreaLoadAssignment(ILinearAreaLoadAssignment load)
        {
            if (load == null)
            {
                throw new ArgumentNullException(nameof(load));
            }

            load.BottomWx = ConvertForcePerArea(load.BottomWx);
            load.BottomWy = ConvertForcePerArea(load.BottomWy);
            load.BottomWz = ConvertForcePerArea(load.BottomWz);
            load.TopWx = ConvertForcePerArea(load.TopWx);
            load.TopWy = ConvertForcePerArea(load.TopWy);
            load.TopWz = ConvertForcePerArea(load.TopWz);
            // BottomY and TopY are positions on the structure, so they use structure length units,
            // while the pressures use force per area.
            load.BottomY = ConvertStructureDimension(load.BottomY);
            load.TopY = ConvertStructureDimension(load.TopY);
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="load">The load instance to convert.</param>
        /// <exception cref="System.ArgumentNullException">load</exception>
        public void ConvertUniformLineLoadAssignment(IUniformLineLoadAssignment load)
        {
            if (load == null)
            {
                throw new ArgumentNullException(nameof(load));
            }

            load.Wx = ConvertForcePerLength(load.Wx);
            load.Wy = ConvertForcePerLength(load.Wy);
            load.Wz = ConvertForcePerLength(load.Wz);
            // The eccentricity is a section dimension and is rounded to the target section
            // precision.
            load.Eccentricity = ConvertSectionDimension(load.Eccentricity);
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="linearObject">The linear object instance to convert.</param>
        /// <exception cref="System.ArgumentNullException">linearObject</exception>
        public void ConvertLinearObject(ILinearObject linearObject)
        {
            if (linearObject == null)
            {
                throw new ArgumentNullException(nameof(linearObject));
            }

            // The end points are written back because the converted value is returned, not changed
            // in place.
            linearObject.StartPoint = ConvertDataPoint(linearObject.StartPoint);
            linearObject.EndPoint = ConvertDataPoint(linearObject.EndPoint);
            foreach (var load in linearObject.Assignments.UniformLineLoads)
            {
                ConvertUniformLineLoadAssignment(load);
            }
        }

        /// <summary>
        /// Converts the units of the specified instance from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="plate">The plate instance to convert.</param>
        /// <exception cref="System.ArgumentNullException">plate</exception>
        public void ConvertPlate(Plate plate)
        {
            if (plate == null)
            {
                throw new ArgumentNullException(nameof(plate));
            }

            // The circle centre and rectangle start point are nullable. A missing value stays null
            // and is not defaulted.
            plate.CircleCenter = ConvertNullableDataPoint(plate.CircleCenter);
            plate.CircleRadius = ConvertStructureDimension(plate.CircleRadius);
            plate.RectHeight = ConvertStructureDimension(plate.RectHeight);
            plate.RectWidth = ConvertStructureDimension(plate.RectWidth);
            plate.RectStartPoint = ConvertNullableDataPoint(plate.RectStartPoint);

            foreach (var polygon in plate.Polygons)
            {
                for (var i = 0; i < polygon.Points.Count; i++)
                {
                    // Points are written back by index because the converted value is returned
                    // rather than changed in the list.
                    polygon.Points[i] = ConvertDataPoint(polygon.Points[i]);
                }
            }

            // Only linear and uniform area loads are converted here; point loads are handled per
            // node in ConvertNode.
            plate.Assignments.LinearAreaLoadAssignments.ForEach(ConvertLinearAreaLoadAssignment);
            plate.Assignments.UniformAreaLoadAssignments.ForEach(ConvertUniformAreaLoadAssignment);
        }

        #endregion

        #region Dimensions

        /// <summary>
        /// Converts the specified <see cref="double"/> value from the units system represented by Source to the units system represented by Target. 
        /// Represents spring linear stiffness Dx, Dy, Dz.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns></returns>
        public double ConvertSpringTranslation(double value)
        {
            // Spring linear stiffness is a force per length, but it uses its own unit pair,
            // separate from the distributed force units.
            return forcePerLengthConverter.Convert(Source.SpringLinearStiffness, Target.SpringLinearStiffness, value);
        }

        /// <summary>
        /// Converts the specified <see cref="double"/> value from the units system represented by Source to the units system represented by Target. 
        /// Represents forces Fx, Fy, Fz.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns></returns>
        public double ConvertForce(double value)
        {
            return forceConverter.Convert(Source.ForcesForce, Target.ForcesForce, value);
        }

        /// <summary>
        /// Converts the specified <see cref="double"/> value from the units system represented by Source to the units system represented by Target. 
        /// Represents forces Nxx, Nyy Nxy
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns></returns>
        public double ConvertForcePerLength(double value)
        {
            return forcePerLengthConverter.Convert(Source.ForcesForcePerLength, Target.ForcesForcePerLength, value);
        }

        /// <summary>
        /// Converts the specified <see cref="double"/> value from the units system represented by Source to the units system represented by Target. 
        /// Represents surface load.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns></returns>
        public double ConvertForcePerArea(double value)
        {
            return forcePerAreaConverter.Convert(Source.ForcesForcePerArea, Target.ForcesForcePerArea, value);
        }

        /// <summary>
        /// Converts the specified <see cref="double"/> value from the units system represented by Source to the units system represented by Target. 
        /// Represents forces Mx, My, Mz
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns></returns>
        public double ConvertMoment(double value)
        {
            return momentConverter.Convert(Source.ForcesMoment, Target.ForcesMoment, value);
        }

        /// <summary>
        /// Converts the specified <see cref="double"/> value from the units system represented by Source to the units system represented by Target. 
        /// Represents forces Mxx, Myy Mxy
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns></returns>
        public double ConvertMomentPerLength(double value)
        {
            return momentPerLengthConverter.Convert(Source.ForcesMomentPerLength, Target.ForcesMomentPerLength, value);
        }

        /// <summary>
        /// Converts the specified <see cref="double"/> value from the units system represented by Source to the units system represented by Target. 
        /// Represents forces RotX, RotY, RotZ
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns></returns>
        public double ConvertRotation(double value)
        {
            return angleConverter.Convert(Source.DisplacementRotation, Target.DisplacementRotation, value);
        }

        /// <summary>
        /// Converts the specified <see cref="double"/> value from the units system represented by Source to the units system represented by Target. 
        /// Represents forces Dx, Dy, Dz
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns></returns>
        public double ConvertTranslation(double value)
        {
            return lengthConverter.Convert(Source.DisplacementTranslation, Target.DisplacementTranslation, value);
        }

        /// <summary>
        /// Converts the specified <see cref="double"/> value from the units system represented by Source to the units system represented by Target. 
        /// Represents reinforcement area, i.e. AsTop AsBottom
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns></returns>
        public double ConvertReinforcementArea(double value)
        {
            return areaConverter.Convert(Source.ReinforcementArea, Target.ReinforcementArea, value);
        }

        /// <summary>
        /// Converts the specified <see cref="double"/> value from the units system represented by Source to the units system represented by Target. 
        /// Represents reinforcement area per length.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns></returns>
        public double ConvertReinforcementAreaPerLength(double value)
        {
            return areaPerLengthConverter.Convert(Source.ReinforcementAreaPerLength, Target.ReinforcementAreaPerLength, value);
        }

        /// <summary>
        /// Converts the specified <see cref="double"/> value from the units system represented by Source to the units system represented by Target. 
        /// Represents structure dimensions, i.e. Length, XYZ offsets, Width..
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns></returns>
        public double ConvertStructureDimension(double value)
        {
            // This overload returns the converted length without applying display precision.
            return lengthConverter.Convert(Source.DimensionStructure, Target.DimensionStructure, value);
        }

        /// <summary>
        /// Converts the specified <see cref="double"/> value from the units system represented by Source to the units system represented by Target. 
        /// Represents structure dimensions, i.e. Length, XYZ offsets, Width..
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns></returns>
        public double? ConvertStructureDimension(double? value)
        {
            if (!value.HasValue)
            {
                return null;
            }

            // A null value passes through as null. A non-null value is converted and then rounded
            // to the target structure precision.
            return ApplyDisplayPrecision(lengthConverter.Convert(Source.DimensionStructure, Target.DimensionStructure, value.Value), Target.DimensionStructurePrecision);
        }

        /// <summary>
        /// Converts the specified <see cref="double"/> value from the units system represented by Source to the units system represented by Target. 
        /// Represents cross-section dimension b, h, t, x, y etc..
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns></returns>
        public double ConvertSectionDimension(double value)
        {
            // Section dimensions are always rounded to the target section precision after
            // conversion. Converting with Source and Target swapped therefore may not restore the
            // exact original value.
            return ApplyDisplayPrecision(lengthConverter.Convert(Source.DimensionSection, Target.DimensionSection, value), Target.DimensionSectionPrecision);
        }

        /// <summary>
        /// Converts the specified <see cref="double"/> value from the units system represented by Source to the units system represented by Target. 
        /// Represents angle, i.e. AngleX AngleY AngleZ..
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns></returns>
        public double ConvertAngle(double value)
        {
            return angleConverter.Convert(Source.DimensionAngle, Target.DimensionAngle, value);
        }

        /// <summary>
        /// Converts the specified <see cref="double"/> value from the units system represented by Source to the units system represented by Target. 
        /// Represents Units weight.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns></returns>
        public double ConvertWeightVolume(double value)
        {
            return densityConverter.Convert(Source.MaterialWeightVolume, Target.MaterialWeightVolume, value);
        }

        /// <summary>
        /// Converts the specified <see cref="double"/> value from the units system represented by Source to the units system represented by Target. 
        /// Represents Elastic module.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns></returns>
        public double ConvertYoungModulus(double value)
        {
            // Young's modulus, strength and stress all use the force-per-area converter, but each
            // reads its own unit pair from the descriptors.
            return forcePerAreaConverter.Convert(Source.MaterialYoungModulus, Target.MaterialYoungModulus, value);
        }

        /// <summary>
        /// Converts the specified <see cref="double"/> value from the units system represented by Source to the units system represented by Target. 
        /// Represents Yield and Tensile strength.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns></returns>
        public double ConvertStrength(double value)
        {
            return forcePerAreaConverter.Convert(Source.MaterialStrength, Target.MaterialStrength, value);
        }

        /// <summary>
        /// Converts the specified <see cref="double"/> value from the units system represented by Source to the units system represented by Target. 
        /// Represents material strain.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns></returns>
        public double ConvertStrain(double value)
        {
            return dimensionlessConverter.Convert(Source.MaterialStrain, Target.MaterialStrain, value);
        }

        /// <summary>
        /// Converts the specified <see cref="double"/> value from the units system represented by Source to the units system represented by Target. 
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns></returns>
        public double ConvertStress(double value)
        {
            return forcePerAreaConverter.Convert(Source.MaterialStress, Target.MaterialStress, value);
        }

        /// <summary>
        /// Converts the specified <see cref="double"/> value from the units system represented by Source to the units system represented by Target. 
        /// Represents spring rotational stiffness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns></returns>
        public double ConvertRotationalStiffness(double value)
        {
            // Rotational spring stiffness is a moment per angle, so the angle unit of the two
            // systems affects the result as well as the moment unit.
            return momentPerAngleConverter.Convert(Source.SpringRotationalStiffness, Target.SpringRotationalStiffness, value);
        }

        /// <summary>
        /// Rounds a converted length to a number of decimals derived from the target display
        /// precision. A precision of zero or less returns the value unrounded. Otherwise the
        /// decimals are the precision capped at 7 and doubled, doubled again for values below 1,
        /// and capped at 15, the most Math.Round accepts for a double. For example, precision 3
        /// gives 6 decimals, so 12.3456789 becomes 12.345679. For 0.123456789 it gives 12 decimals,
        /// so the value is unchanged. Precision 9 is capped to 7 and doubled to 14; a value below 1
        /// would then reach 28 and is cut back to 15.
        /// </summary>
        private static double ApplyDisplayPrecision(double value, int precision)
        {
            if (precision <= 0)
            {
                return value;
            }

            precision = Math.Max(1, precision);
            precision = Math.Min(precision, 7); //cannot exceed 7
            precision *= 2;
            // Every negative value also falls into this branch because the test is on the signed
            // value, so a negative length keeps twice as many decimals as the same positive
            // length.
            if (value < 1)
            {
                precision *= 2;
            }

            // Math.Round throws ArgumentOutOfRangeException for more than 15 digits, so this cap
            // must stay after the doubling above.
            precision = Math.Min(precision, 15); //still cannot exceed 15
            // Math.Round uses banker's rounding by default, so a midpoint rounds to the even
            // neighbour.
            return Math.Round(value, precision);
        }

        #endregion
    }
}
