/*
 * Converts a legacy wall document into a new WallStorageModel. ConvertModel first fills units,
 * model info, drafting settings and solver options. It then runs the conversion steps in a fixed
 * order: load cases and property definitions, then linear objects through LinearObjectsImporter,
 * then nodes from grid points, then plates from grid cells. Last, it fills blank labels on unused
 * definitions and renumbers plate shapes. The legacy grid stores one element per grid point at
 * index column + Columns * row. Each element holds, per load case, an index into a legacy load
 * table, where a negative index means no load.
 */
using App.UnitDisplay;
using App.WallModelValidation;
using CadDocument;
using LegacyRecords;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units;
using System.Collections.Generic;
using System.Linq;

namespace MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy
{
    /// <summary>
    /// Converts a legacy wall document into the storage model.
    /// </summary>
    internal sealed class ModelConverter
    {
        /// <summary>
        /// Import options.
        /// </summary>
        private readonly ImportOptions options;

        /// <summary>
        /// Constructs the converter
        /// </summary>
        /// <param name="options">Import options</param>
        public ModelConverter(ImportOptions options)
        {
            // Kept only so ConvertModel can pass it to the LinearObjectsImporter it creates.
            this.options = options;
        }

        /// <summary>
        /// Converts the legacy document into a storage model.
        /// </summary>
        /// <param name="model">Legacy wall document.</param>
        public WallStorageModel ConvertModel(WallDocument model)
        {
            WallStorageModel storage = new WallStorageModel();

            // Both unit sets are filled whichever unit system the legacy file uses.
            storage.MetricUnits = WallUnitsFactory.GetWallUnits(UnitSystem.SIMetric);
            storage.EnglishUnits = WallUnitsFactory.GetWallUnits(UnitSystem.USCustomary);

            // The legacy bit-field values are cast straight to the enums, with no range check
            // here.
            storage.ModelInfo.DesignCode = (DesignCode)model.WallData.Info.BitFields.Code;
            storage.ModelInfo.UnitSystem = (UnitSystem)model.WallData.Info.BitFields.Unit;
            storage.ModelInfo.Date = model.WallData.Info.Date;
            // A null, empty or whitespace project name becomes the localized untitled string.
            storage.ModelInfo.Project = string.IsNullOrWhiteSpace(model.WallData.Info.Project) ? Strings.StringUntitled : model.WallData.Info.Project;
            storage.ModelInfo.Description = model.WallData.Info.Description;
            // Label placement and ordering are not read from the legacy data; fixed defaults are
            // set instead.
            storage.ModelInfo.VerticalLabelsLocation = VerticalLocation.Top;
            storage.ModelInfo.VerticalLabelOrderAndType = LabelOrderAndType.LetterAscending;
            storage.ModelInfo.HorizontalLabelsLocation = HorizontalLocation.Left;
            storage.ModelInfo.HorizontalLabelOrderAndType = LabelOrderAndType.NumericalAscendingFromZero;
            // This relies on ModelInfo.UnitSystem having been set above, so that assignment must
            // come first.
            storage.DraftingSettings = WallModelFactory.CreateDraftingSettings(storage.ModelInfo.UnitSystem);
            storage.DraftingSettings.DrawingGridSettings.GridEnabled = false;

            // Options start from the legacy info, and then mesh size, aspect ratio and circle
            // segments are overwritten with the current defaults and limits.
            storage.SolverOptions = new SolverOptions(model.WallData.Info);
            var defaultSolverOptions = WallModelFactory.CreateSolverOptions(storage.ModelInfo.UnitSystem);
            storage.SolverOptions.MaximumMeshSize = defaultSolverOptions.MaximumMeshSize;
            storage.SolverOptions.MaxAllowedAspectRatio = defaultSolverOptions.MaxAllowedAspectRatio;
            storage.SolverOptions.NumberOfSegmentsInCircle = WallLimits.Instance.CircleSegments;
            var checkConcreteShearStrength = model.WallData.Info.WallShearDesign;
            // A negative legacy value is clamped to 0 before the cast, so -1 maps to 0 while 2
            // stays 2.
            storage.SolverOptions.CheckConcreteShearStrength = (CheckConcreteShearStrength)(checkConcreteShearStrength > 0 ? checkConcreteShearStrength : 0);
            // Any positive legacy value turns second-order effects on; 0 or a negative value
            // leaves them off.
            storage.SolverOptions.IncludeSecondOrderEffects = model.WallData.Info.SecondOrder > 0;
            storage.SolverOptions.UserDefinedMaxAllowedOutOfPlaneDeflection = model.WallData.Info.MaxDispAllowed;
            storage.SolverOptions.MaxAllowedOutOfPlaneDeflectionType = (MaxAllowedOutOfPlaneDeflectionType)model.WallData.Info.ChkMaxDisp;
            storage.SolverOptions.MaxCrackOutOfPlane = model.WallData.Info.MaxCrackOutPlane;
            storage.SolverOptions.MinCrackOutOfPlane = model.WallData.Info.MinCrackOutPlane;

            // This step must run first, because ExportData and ExportPlates look up load cases,
            // springs and supports in the lists it fills by position.
            ExportLoadDefinitions(model, storage);
            LinearObjectsImporter linearObjectsImporter = new LinearObjectsImporter(options);
            linearObjectsImporter.Import(model, storage);
            ExportData(model, storage);
            ExportPlates(model, storage);
            // This runs after linear objects and plates exist, because it only touches definitions
            // that nothing is assigned to.
            HandlerStiffenersAndPlates(storage);
            // Called after every plate has been added, so renumbering sees the complete plate
            // list.
            WallStorageModel.ReAssignUniqueShapeId(storage.Plates);
            return storage;
        }

