using System.Collections.Generic;
using System.Linq;
using App.Bootstrap;
using App.UnitDisplay;
using ConcreteValidation;
using PlateDesign;
using Conversions;
using EditorSupport;
using MeldaZa.Products.Wall.Model.Validation.Core;
using MeldaZa.CoreAssets.AppManager.Wall.Helpers;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools.Helpers;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo;
using MeldaZa.CoreAssets.Units;
using MeldaZa.Products.Wall.Editor.Grid;
using MeldaZa.Products.Wall.Editor.Grid.Generator;
using MeldaZa.Products.Wall.Editor.Plates;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using SimpleInjector;
using ValidatorLocation;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.Products.Wall.Editor.Select.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.Infrastructure.Data;
using Data.Validation;
using SelectScopeViewModels;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using Xunit;

namespace Wall.Tests
{
    public class EditorTests
    {
        [Theory]
        [InlineData("2.5x3")]
        [InlineData("2x3x1")]
        [InlineData("3 abc")]
        [InlineData("0x2")]
        public void InvalidSpacingTextGivesNoGridLines(string spacing)
        {
            var formatter = WallUnitHelpers.CreateUnitFormatter(LengthUnit.Meter, 3);

            Assert.Null(new SpacingParser().BuildPositions(0.0, formatter, spacing));
        }

        /// <summary>
        /// The project context as the program builds it: one undo manager, given to the model
        /// store and to UndoManagerProvider2 (AppDependencyRegistration), holding the default
        /// model.
        /// </summary>
        private static WallModelStore CreateProject()
        {
            var undoManager = new DefaultUndoManager();
            UndoManagerProvider2.UndoManager = undoManager;
            var project = new WallModelStore(undoManager);
            project.TryReplaceModel(new WallModel(App.UnitDisplay.WallModelFactory.CreateDefaultModel(DesignCode.ACI14, UnitSystem.SIMetric)), false);
            return project;
        }

        /// <summary>
        /// The definitions window edits ConcreteDefinitionModel rows of the project's WallModel;
        /// each edit is checked by the validator its Validator attribute names, which the program
        /// registers as ConcreteValidationRule (AppDependencyRegistration.RegisterValidators).
        /// </summary>
        private static ConcreteDefinitionModel EditableConcrete()
        {
            var project = CreateProject();
            var rule = new ConcreteValidationRule(project);
            var container = new Container();
            container.RegisterInstance<ConcreteDefinitionValidator>(rule);
            ValidatorLocator.Container = container;

            var concrete = new ConcreteDefinitionModel(project.Model.ConcreteDefinitions.First(c => c.Label == "C25"));
            rule.TotalConcretes = project.Model.ConcreteDefinitions;
            return concrete;
        }

        [Fact]
        public void TheDefinitionsValidatorRefusesAnOutOfRangeConcreteStrength()
        {
            var concrete = EditableConcrete();

            concrete.CompressiveStrength = 200;

            Assert.True(concrete.HasErrors);
            Assert.NotEmpty(concrete.GetErrors(nameof(ConcreteDefinitionModel.CompressiveStrength)).Cast<object>());
        }

        [Fact]
        public void TheDefinitionsValidatorAcceptsAConcreteStrengthInRange()
        {
            var concrete = EditableConcrete();

            concrete.CompressiveStrength = 30;

            Assert.False(concrete.HasErrors);
        }

        /// <summary>
        /// The rectangle plate tool (AddRectangleSlabTool) takes two opposite corners, builds the
        /// plate from WallPlatesHelper.GetRectangleCorners and adds it with
        /// WallPlatesHelper.AddPlateShape.
        /// </summary>
        [Fact]
        public void ARectangularPlateLandsInTheModelWithItsPolygon()
        {
            var model = CreateProject().Model;
            var first = new devDept.Geometry.Point3D(4, 0, 0);
            var second = new devDept.Geometry.Point3D(0, 2.4, 0);

            var vertices = WallPlatesHelper.GetRectangleCorners(first, second, false);
            var shape = new ShapeModel(new PolygonData(vertices.Select(x => Converter.ConvertI3D(x))), Converter.ConvertI2D(first), 4, 2.4);
            WallPlatesHelper.AddPlateShape(model, shape, model.PlateDefinitions.First(), ShapeType.Solid);

            ShapeModel plate = Assert.Single(model.Shapes);
            Assert.Same(shape, plate);
            Assert.Equal(1, plate.Assignments.PlateId);
            Assert.Equal(ShapeType.Solid, plate.Assignments.PlateType);
            // The plate keeps its outline as a closed ring: the first corner is repeated at the end.
            Assert.Equal(
                new[] { (0.0, 2.4), (0.0, 0.0), (4.0, 0.0), (4.0, 2.4), (0.0, 2.4) },
                plate.GetPolygon(0).Points2D.Select(p => (p.X, p.Y)));
        }

