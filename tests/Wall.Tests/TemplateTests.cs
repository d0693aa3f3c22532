using System.Linq;
using App.UnitDisplay;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.Templates;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine;
using MeldaZa.CoreAssets.Units;
using TemplateEngineSupport;
using Xunit;

namespace Wall.Tests
{
    /// <summary>
    /// New project from a parametric template (B2): a package and its template are read, and the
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
    }
}