        /// <summary>
        /// Fills the unknown reference label of the plates and stiffeners to a default one.
        /// </summary>
        /// <param name="wallStorage">The target model.</param>
        private static void HandlerStiffenersAndPlates(WallStorageModel wallStorage)
        {
            // A stiffener definition counts as used when any linear object's StiffenerLabel
            // matches it under ModelHelper.LabelEquals. Used definitions are left as they are.
            // Unused ones get each blank label filled from the first available definition, which
            // is null when that collection is empty.
            foreach (var definition in wallStorage.StiffenerDefinitions)
            {
                if (!wallStorage.LinearObjects.Any(a => ModelHelper.LabelEquals(definition.Label, a.Assignments.StiffenerLabel)))
                {
                    if (string.IsNullOrWhiteSpace(definition.ConcreteLabel))
                    {
                        definition.ConcreteLabel = wallStorage.ConcreteDefinitions.FirstOrDefault()?.Label;
                    }
                    if (string.IsNullOrWhiteSpace(definition.ReinforcementLabel))
                    {
                        definition.ReinforcementLabel = wallStorage.ReinforcementDefinitions.FirstOrDefault()?.Label;
                    }
                    if (string.IsNullOrWhiteSpace(definition.DesignCriteriaLabel))
                    {
                        // Round sections take the first criteria with a circular layout, and all
                        // other sections take the first non-circular one. The label becomes null
                        // when no criteria match.
                        if (definition.SectionType == StiffenerSectionType.Round)
                        {
                            definition.DesignCriteriaLabel = wallStorage.StiffenerDesignCriteriaDefinitions.FirstOrDefault(a => a.Layout == StiffenerReinforcementLayout.Circular)?.Label;
                        }
                        else
                        {
                            definition.DesignCriteriaLabel = wallStorage.StiffenerDesignCriteriaDefinitions.FirstOrDefault(a => a.Layout != StiffenerReinforcementLayout.Circular)?.Label;
                        }
                    }
                }
            }

            // Plates use the same rule as stiffeners, with no layout filter on the design
            // criteria.
            foreach (var definition in wallStorage.PlateDefinitions)
            {
                if (!wallStorage.Plates.Any(a => ModelHelper.LabelEquals(definition.Label, a.Assignments.PlateLabel)))
                {
                    if (string.IsNullOrWhiteSpace(definition.ConcreteLabel))
                    {
                        definition.ConcreteLabel = wallStorage.ConcreteDefinitions.FirstOrDefault()?.Label;
                    }
                    if (string.IsNullOrWhiteSpace(definition.ReinforcementLabel))
                    {
                        definition.ReinforcementLabel = wallStorage.ReinforcementDefinitions.FirstOrDefault()?.Label;
                    }
                    if (string.IsNullOrWhiteSpace(definition.DesignCriteriaLabel))
                    {
                        definition.DesignCriteriaLabel = wallStorage.PlateDesignCriteriaDefinitions.FirstOrDefault()?.Label;
                    }
                }
            }
        }