        [Fact]
        public void ASecondPlateTakesTheNextIdAndOrder()
        {
            var model = CreateProject().Model;
            ShapeModel AddRectangle(double x0, double x1)
            {
                var vertices = WallPlatesHelper.GetRectangleCorners(new devDept.Geometry.Point3D(x0, 0, 0), new devDept.Geometry.Point3D(x1, 3, 0), false);
                var shape = new ShapeModel(new PolygonData(vertices.Select(x => Converter.ConvertI3D(x))));
                WallPlatesHelper.AddPlateShape(model, shape, model.PlateDefinitions.First(), ShapeType.Solid);
                return shape;
            }

            var firstPlate = AddRectangle(0, 2);
            var secondPlate = AddRectangle(2, 5);

            Assert.Equal(2, model.Shapes.Count);
            Assert.Equal(firstPlate.Assignments.PlateId + 1, secondPlate.Assignments.PlateId);
            Assert.True(secondPlate.Assignments.Order > firstPlate.Assignments.Order);
        }

        /// <summary>
        /// The grid generator (GridGeneratorViewModel.OnGenerate with RemoveExistingGridLines)
        /// removes the direction's lines, adds one line per position of the spacing text through
        /// WallModelHelper.AddGridLine, relabels them in position order and updates the spacings.
        /// </summary>
        [Fact]
        public void TheGridGeneratorSpacingTextGivesTheGridLines()
        {
            var project = CreateProject();
            var container = new Container();
            container.RegisterInstance<GridLineRules>(new GridLineValidator(project));
            ValidatorLocator.Container = container;
            var model = project.Model;
            var formatter = WallUnitHelpers.CreateUnitFormatter(LengthUnit.Meter, 3);

            IList<double> positions = new SpacingParser().BuildPositions(0.0, formatter, "2x3 1.5");
            model.GridLines.Remove(model.GridLines.Where(gl => !gl.IsHorizontal).ToList(), null, false);
            foreach (double location in positions)
            {
                var used = model.GridLines.Where(gl => !gl.IsHorizontal && !GridHelperCore.IsBlankLabel(gl)).Select(gl => gl.Label).ToList();
                string label = AssignmentsHelper.GetNextAvailableLabel(used, model.ModelInfo.VerticalLabelOrderAndType);
                model.AddGridLine(new GridLineModel(location, 0.0, false, label), true);
            }
            WallGridHelper.RelabelGridLines(model, false);
            WallGridHelper.UpdateGridLineOrder(model, false);

            var lines = model.GridLines.Where(gl => !gl.IsHorizontal).OrderBy(gl => gl.Location).ToList();
            Assert.Equal(new[] { 0.0, 3.0, 6.0, 7.5 }, lines.Select(gl => gl.Location));
            Assert.Equal(new[] { 0.0, 3.0, 3.0, 1.5 }, lines.Select(gl => gl.Spacing));
            Assert.Equal(4, lines.Select(gl => gl.Label).Distinct().Count());
            Assert.DoesNotContain(lines, gl => string.IsNullOrEmpty(gl.Label));
        }
        /// <summary>
        /// The minimal project with three nodes (one with a support) and a stiffener beside its
        /// support line, as the editor holds it.
        /// </summary>
        private static WallModelStore CreateProjectWithNodesAndStiffener()
        {
            var storage = MinimalProject.Create();
            storage.Nodes.Add(new Node(new Point(0, 2.4)) { Id = 1 });
            storage.Nodes.Add(new Node(new Point(3, 2.4)) { Id = 2 });
            storage.Nodes.Add(new Node(new Point(1.5, 2.4)) { Id = 3 });
            storage.Nodes[2].Assignments.SupportLabel = "Fixed";
            var stiffener = new LinearObject(new Point(1.5, 0), new Point(1.5, 2.4));
            stiffener.Assignments.StiffenerLabel = storage.StiffenerDefinitions.First().Label;
            stiffener.Assignments.Id = 2;
            storage.LinearObjects.Add(stiffener);

            var project = CreateProject();
            var container = new Container();
            container.RegisterInstance<MeldaZa.Products.Wall.Model.Validation.API.IStiffenerDefinitionValidator>(new StiffenerDefinitionValidator(project));
            ValidatorLocator.Container = container;
            project.TryReplaceModel(new WallModel(storage), false);
            return project;
        }

