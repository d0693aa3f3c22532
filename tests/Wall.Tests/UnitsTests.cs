using System.Linq;
using App.UnitDisplay;
using MeldaZa.CoreAssets.AppManager.Wall.Services;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Units;
using Xunit;

namespace Wall.Tests
{
    /// <summary>
    /// Switching a project between SI and US customary units, as
    /// EditorSupport.UnitsService.ApplyUnits does it on the storage model (UnitsConverter from the
    /// model's units to the other system's units, then the new unit system in ModelInfo).
    /// </summary>
    public class UnitsTests
    {
        private const double Inch = 0.0254;
        private const double Foot = 0.3048;
        private const double PoundForce = 4.4482216152605;
        private const double Psi = PoundForce / (Inch * Inch);

        private static WallStorageModel CreateSiModel()
        {
            // The default ACI 14 SI model holds C25 (25 MPa, 2400 kg/m³, Ec 25 278.73 MPa) and
            // the 200 mm plate definition; a node and a grid line give it geometry.
            var model = WallModelFactory.CreateDefaultModel(DesignCode.ACI14, UnitSystem.SIMetric);
            model.Nodes.Add(new Node(new Point(3.0, 2.4)) { Id = 1 });
            model.GridLines.Add(new GridLine(4.5, 4.5, "1", false));
            return model;
        }

        private static void SwitchUnitSystem(WallStorageModel model, UnitSystem target)
        {
            WallUnits targetUnits = target == UnitSystem.USCustomary ? model.EnglishUnits : model.MetricUnits;
            new UnitsConverter(model.Units, targetUnits).ConvertStorageModel(model);
            model.ModelInfo.UnitSystem = target;
        }

        [Fact]
        public void SwitchingFromSiToUsCustomaryConvertsTheModelValues()
        {
            var model = CreateSiModel();

            SwitchUnitSystem(model, UnitSystem.USCustomary);

            Assert.Equal(UnitSystem.USCustomary, model.ModelInfo.UnitSystem);
            Node node = model.Nodes.Single();
            Assert.Equal(3.0 / Foot, node.Location.X, 9);
            Assert.Equal(2.4 / Foot, node.Location.Y, 9);
            GridLine gridLine = model.GridLines.Single();
            Assert.Equal(4.5 / Foot, gridLine.Location, 9);

            var concrete = model.ConcreteDefinitions.Single(c => c.Label == "C25");
            Assert.Equal(25e6 / Psi / 1000.0, concrete.CompressiveStrength, 6);
            Assert.Equal(25278.73e6 / Psi / 1000.0, concrete.YoungModulus, 6);
            // 2400 kg/m³ is about 149.83 lbf/ft³.
            Assert.Equal(149.83, concrete.DensityAndUnitWeight, 2);

            // Section dimensions are rounded after conversion (US inch precision 2 keeps 4 decimals).
            var plate = model.PlateDefinitions.Single(p => p.Label == "Plt-200");
            Assert.Equal(7.874, plate.Thickness, 9);
        }

        [Fact]
        public void SwitchingBackToSiGivesTheFirstValues()
        {
            var model = CreateSiModel();
            var concreteBefore = model.ConcreteDefinitions.Single(c => c.Label == "C25");
            double strength = concreteBefore.CompressiveStrength;
            double modulus = concreteBefore.YoungModulus;
            double density = concreteBefore.DensityAndUnitWeight;

            SwitchUnitSystem(model, UnitSystem.USCustomary);
            SwitchUnitSystem(model, UnitSystem.SIMetric);

            Assert.Equal(UnitSystem.SIMetric, model.ModelInfo.UnitSystem);
            Node node = model.Nodes.Single();
            Assert.Equal(3.0, node.Location.X, 9);
            Assert.Equal(2.4, node.Location.Y, 9);
            Assert.Equal(4.5, model.GridLines.Single().Location, 9);

            var concrete = model.ConcreteDefinitions.Single(c => c.Label == "C25");
            Assert.Equal(strength, concrete.CompressiveStrength, 9);
            Assert.Equal(modulus, concrete.YoungModulus, 6);
            Assert.Equal(density, concrete.DensityAndUnitWeight, 6);
            // 7.874 in back in millimetres is 199.9996 mm (SI section precision 0 leaves it unrounded).
            Assert.Equal(200.0, model.PlateDefinitions.Single(p => p.Label == "Plt-200").Thickness, 2);
        }

        [Fact]
        public void FootInchTextKeepsTheSignAndTheFraction()
        {
            // US dimension fields show and read feet as feet, inches and sixteenths.
            var formatter = new MeldaZa.CoreAssets.Units.Formatters.FootInchUnitValueFormatter(16);
            double Read(string text) => double.Parse(formatter.CreateBoundValue(text), System.Globalization.CultureInfo.InvariantCulture);

            Assert.Equal("5' 15/16\"", formatter.CreateDisplayValue(5.078125));
            Assert.Equal(5.078125, Read("5' 15/16\""), 9);
            Assert.Equal("-2 1/4\"", formatter.CreateDisplayValue(-0.1875));
            Assert.Equal(-0.1875, Read("-2 1/4\""), 9);
            Assert.Equal("-2'", formatter.CreateDisplayValue(-1.999));
            // The dash after the foot mark separates; it gives no sign.
            Assert.Equal(0.5, Read("0'-6\""), 9);
        }
    }
}