        /// <summary>
        /// Exports plate data
        /// </summary>
        /// <param name="model">The original model.</param>
        /// <param name="storage">The target model.</param>
        private void ExportPlates(WallDocument model, WallStorageModel storage)
        {
            // Plates come from cells between consecutive grid lines, so n lines give n - 1 cells
            // per axis. For example, 4 x-lines and 3 y-lines give 3 × 2 = 6 candidate cells.
            int xGridLinesCount = model.Grid.XGridLines.Count;
            int yGridLinesCount = model.Grid.YGridLines.Count;
            PlateDefinitionsHelper plateDefinitionsHelper = new PlateDefinitionsHelper(model, storage);
            int plateId = 1;
            for (int row1 = 0; row1 < yGridLinesCount - 1; row1++)
            {
                var y1 = model.Grid.YGridLines[row1];
                var y2 = model.Grid.YGridLines[row1 + 1];
                for (int column1 = 0; column1 < xGridLinesCount - 1; column1++)
                {
                    // Each cell reads the element of its lower-left grid point, indexed by
                    // model.Grid.Columns. For example, Columns = 4, column1 = 2 and row1 = 1 give
                    // index 6. ElementAtOrDefault yields null past the end of the list, so such
                    // cells are skipped.
                    int index = column1 + (model.Grid.Columns * row1);
                    var element = model.Grid.Elements.ElementAtOrDefault(index);
                    // A negative thickness marks a cell with no plate.
                    if (element != null && element.Thick >= 0)
                    {
                        var x1 = model.Grid.XGridLines[column1];
                        var x2 = model.Grid.XGridLines[column1 + 1];
                        // The helper, built from both models, supplies the plate definition whose
                        // label is assigned below.
                        var plateDefinition = plateDefinitionsHelper.GetOrCreatePlateDefinition(element);
                        // The rectangle starts at the cell's (x1, y1) corner, and its width and
                        // height are the coordinate differences to the next grid lines.
                        var plate = new Plate
                        {
                            PolygonType = StorageModel.PolygonType.Rectangle,
                            RectStartPoint = new Point(model.Grid.XGridLines[column1].Coord, model.Grid.YGridLines[row1].Coord),
                            RectWidth = model.Grid.XGridLines[column1 + 1].Coord - model.Grid.XGridLines[column1].Coord,
                            RectHeight = model.Grid.YGridLines[row1 + 1].Coord - model.Grid.YGridLines[row1].Coord,
                        };
                        plate.Assignments.PlateLabel = plateDefinition.Label;
                        plate.Assignments.PlateType = ShapeType.Solid;
                        // The id increases only when a plate is created, starting at 1, so ids are
                        // consecutive in row-by-row cell order.
                        plate.Assignments.PlateId = plateId++;
                        // The ring is closed: five points for four corners, with the first point
                        // repeated at the end.
                        var polygon = new List<Point>
                        {
                            new Point(x1.Coord, y1.Coord),
                            new Point(x2.Coord, y1.Coord),
                            new Point(x2.Coord, y2.Coord),
                            new Point(x1.Coord, y2.Coord),
                            new Point(x1.Coord, y1.Coord)
                        };
                        // Slot l belongs to load case l, and its value indexes LinearAreaLoads[l],
                        // with a negative value meaning no load. LoadCaseDefinitions has six
                        // entries, so slot l must be below six.
                        for (int l = 0; l < element.Laload.Length; l++)
                        {
                            short index1 = element.Laload[l];
                            if (index1 >= 0)
                            {
                                var linearAreaLoad = model.WallData.LinearAreaLoads[l][index1];
                                plate.Assignments.LinearAreaLoadAssignments.Add(new LinearAreaLoadAssignment(storage.LoadCaseDefinitions[l].Case, linearAreaLoad));
                            }
                        }
                        // Uniform surface loads follow the same pattern: slot m is load case m,
                        // and its value indexes UniformSurfaceLoads[m].
                        for (int m = 0; m < element.UaLoad.Length; m++)
                        {
                            short index1 = element.UaLoad[m];
                            if (index1 >= 0)
                            {
                                var uniformSurfaceLoad = model.WallData.UniformSurfaceLoads[m][index1];
                                plate.Assignments.UniformAreaLoadAssignments.Add(new UniformAreaLoadAssignment(storage.LoadCaseDefinitions[m].Case, uniformSurfaceLoad));
                            }
                        }
                        plate.Polygons.Add(new PolygonGeometry(polygon, false, StorageModel.PolygonType.Rectangle));
                        storage.Plates.Add(plate);
                    }
                }
            }
        }

