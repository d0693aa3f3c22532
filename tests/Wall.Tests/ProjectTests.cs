using System;
using System.IO;
using App.UnitDisplay;
using LegacyImport;
using MeldaZa.CoreAssets.AppManager.Wall.Storage;
using MeldaZa.CoreAssets.Units;
using Xunit;

namespace Wall.Tests
{
    /// <summary>
    /// New project below the project controller, whose window Mono cannot load: the storage
    /// model factory opens the project template of the startup design code and unit system through
    /// the template locator the program registers. Saving and opening a project are StorageTests.
    /// </summary>
    public class ProjectTests
    {
        [Fact]
        public void EveryShippedProjectTemplateOpensAsTheDefaultModelOfItsCodeAndUnits()
        {
            // The program's folder "Templates", here beside the tests, where the build copies it.
            var templates = new TemplatePathResolver(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates"));

            foreach (var code in new DefaultLocalization().AvailableDesignCodes.Keys)
            {
                foreach (var units in new[] { UnitSystem.SIMetric, UnitSystem.USCustomary })
                {
                    using (var stream = templates.OpenTemplate(units, code))
                    {
                        var result = new StorageProvider().OpenFileInput(stream);

                        Assert.True(result.IsValid, templates.GetTemplatePath(units, code));
                        Assert.Equal(code, result.Model.ModelInfo.DesignCode);
                        Assert.Equal(units, result.Model.ModelInfo.UnitSystem);
                        Assert.Equal(WallModelFactory.CreateDefaultModel(code, units).PlateDefinitions[0].Label, Assert.Single(result.Model.PlateDefinitions).Label);
                    }
                }
            }
        }
    }
}
