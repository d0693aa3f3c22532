/*
 * Holds the settings that one validation pass reads: the unit system, the unit set, the design
 * code, an optional definitions cache and a lazily built set of wall assignments. It also carries
 * two switches that callers can change, one for load requirements and one for pre-solve checks.
 * Validators such as GridLineValidatorCore receive it through their base class and read it as
 * Context.
 */
using App.UnitDisplay;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.Misc;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.Units;
using System;

namespace App.WallModelValidation
{
    public sealed class ValidationContext2
    {
        /// <summary>
        /// The factory runs on the first read of Assignments, and its result is reused after that;
        /// with no factory this stays null and Assignments returns null.
        /// </summary>
        private readonly Lazy<WallAssignedDefinitions> assignmentsInternal;

        private readonly UnitSystem unitSystemInternal;

        private readonly IWallUnits unitsInternal;
        private readonly DesignCode designCode;
        private readonly DefinitionsCacheCore definitionsCache;
        /// <summary>
        /// Starts as true, so load requirements are validated unless a caller clears this.
        /// </summary>
        private bool validateLoadsRequirements = true;

        public ValidationContext2(UnitSystem unitSystem, IWallUnits units,
                                          DefinitionsCacheCore definitionsCache,
                                   DesignCode designCode, Func<WallAssignedDefinitions> assignmentsFactory)
        {
            unitSystemInternal = unitSystem;
            this.unitsInternal = units;this.definitionsCache = definitionsCache;this.designCode = designCode;assignmentsInternal = assignmentsFactory != null ? new Lazy<WallAssignedDefinitions>(assignmentsFactory) : null;
        }

        public UnitSystem UnitSystem
        {
            get { return unitSystemInternal; }
        }public IWallUnits Units
        {
            get { return unitsInternal; }
        }
public DesignCode DesignCode
        {
            get { return designCode; }
        }public WallAssignedDefinitions Assignments
        {
            get { return assignmentsInternal?.Value; }
        }public DefinitionsCacheCore DefinitionsCache
        {
            get { return definitionsCache; }
        }public bool CheckDefinitionsReferences
        {
            // True only when a definitions cache was supplied; CreateDefault passes null, so
            // contexts it builds report false.
            get { return DefinitionsCache != null; }
        }

        public bool ValidateLoadsRequirements
        {
            get { return validateLoadsRequirements; }
            set{validateLoadsRequirements = value;}
        }

        bool isPreSolveCheckField;

        public bool IsPreSolveCheck
        {
            get { return isPreSolveCheckField; }
            set { isPreSolveCheckField = value; }
        }

        public static ValidationContext2 CreateDefault()
        {
            // Uses US customary units for both the unit system and the unit set, with no
            // definitions cache and no assignments factory.
            return new ValidationContext2(UnitSystem.USCustomary, WallUnitsFactory.GetWallUnits(UnitSystem.USCustomary), null, DesignCode.ACI14, null);
        }
    }
}