        /// <summary>
        /// The context menu's "Select Nodes" (SelectToolViewModel.SwitchToScope) selects the set
        /// ObjectsSelector.CreateSelection gives for the kind: every node of the model and nothing
        /// else; restraints are the supported nodes and lines. A kind the model does not hold gives
        /// an empty set, so its menu item is disabled (CanSwitchToScope).
        /// </summary>
        [Fact]
        public void SelectNodesTakesEveryNodeOfTheModel()
        {
            var model = CreateProjectWithNodesAndStiffener().Model;

            var nodes = ObjectsSelector.CreateSelection(model, ProjectSettings.Nodes);
            var restraints = ObjectsSelector.CreateSelection(model, ProjectSettings.Restraints);

            Assert.Equal(new[] { 1, 2, 3 }, nodes.Nodes.Select(n => n.Id));
            Assert.Empty(nodes.Slabs);
            Assert.Empty(nodes.LinearObjects);
            Assert.Equal(new[] { 3 }, restraints.Nodes.Select(n => n.Id));
            Assert.Equal(new[] { 1 }, restraints.LinearObjects.Select(l => l.LinearObjectAssignments.Id));
            Assert.False(ObjectsSelector.CreateSelection(model, ProjectSettings.Openings).HasAnyItems());
        }

        /// <summary>
        /// A stiffener edit in select mode (StiffenersPropertiesEditorViewModel) runs
        /// WallModelHelper.AssignStiffenerDefinition as one undoable step (the editor's
        /// UndoableOperationRunner runs it through UndoAction.Run): the edited section becomes a new
        /// definition under the next free label on the selected stiffener, and undo, which restores
        /// the whole model as MainWindowViewModel does, brings back the old one.
        /// </summary>
        [Fact]
        public void SelectModeStiffenerEditChangesTheDefinitionAndUndoRestoresIt()
        {
            var project = CreateProjectWithNodesAndStiffener();
            var undoManager = (DefaultUndoManager)project.UndoManager;
            undoManager.Owner = new ProjectOwner(project);
            LinearObjectModel Stiffener() => project.Model.LinearObjects.Single(l => l.LinearObjectAssignments.Id == 2);
            var original = Stiffener().LinearObjectAssignments.StiffenerDefinition;
            // The form's edit as a definition (StiffenerDefinitionEditor sets TempStiffener).
            var edited = new StiffenerDefinitionModel(new StiffenerDefinition(original) { DimensionB = 350 });

            UndoAction.Run(undoManager, () => WallModelHelper.AssignStiffenerDefinition(project.Model, new[] { Stiffener() }, edited));

            var assigned = Stiffener().LinearObjectAssignments.StiffenerDefinition;
            Assert.Same(edited, assigned);
            Assert.NotEqual(original.Label, Stiffener().LinearObjectAssignments.StiffenerLabel);
            Assert.Equal(350, assigned.DimensionB, 9);
            Assert.Contains(assigned, project.Model.StiffenerDefinitions);

            undoManager.Undo(UndoManagerFlags.EnableRedo);

            Assert.Equal(original.Label, Stiffener().LinearObjectAssignments.StiffenerLabel);
            Assert.Equal(original.DimensionB, Stiffener().LinearObjectAssignments.StiffenerDefinition.DimensionB, 9);
        }

        /// <summary>
        /// A vertex drag committed through the dynamic input (MoveVertexToolImpl): the corner
        /// released at (3.5, 2.4) with the typed offset (0.5, 0.6) goes to the point the input
        /// commits, last input point plus offset, and the tool's commit writes the outline with
        /// ShapeModel.ResetToPolygon and PolygonData.SetPoints. The tool and the input provider
        /// hang on the WPF editor control, so the test starts at the committed point.
        /// </summary>
        [Fact]
        public void DynamicInputCommitMovesThePlateVertex()
        {
            var shape = CreateProjectWithNodesAndStiffener().Model.Shapes.Single();
            var polygon = shape.GetPolygon(0);
            var vertices = polygon.Points2D.Select(p => new devDept.Geometry.Point3D(p.X, p.Y)).ToList();
            var committed = new devDept.Geometry.Point3D(3.5, 2.4) + new devDept.Geometry.Point3D(0.5, 0.6);

            vertices[vertices.FindIndex(p => p.X == 3 && p.Y == 2.4)] = committed;
            Assert.True(WallModelHelper.IsValidPolygon(vertices));
            shape.ResetToPolygon();
            polygon.SetPoints(vertices.Select(p => Converter.ConvertI2D(p)));

            Assert.Equal(new[] { (0.0, 0.0), (3.0, 0.0), (4.0, 3.0), (0.0, 2.4) }, shape.GetPolygon(0).Points2D.Select(p => (p.X, p.Y)).Distinct());
            // Shoelace area of (0,0) (3,0) (4,3) (0,2.4): (9 + 9.6) / 2.
            Assert.Equal(9.3, GeometryConverter.ToPolygonGeometry(shape.ToPlate()).Area, 6);
        }

