using System;
using System.IO;
using System.Linq;
using App.UnitDisplay;
using App.WallModelValidation;
using Logging2;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.AppManager.Wall.Templates;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.Units;
using MeshGeneration;
using Runtime.Utilities;
using TemplateEngineSupport;
using Xunit;

namespace Wall.Tests
{
    /// <summary>
    /// New project from a parametric template: a package and its template are read, and the
    /// template engine runs the template script with the parameter values given.
    /// </summary>
    public class TemplateTests
    {
        private const string Package =
            "<TemplatesPackage xmlns=\"http://wallmodel.example/spSPL/Wall/Templates\" Order=\"0\">" +
            "  <Group Key=\"walls\" Name=\"en-US:Walls|es-ES:Muros\" Order=\"1\">" +
            "    <Template Path=\"Panel.xml\" Order=\"1\" />" +
            "  </Group>" +
            "</TemplatesPackage>";

        /// <summary>
        /// One parameter, the panel width, and a script that puts a vertical grid line at it.
        /// </summary>
        private const string Template =
            "<WallTemplate xmlns=\"http://wallmodel.example/spSPL/Wall/Templates\" DisplayName=\"Panel\">" +
            "  <ParameterGroupSet Name=\"Geometry\">" +
            "    <ParameterGroup Header=\"Size\">" +
            "      <Parameter Key=\"width\" Text=\"Width\" Type=\"Double\" Unit=\"Structure\">" +
            "        <Value UnitSystems=\"Metric\">3</Value>" +
            "        <Value UnitSystems=\"USCustomary\">10</Value>" +
            "        <LowerRangeValidator>&gt;= 1</LowerRangeValidator>" +
            "      </Parameter>" +
            "    </ParameterGroup>" +
            "  </ParameterGroupSet>" +
            "  <Geometry>" +
            "    var others = importNamespace('MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others');" +
            "    model.GridLines.Add(new others.GridLine(width, 0, 'W', false));" +
            "    debug('width ' + width);" +
            "  </Geometry>" +
            "</WallTemplate>";

        private static TemplateEngine CreateEngine()
        {
            var package = LocalizationService.DeserializePackage(Package);
            var definition = LocalizationService.DeserializeToROS(Template);
            var model = TemplateEngineModel.CreateForDefinition(definition, package.Groups[0], UnitSystem.SIMetric, DesignCode.ACI14, "es-ES");
            return new TemplateEngine(model, () => WallModelFactory.CreateBaseModel(DesignCode.ACI14, UnitSystem.SIMetric, true), new EngineConfiguration());
        }

        [Fact]
        public void TemplatePackageEvaluatesIntoAModelWithTheGivenParameterValues()
        {
            var engine = CreateEngine();
            Assert.Equal("Muros", engine.Model.TemplateGroupName);
            Assert.Equal(3.0, engine.Model.AllParameters.Single().EffectiveValue);

            engine.ApplyEffectiveValues();
            engine.SetParameterValue("width", 4.5);
            var result = engine.Evaluate();

            Assert.Empty(result.Errors);
            Assert.Contains(result.Model.GridLines, g => g.Label == "W" && g.Location == 4.5 && !g.IsHorizontal);
            Assert.Equal("width 4.5", engine.GetEvaluationResult().DebugMessages.Single().Message);
            Assert.Equal("width", result.ParameterNames.Single().Key);
        }

        /// <summary>
        /// The package shipped in the program's Templates folder, read as the template gallery
        /// reads it and run as New from a template runs it (default values, bare base model): the
        /// wall with its door gives a project that validates, the door cut out of the wall.
        /// </summary>
        [Fact]
        public void ShippedTemplatePackageGivesAProjectThatValidates()
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates");
            var group = new TemplatePackageReader(LogService.Instance, new FileSystemService()).ReadGroups(path, "en-US").Single();
            var template = group.TemplateDefinitions.Single();
            var model = TemplateEngineModel.CreateForDefinition(template.Definition, group.TemplatesGroup, UnitSystem.SIMetric, DesignCode.ACI14, "en-US");
            var engine = new TemplateEngine(model, () => WallModelFactory.CreateBaseModel(DesignCode.ACI14, UnitSystem.SIMetric, true), new EngineConfiguration());

            engine.ApplyEffectiveValues();
            var result = engine.Evaluate(false);

            Assert.Empty(result.Errors);
            Assert.Empty(result.ResultValidationFailures);
            var validation = new WallStorageModelValidator(WallStorageExtensions.ToReportModel(result.Model)).Validate(result.Model);
            Assert.True(validation.IsValid, string.Join(" | ", validation.Errors.Select(e => e.ErrorMessage)));

            // 6 x 3 m wall less its 1 x 2.1 m door.
            var analytical = AnalyticalModelFactory.Create(result.Model, TokenCancellationSignal.None, null);
            Assert.Equal(15.9, analytical.GetSortedElements().Sum(e => e.Area), 6);
        }

        [Fact]
        public void ParameterBelowItsLowerBoundIsRefused()
        {
            var engine = CreateEngine();

            Assert.True(engine.TryValidateParameter("width", 2.0, out _));
            Assert.False(engine.TryValidateParameter("width", 0.5, out var message));
            Assert.Contains(">= 1", message);
        }

        [Fact]
        public void ParameterScopeRestoresTheValues()
        {
            var engine = CreateEngine();
            engine.ApplyEffectiveValues();

            using (engine.BeginScope())
            {
                engine.SetParameterValue("width", 7.0);
                Assert.Equal("7", engine.ResolveExpression("width"));
            }

            Assert.Equal("3", engine.ResolveExpression("width"));
        }

        [Fact]
        public void ScriptSyntaxErrorIsReported()
        {
            var engine = CreateEngine();

            Assert.Throws<Esprima.ParserException>(() => engine.EvaluateCondition("width >"));
        }

        /// <summary>
        /// Bars placed by a template through the script helpers: a single row of three bars in a
        /// 10 x 5 rectangle lies halfway up it.
        /// </summary>
        [Fact]
        public void SingleRowOfBarsLiesHalfwayUpTheRectangle()
        {
            var bars = ReinforcementPatternInterop.CreateBarPoints(1, 3, 0, 0, 10, 5, true, true, true, true, true);

            Assert.Equal(new[] { (0.0, 2.5), (5.0, 2.5), (10.0, 2.5) }, bars.Select(b => (b.X, b.Y)));
        }
    }
}
