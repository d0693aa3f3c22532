/*
 * Builds ValidatedItemMetadata values for validation failures; each factory fixes the ItemType and
 * hands the error code, plus any index or load case, straight to a ValidatedItemMetadata
 * constructor. The factories ending in Metadata leave index, sub index and load case null, the
 * WithCase factories set index and load case, and the WithIndex factories set only the index.
 * Callers such as LinearAreaLoadAssignmentValidator pick the factory for their item kind and pass
 * the result to WithItemMetadata.
 */
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using MeldaZa.CoreAssets.Infrastructure.Extensions;

namespace ValidationMetadata
{
    /// <summary>
    /// Holds no state, so calls can come in any order, and each call returns a new instance.
    /// </summary>
    internal static class MetadataFactory
    {
        /// <summary>
        /// Uses the two-argument constructor, so ItemIndex, ItemSubIndex and LoadCase all stay
        /// null; every factory through CreateItemType12Metadata follows the same pattern with a
        /// different ItemType.
        /// </summary>
        public static MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata CreateItemType0Metadata(ValidationErrorCode a)
        {
            return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata(ItemType.Concrete, a);
        }

        public static MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata CreateItemType1Metadata(ValidationErrorCode a)
        {
            return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata(ItemType.Reinforcement, a);
        }

        public static MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata CreateItemType2Metadata(ValidationErrorCode a)
        {
            return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata(ItemType.Plate, a);
        }

        public static MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata CreateItemType3Metadata(ValidationErrorCode a)
        {
            return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata(ItemType.PlateDesignCriteria, a);
        }

        public static MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata CreateItemType4Metadata(ValidationErrorCode a)
        {
            return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata(ItemType.PlateCrackingCoefficient, a);
        }

        public static MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata CreateItemType5Metadata(ValidationErrorCode a)
        {
            return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata(ItemType.Stiffener, a);
        }

        public static MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata CreateItemType6Metadata(ValidationErrorCode a)
        {
            return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata(ItemType.StiffenerDesignCriteria, a);
        }

        public static MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata CreateItemType7Metadata(ValidationErrorCode a)
        {
            return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata(ItemType.StiffenerCrackingCoefficient, a);
        }

        public static MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata CreateItemType8Metadata(ValidationErrorCode a)
        {
            return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata(ItemType.Spring, a);
        }

        public static MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata CreateItemType9Metadata(ValidationErrorCode a)
        {
            return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata(ItemType.Supports, a);
        }

        public static MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata CreateItemType10Metadata(ValidationErrorCode a)
        {
            // Records ItemType.LoadCase but, like the other single-argument factories, no load
            // case string, so the LoadCase property stays null.
            return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata(ItemType.LoadCase, a);
        }

        public static MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata CreateItemType11Metadata(ValidationErrorCode a)
        {
            // This factory and the UltimateLoadCombo one below differ only in ItemType, which is
            // the only thing that separates the two combination kinds in a failure.
            return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata(ItemType.ServiceLoadCombo, a);
        }

        public static MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata CreateItemType12Metadata(ValidationErrorCode a)
        {
            return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata(ItemType.UltimateLoadCombo, a);
        }

        /// <summary>
        /// Selects the (int?, string) constructor: b becomes ItemIndex, c becomes LoadCase and
        /// ItemSubIndex stays null. Either argument may itself be null.
        /// </summary>
        public static MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata CreateItemType13WithCase(ValidationErrorCode a, int? b, string c)
        {
            return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata(ItemType.LineLoad, a, b, c);
        }

        /// <summary>
        /// Builds metadata identical to CreateItemType13WithCase: the same ItemType.LineLoad, the
        /// same constructor and the same arguments.
        /// </summary>
        public static MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata CreateItemType13WithCaseAlt(ValidationErrorCode a, int? b, string c)
        {
            return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata(ItemType.LineLoad, a, b, c);
        }

        public static MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata CreateItemType15WithCase(ValidationErrorCode a, int? b, string c)
        {
            // Has the same shape as the WithCase factories above but is tagged
            // ItemType.UniformAreaLoad.
            return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata(ItemType.UniformAreaLoad, a, b, c);
        }

        /// <summary>
        /// LinearAreaLoadAssignmentValidator passes the owning plate's PlateId as b. For linear
        /// area loads, ItemIndex therefore holds that id, or null when the validator was built
        /// without a plate.
        /// </summary>
        public static MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata CreateItemType16WithCase(ValidationErrorCode a, int? b, string c)
        {
            return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata(ItemType.LinearAreaLoad, a, b, c);
        }

        /// <summary>
        /// The (int?)null cast selects the (int?, int?) constructor; a bare null would match both
        /// that and the (int?, string) overload and would not compile. ItemSubIndex and LoadCase
        /// end up null.
        /// </summary>
        public static MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata CreateItemType19WithIndex(ValidationErrorCode a, int? b)
        {
            return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata(ItemType.Nodes, a, b, (int?)null);
        }

        public static MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata CreateItemType18WithIndex(ValidationErrorCode a, int? b)
        {
            // Makes the same overload choice as the Nodes factory above, with ItemType.Plates
            // instead.
            return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata(ItemType.Plates, a, b, (int?)null);
        }

        public static MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata CreateItemType20Metadata(ValidationErrorCode a)
        {
            // A single-argument factory like the first ones, tagging the failure as ItemType.Mesh
            // with no index or load case.
            return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core.ValidatedItemMetadata(ItemType.Mesh, a);
        }
    }
}
