/*
 * Computes a concrete modulus of elasticity from compressive strength and unit weight, both given
 * in the caller's units. Both inputs are range-checked against the material set and converted into
 * the default units of the chosen unit system. One of two formulas, picked by the design code, is
 * applied, and the result is converted back to the caller's units.
 */
using System;
using System.Runtime.CompilerServices;

namespace App.UnitDisplay
{
    internal sealed class ElasticModulusCalculator
    {
        private readonly PlateDesign.ConcreteMaterialSet _model;
        private readonly MeldaZa.CoreAssets.Units.UnitSystem _systemUnit;
        private readonly MeldaZa.CoreAssets.AppManager.Wall.StorageModel.DesignCode _designCode;
        private readonly MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.IWallUnits _units;

        public ElasticModulusCalculator(PlateDesign.ConcreteMaterialSet model, MeldaZa.CoreAssets.Units.UnitSystem systemUnit, MeldaZa.CoreAssets.AppManager.Wall.StorageModel.DesignCode designCode, MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.IWallUnits units)
        {
            _model = model;
            _systemUnit = systemUnit;
            _designCode = designCode;
            _units = units;
        }

        /// <summary>
        /// These are the default units for the unit system, fetched again on each access. The
        /// formulas below work in these units.
        /// </summary>
        private MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.IWallUnits OriginalUnits => WallUnitsFactory.GetWallUnits(_systemUnit);

        public double ComputeElasticModulus(double concreteStrength, double unitWeight)
        {
            // If either value is outside its range in the material set, the method returns 0
            // without converting anything.
            if (MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidationExtensions.IsWithinRange(_model.DensityAndUnitWeight, unitWeight)
                && MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidationExtensions.IsWithinRange(_model.CompressiveStrength, concreteStrength))
            {
                var converter = new MeldaZa.CoreAssets.AppManager.Wall.Services.UnitsConverter(_units, OriginalUnits);
                concreteStrength = converter.ConvertStrength(concreteStrength);
                unitWeight = converter.ConvertWeightVolume(unitWeight);

                var isSI = _systemUnit == MeldaZa.CoreAssets.Units.UnitSystem.SIMetric;
                float modulusOfElasticity;
                if (Conversions.DesignCodeExtensions.IsAciDesignCodeAlt(_designCode))
                {
                    if (isSI)
                        modulusOfElasticity = 0.043f;
                    else
                    {
                        modulusOfElasticity = 0.033f;
                        // For non-SI ACI, coefficient 0.033 replaces 0.043 and strength is scaled
                        // by 1000 before its square root.
                        concreteStrength *= 1000;
                    }

                    modulusOfElasticity *= (float)(Math.Pow(unitWeight, 1.5) * Math.Sqrt(concreteStrength));
                }
                else
                {
                    if (isSI == false)
                    {
                        concreteStrength *= 6.89475679397583;
                        unitWeight *= 16.01299476623535;
                    }

                    // For example, in SI with strength 25 and weight 2300 this gives (3300·5 +
                    // 6900)·1 = 23400. That value is then converted back to the caller's units.
                    modulusOfElasticity = (3300 * (float)(Math.Sqrt(concreteStrength)) + 6900) * (float)(Math.Pow(unitWeight / 2300d, 1.5));
                    if (isSI == false)
                        modulusOfElasticity /= 6.894757f;
                }

                // Reverses the first conversion, so the result is in the units the caller passed
                // in.
                var converterNewUnits = new MeldaZa.CoreAssets.AppManager.Wall.Services.UnitsConverter(OriginalUnits, _units);
                modulusOfElasticity = (float)converterNewUnits.ConvertYoungModulus(modulusOfElasticity);
                return modulusOfElasticity;
            }

            return 0;
        }
    }
}
