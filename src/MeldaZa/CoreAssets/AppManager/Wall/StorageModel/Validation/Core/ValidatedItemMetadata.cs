using System;
using ValidationMetadata;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core
{
    /// <summary>
    /// Represents the validated item type
    /// </summary>
    public sealed class ValidatedItemMetadata
    {
        #region Fields


        /// <summary>
        /// The item type
        /// </summary>
        private readonly ItemType itemType;

        /// <summary>
        /// The reference class
        /// </summary>
        private readonly ValidationErrorCode property;

        /// <summary>
        /// The item index
        /// </summary>
        private readonly int? itemIndex;

        /// <summary>
        /// The item sub index
        /// </summary>
        private readonly int? itemSubIndex;

        /// <summary>
        /// The load case
        /// </summary>
        private readonly string loadCase;




        #endregion

        #region Constructors


        /// <summary>
        /// Initializes a new instance of the <see cref="ValidatedItemMetadata" /> class.
        /// </summary>
        /// <param name="itemType">Type of the item.</param>
        /// <param name="property">The property.</param>
        public ValidatedItemMetadata(ItemType itemType, ValidationErrorCode property)
        {
            // Both indexes and the load case stay null here.
            this.itemType = itemType;
            this.property = property;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidatedItemMetadata" /> class.
        /// </summary>
        /// <param name="itemType">Type of the item.</param>
        /// <param name="property">The property.</param>
        /// <param name="itemIndex">Index of the item.</param>
        public ValidatedItemMetadata(ItemType itemType, ValidationErrorCode property, int itemIndex)
        {
            // The sub index and the load case stay null.
            this.itemType = itemType;
            this.property = property;
            this.itemIndex = itemIndex;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidatedItemMetadata" /> class.
        /// </summary>
        /// <param name="itemType">Type of the item.</param>
        /// <param name="property">The property.</param>
        /// <param name="itemIndex">Index of the item.</param>
        /// <param name="itemSubIndex">Index of the item sub.</param>
        public ValidatedItemMetadata(ItemType itemType, ValidationErrorCode property, int? itemIndex, int? itemSubIndex)
        {
            // The load case stays null. Both indexes may be null, which the factory relies on when
            // it passes an explicit (int?)null.
            this.itemType = itemType;
            this.property = property;
            this.itemIndex = itemIndex;
            this.itemSubIndex = itemSubIndex;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidatedItemMetadata" /> class.
        /// </summary>
        /// <param name="itemType">Type of the item.</param>
        /// <param name="property">The property.</param>
        /// <param name="itemIndex">Index of the item.</param>
        /// <param name="loadCase">The load case.</param>
        public ValidatedItemMetadata(ItemType itemType, ValidationErrorCode property, int? itemIndex, string loadCase)
        {
            // The sub index stays null. A metadata instance carries either a sub index or a load
            // case, never both, because no constructor sets the two together.
            this.itemType = itemType;
            this.property = property;
            this.itemIndex = itemIndex;
            this.loadCase = loadCase;
        }

        #endregion

        #region Properties


        /// <summary>
        /// Gets the type of the item.
        /// </summary>
        /// <value>
        /// The type of the item.
        /// </value>
        public ItemType ItemType => itemType;

        /// <summary>
        /// Gets the reference class.
        /// </summary>
        /// <value>
        /// The reference class.
        /// </value>
        public ValidationErrorCode Property => property;

        /// <summary>
        /// Gets the index of the item.
        /// </summary>
        /// <value>
        /// The index of the item.
        /// </value>
        public int? ItemIndex => itemIndex;

        /// <summary>
        /// Gets the index of the item sub.
        /// </summary>
        /// <value>
        /// The index of the item sub.
        /// </value>
        public int? ItemSubIndex => itemSubIndex;

        /// <summary>
        /// Gets the load case.
        /// </summary>
        /// <value>
        /// The load case.
        /// </value>
        public string LoadCase => loadCase;

        #endregion
    }
}