        /// <summary>
        /// Exports grid data
        /// </summary>
        /// <param name="model">The original model.</param>
        /// <param name="storage">The target model.</param>
        private void ExportData(WallDocument model, WallStorageModel storage)
        {
            // Nodes come from grid points rather than cells, so every line intersection is
            // visited, including those on the last row and column.
            int xGridLinesCount = model.Grid.XGridLines.Count;
            int yGridLinesCount = model.Grid.YGridLines.Count;
            int nodeId = 1;
            for (int row = 0; row < yGridLinesCount; row++)
            {
                for (int column = 0; column < xGridLinesCount; column++)
                {
                    // This uses the same row-major index as ExportPlates; a null element past the
                    // end of the list produces no node.
                    int index = column + (model.Grid.Columns * row);
                    var element = model.Grid.Elements.ElementAtOrDefault(index);
                    if (element != null)
                    {
                        // A point with no restraint, no spring and no non-negative point-load slot
                        // is skipped, so nodes exist only where something is attached.
                        if (element.Restraint < 0 && element.Spring < 0)
                        {
                            var hasPointLoad = element.Pointload.Any(a => a >= 0);
                            if (!hasPointLoad)
                            {
                                continue;
                            }
                        }
                        var node = new Node();
                        node.Location = new Point(model.Grid.XGridLines[column].Coord, model.Grid.YGridLines[row].Coord);
                        // Node ids start at 1 and increase only for created nodes.
                        node.Id = nodeId++;
                        // Spring and restraint values are positions in the definition lists filled
                        // by ExportLoadDefinitions. ElementAtOrDefault returns null for a negative
                        // or too-large index, so a node with only a point load gets null spring
                        // and support labels.
                        node.Assignments.SpringLabel = storage.SpringDefinitions.ElementAtOrDefault(element.Spring)?.Label;
                        node.Assignments.SupportLabel = storage.SupportDefinitions.ElementAtOrDefault(element.Restraint)?.Label;
                        // Slot l is load case l, and its value indexes PointLoads[l]; a negative
                        // value means no point load in that case.
                        for (int l = 0; l < element.Pointload.Length; l++)
                        {
                            short index1 = element.Pointload[l];
                            if (index1 >= 0)
                            {
                                var pointLoads = model.WallData.PointLoads[l][index1];
                                node.Assignments.PointLoads.Add(new PointLoadAssignment(storage.LoadCaseDefinitions[l].Case, pointLoads));
                            }
                        }
                        storage.Nodes.Add(node);
                    }
                }
            }
        }

