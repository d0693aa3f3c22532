/*
 * Holds one editable load case definition (its code, optional label, load case type, self-weight
 * flag and identifier) and raises change notifications so bound views update. Each constructor and
 * the LoadCaseType setter run the same self-weight helper, which keeps IsSelfWeightEnabled in step
 * with the type and clears IsSelfWeightIncluded for types other than Dead and Others. The display
 * strings are computed on demand from the code and label, so changing Case or LoadCaseType also
 * raises notifications for the derived strings. ModelCopy goes through the copy constructor, and
 * ToDefinition hands this model to LoadCaseDefinition's constructor.
 */
using System;
using Data.Validation;
using MeldaZa.Products.Wall.Model.Validation.Core;
using ReportHelpers;
using SchemaAndOptions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Products.Wall.Model.Validation.API;
using Telerik.Windows.Data;

namespace MeldaZa.Products.Wall.Model.Entities.Definitions
{
    /// <summary>
    /// The load case definition model.
    /// </summary>
    [Validator(typeof(ILoadCaseValidator), false)]
    public sealed class LoadCaseDefinitionModel : ValidatedModel, IDefinitionModel, ILoadCaseDefinition
    {
        #region Fields

        /// <summary>
        /// The label
        /// </summary>
        private string loadCaseLabel;

        /// <summary>
        /// The load case.
        /// </summary>
        private string loadCase;

        /// <summary>
        /// Is self weight included.
        /// </summary>
        private bool isSelfWeightIncluded;

        /// <summary>
        /// The load case type
        /// </summary>
        private LoadCaseType loadCaseType;

        /// <summary>
        /// Is self weight case enabled.
        /// </summary>
        private bool isSelfWeightEnabled;

        /// <summary>
        /// The GUID.
        /// </summary>
        private string guid;