        /// <summary>
        /// EyeshotBoundingBoxDataLight.Rotate turns the corners about the centre and takes the
        /// limits and size that enclose them: a 2 by 2 box turned 45 degrees either way spans
        /// 2 * sqrt(2).
        /// </summary>
        [Fact]
        public void AClockwiseTurnGrowsTheBoundingBoxAsACounterclockwiseOneDoes()
        {
            var clockwise = new EyeshotBoundingBoxDataLight(-1, 1, -1, 1).Rotate(-45);

            Assert.Equal(-System.Math.Sqrt(2), clockwise.MinX, 9);
            Assert.Equal(System.Math.Sqrt(2), clockwise.MaxX, 9);
            Assert.Equal(-System.Math.Sqrt(2), clockwise.MinY, 9);
            Assert.Equal(System.Math.Sqrt(2), clockwise.MaxY, 9);
            Assert.Equal(2 * System.Math.Sqrt(2), clockwise.Width, 9);
            Assert.Equal(2 * System.Math.Sqrt(2), clockwise.Height, 9);
        }

        /// <summary>
        /// LoadsArrowGeometryFactory.GetArrowGeometry: the offset moves an arrow by the same
        /// amount whichever way it points.
        /// </summary>
        [Fact]
        public void AReversedArrowIsMovedByItsOffset()
        {
            var factory = new LoadsArrowGeometryFactory();
            var parameters = factory.DefaultHorizontalParameters;
            parameters.Direction = ArrowDirection.Negative;
            var unmoved = factory.GetArrowGeometry(parameters).SelectMany(p => p).ToList();

            parameters.OffsetX = 10;
            parameters.OffsetY = 5;
            var moved = factory.GetArrowGeometry(parameters).SelectMany(p => p).ToList();

            Assert.Equal(unmoved.Select(p => (System.Math.Round(p.X + 10, 9), System.Math.Round(p.Y + 5, 9))),
                moved.Select(p => (System.Math.Round(p.X, 9), System.Math.Round(p.Y, 9))));
        }

        /// <summary>
        /// The snapping cache (SnappingProviderCache) takes the crossings of shape edges with each
        /// other and with the grid lines; only parallel vertical or horizontal pairs are skipped.
        /// </summary>
        [Fact]
        public void SnappingFindsTheCrossingOfSegmentsThatAreNotVertical()
        {
            var cache = new SnappingCache();
            var horizontal = new SegmentData(new Point(0, 1), new Point(4, 1));
            var diagonal = new SegmentData(new Point(0, 0), new Point(4, 4));
            var otherDiagonal = new SegmentData(new Point(0, 4), new Point(4, 0));

            Assert.Equal(new[] { (1.0, 1.0), (3.0, 1.0) }, cache.Intersections(horizontal, diagonal, otherDiagonal).Select(p => (p.X, p.Y)));
            Assert.Equal(new[] { (2.0, 2.0) }, cache.Intersections(diagonal, otherDiagonal).Select(p => (p.X, p.Y)));
        }

        /// <summary>
        /// DrawingGridControl.ComputeGridSize: the grid is a square centred on the origin, so its
        /// edge may reach twice the farthest position a model may hold; a member half-way to that
        /// position gets its 2.5 times extent.
        /// </summary>
        [Fact]
        public void TheDrawingGridCoversAFarMember()
        {
            var project = CreateProject();
            double farthest = DesignDefaults.GetLengthLowerBound(project.Model.Units.DimensionStructure);
            var storage = project.Model.ToStorageModel();
            storage.LinearObjects.Add(new LinearObject(new Point(0, 0), new Point(farthest / 2, 0)));

            Assert.Equal(1.25 * farthest, App.Diagrams.DrawingGridControl.ComputeGridSize(new WallModel(storage), 500), 6);
        }

        /// <summary>
        /// Saves the project as a storage copy and restores it as a new model, as
        /// MainWindowViewModel (a WPF view model) does for the undo manager.
        /// </summary>
        private sealed class ProjectOwner : IMementoOwner
        {
            private readonly WallModelStore project;

            public ProjectOwner(WallModelStore project) => this.project = project;

            public IMemento SaveState() => new WallModelMemento(project.Model.ToStorageModel());

            public void RestoreState(IMemento memento, UndoManagerFlags flags) =>
                project.TryReplaceModel(new WallModel(((WallModelMemento)memento).Model), true);
        }

        private sealed class SnappingCache : EyeshotSnappingCacheBase
        {
            public SnappingCache() : base(100, 100) { }

            public List<devDept.Geometry.Point3D> Intersections(SegmentData segment, params SegmentData[] others)
            {
                var sink = new List<devDept.Geometry.Point3D>();
                GetSegmentToSegmentsIntersections(sink, segment, others);
                return sink;
            }
        }
    }
}