        /// <summary>
        /// Exports the load definitions and combinations.
        /// </summary>
        /// <param name="model">The original model.</param>
        /// <param name="storage">The target model.</param>
        private void ExportLoadDefinitions(WallDocument model, WallStorageModel storage)
        {
            // Exactly six load cases are created with fixed names A to F, an empty label and self
            // weight off. Later steps index these by legacy load-case position.
            storage.LoadCaseDefinitions.Add(new LoadCaseDefinition("A", string.Empty, false, LoadCaseType.Others));
            storage.LoadCaseDefinitions.Add(new LoadCaseDefinition("B", string.Empty, false, LoadCaseType.Others));
            storage.LoadCaseDefinitions.Add(new LoadCaseDefinition("C", string.Empty, false, LoadCaseType.Others));
            storage.LoadCaseDefinitions.Add(new LoadCaseDefinition("D", string.Empty, false, LoadCaseType.Others));
            storage.LoadCaseDefinitions.Add(new LoadCaseDefinition("E", string.Empty, false, LoadCaseType.Others));
            storage.LoadCaseDefinitions.Add(new LoadCaseDefinition("F", string.Empty, false, LoadCaseType.Others));
            // Legacy labels overwrite the empty labels by position, with null becoming empty and
            // whitespace trimmed. More than six legacy labels would index past the six cases.
            for (int i = 0; i < model.WallData.LoadCaseLabels.Count; i++)
            {
                string label = model.WallData.LoadCaseLabels[i] ?? string.Empty;
                label = label.Trim();
                storage.LoadCaseDefinitions[i].Label = label;
            }
            // Self weight can only be enabled on the first case, A, and only when the legacy Self
            // bit field is positive.
            storage.LoadCaseDefinitions[0].IsSelfWeightIncluded = model.WallData.Info.BitFields.Self > 0;
            // Each definition list is appended in legacy order, so a legacy index still finds the
            // same item by position, as ExportData relies on for springs and supports.
            storage.ConcreteDefinitions.AddRange(model.WallData.Concretes.Select(a => new ConcreteDefinition(a)));
            storage.PlateCrackingCoefficientDefinitions.AddRange(model.WallData.PlateCrackingCoefficients.Select(a => new PlateCrackingCoefficientDefinition(a)));
            storage.PlateDesignCriteriaDefinitions.AddRange(model.WallData.PlateDesignCriterias.Select(a => new PlateDesignCriteriaDefinition(a)));
            storage.ReinforcementDefinitions.AddRange(model.WallData.Steels.Select(a => new ReinforcementDefinition(a)));
            storage.SpringDefinitions.AddRange(model.WallData.Springs.Select(a => new SpringDefinition(a)));
            storage.StiffenerCrackingCoefficientDefinitions.AddRange(model.WallData.StiffenerCrackingCoefficients.Select(a => new StiffenerCrackingCoefficientDefinition(a)));
            storage.StiffenerDesignCriteriaDefinitions.AddRange(model.WallData.StiffenerDesignCriterias.Select(a => new StiffenerDesignCriteriaDefinition(a)));
            storage.SupportDefinitions.AddRange(model.WallData.Restraints.Select(a => new SupportDefinition(a)));
            storage.ServiceLoadCombinations.AddRange(model.WallData.ServiceLoadCombinations.Select(a => new LoadCombinationDefinition(a)));
            storage.UltimateLoadCombinations.AddRange(model.WallData.UltimateLoadCombinations.Select(a => new LoadCombinationDefinition(a)));
        }
    }
}