        /// <summary>
        /// Fixed list of suggested load case codes exposed through DefaultLoadCases; it is an
        /// instance field initializer, so each model builds its own collection.
        /// </summary>
        private readonly RadObservableCollection<string> defaultLoadCases = new RadObservableCollection<string>
        {
            "DEAD",
            "LIVE",
            "SNOW",
            "WIND",
            "EQ",
            "SOIL",
        };

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public LoadCaseDefinitionModel()
            : this(null, null, false, LoadCaseType.Others)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadCaseDefinitionModel" /> class.
        /// </summary>
        /// <param name="loadCase">The load case.</param>
        public LoadCaseDefinitionModel(string loadCase)
            : this(loadCase, null, false, LoadCaseType.Others)
        {
            this.loadCase = loadCase;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadCaseDefinitionModel" /> class.
        /// </summary>
        /// <param name="loadCase">The load case.</param>
        /// <param name="label">The label.</param>
        /// <param name="isSelfWeightIncluded">The isSelfWeightIncluded.</param>
        public LoadCaseDefinitionModel(string loadCase, string label, bool isSelfWeightIncluded, LoadCaseType loadCaseType)
        {
            this.loadCaseLabel = label;
            this.loadCase = loadCase;
            this.isSelfWeightIncluded = isSelfWeightIncluded;
            this.loadCaseType = loadCaseType;
            // A fresh identifier is generated here, whereas the copy constructor keeps the
            // source's Guid.
            this.guid = IdHelpers.GenerateId();

            // Runs after the type is stored so the self-weight flags match it. The parameterless
            // and single-argument constructors pass Others, so self weight starts enabled; for any
            // type other than Dead or Others, the passed isSelfWeightIncluded is reset to false.
            this.OnLoadCase_ChangeSelfWeightCaseEnable(this.LoadCaseType);
        }

        /// <summary>
        /// Copy constructor used by ModelCopy; it copies the source's Guid, so the copy carries the
        /// same identifier as the original instead of a new one.
        /// </summary>
        internal LoadCaseDefinitionModel(ILoadCaseDefinition other)
        {
            // Validation
            if (other == null)
            {
                // A null source is rejected at once, before any field is read.
                throw new ArgumentNullException(nameof(other));
            }

            // Definition
            this.loadCaseLabel = other.Label;
            this.loadCase = other.Case;
            this.isSelfWeightIncluded = other.IsSelfWeightIncluded;
            this.loadCaseType = other.LoadCaseType;
            this.guid = other.Guid;

            // IsSelfWeightEnabled is not read from the source, so it is recomputed from the copied
            // type; a copied Included flag is also cleared here if the type does not allow self
            // weight.
            this.OnLoadCase_ChangeSelfWeightCaseEnable(this.LoadCaseType);
        }

        #endregion Constructors

        #region Properties

        /// <inheritdoc />
        public string Label
        {
            get => this.loadCaseLabel;
            set => SetPropertyValue(ref this.loadCaseLabel, value);
        }

        /// <inheritdoc />
        public string Case
        {
            get => this.loadCase;
            set
            {
                // DisplayValue and DisplayValueWithType are derived from loadCase, so their
                // notifications are raised only when SetProperty reports that the stored value
                // changed.
                if (this.SetProperty(ref this.loadCase, value))
                {
                    this.RaisePropertyChanged(() => this.DisplayValue);
                    this.RaisePropertyChanged(() => this.DisplayValueWithType);
                }
            }
        }

        /// <inheritdoc />
        public bool IsSelfWeightIncluded
        {
            get => this.isSelfWeightIncluded;
            set => this.SetProperty(ref this.isSelfWeightIncluded, value);
        }

        /// <inheritdoc />
        public LoadCaseType LoadCaseType
        {
            get { return this.loadCaseType; }

            set
            {
                this.SetProperty(ref this.loadCaseType, value);
                // Reapplies the self-weight rule for the new type. For example, switching to a
                // type other than Dead or Others sets IsSelfWeightEnabled to false and clears
                // IsSelfWeightIncluded.
                this.OnLoadCase_ChangeSelfWeightCaseEnable(value);

                // Both strings include the type's label, so they are re-announced after the type
                // is set.
                RaisePropertyChanged(nameof(this.LoadCaseTypeDisplayValue));
                RaisePropertyChanged(nameof(this.DisplayValueWithType));
            }
        }

        /// <inheritdoc />
        public string LoadCaseTypeDisplayValue => EnumHelpers.GetLoadCaseTypeLabel(this.LoadCaseType);

        /// <inheritdoc />
        public string DisplayValueForDiagrams
        {
            get
            {
                // Returns an empty string when both code and label are blank and the code alone
                // when only the label is blank. Otherwise it joins the code through
                // NonBreakingSpaceBeforeIfNonEmpty with the label shortened by
                // TruncationExtensions.Truncate.
                if (string.IsNullOrWhiteSpace(this.loadCase) && string.IsNullOrWhiteSpace(this.Label))
                {
                    return string.Empty;
                }

                if (string.IsNullOrWhiteSpace(this.Label))
                {
                    return this.loadCase;
                }

                // This string must be with no spaces between.
                return this.loadCase.NonBreakingSpaceBeforeIfNonEmpty() + TruncationExtensions.Truncate(this.Label);
            }
        }

        /// <inheritdoc />
        public string DisplayValue
        {
            get
            {
                // Same rule as DisplayValueForDiagrams, except the label is not truncated; for
                // example, code "DEAD" with a blank label gives "DEAD".
                if (string.IsNullOrWhiteSpace(this.loadCase) && string.IsNullOrWhiteSpace(this.Label))
                {
                    return string.Empty;
                }

                if (string.IsNullOrWhiteSpace(this.Label))
                {
                    return this.loadCase;
                }

                // This string must be with no spaces between.
                return this.loadCase.NonBreakingSpaceBeforeIfNonEmpty() + this.Label;
            }
        }

        /// <inheritdoc />
        public string DisplayValueWithType
        {
            get
            {
                // The type text is appended only when a label exists; with a label the result is
                // DisplayValue, then " - ", then the type's label from EnumHelpers.
                if (string.IsNullOrWhiteSpace(this.Label))
                {
                    return this.DisplayValue;
                }

                return this.DisplayValue + " - " + EnumHelpers.GetLoadCaseTypeLabel(this.LoadCaseType);
            }
        }

        public RadObservableCollection<string> DefaultLoadCases => this.defaultLoadCases;

        /// <inheritdoc />
        public bool IsSelfWeightEnabled
        {
            get { return this.isSelfWeightEnabled; }

            // Private setter: only the self-weight helper changes this flag, and it raises the
            // changing and changed notifications only on an actual change.
            private set
            {
                if (this.isSelfWeightEnabled != value)
                {
                    this.RaisePropertyChanging(nameof(this.IsSelfWeightEnabled));
                    this.isSelfWeightEnabled = value;
                    this.RaisePropertyChanged(nameof(this.IsSelfWeightEnabled));
                }
            }
        }

        /// <inheritdoc />
        public string Guid
        {
            get => this.guid;
            set => this.SetProperty(ref this.guid, value);
        }

        #endregion Properties

        /// <inheritdoc />
        public override object ModelCopy() => new LoadCaseDefinitionModel(this);

        public LoadCaseDefinition ToDefinition() => new LoadCaseDefinition(this);

        /// <summary>
        /// Reapplies the type-based rule to IsSelfWeightEnabled and IsSelfWeightIncluded for the
        /// current type without changing the type itself.
        /// </summary>
        public void RefreshSelfWeightState() => this.OnLoadCase_ChangeSelfWeightCaseEnable(this.LoadCaseType);

        #region Load Case Definition Helpers

        /// <summary>
        /// Dead and Others allow self weight. Any other type disables it and also forces
        /// IsSelfWeightIncluded to false through its property setter, so that change goes through
        /// SetProperty like any other edit.
        /// </summary>
        private void OnLoadCase_ChangeSelfWeightCaseEnable(LoadCaseType newValue)
        {
            switch (newValue)
            {
                case LoadCaseType.Dead:
                case LoadCaseType.Others:
                    this.IsSelfWeightEnabled = true;
                    break;

                default:
                    this.IsSelfWeightEnabled = false;
                    this.IsSelfWeightIncluded = false;
                    break;
            }
        }

        #endregion // Load Case Definition Helpers .
    }
}
