using Data.Validation;
using MeldaZa.Products.Wall.Model.Validation.Core;
using SchemaAndOptions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.Products.Wall.Model.Validation.API;

namespace MeldaZa.Products.Wall.Model.Entities.Definitions
{
    /// <summary>
    /// Represents the plate cracking coefficients model.
    /// </summary>
    [Validator(typeof(IPlateCrackingCoefficientValidator), false)]
    internal sealed class PlateCrackingCoefficientDefinitionModel : ValidatedModel, IPlateCrackingCoefficientModel, IPlateCrackingCoefficientDefinition
    {
        /// <summary>
        /// The label.
        /// </summary>
        private string label;

        /// <summary>
        /// The in plane crack coefficient for service state.
        /// </summary>
        private double serviceInPlane;

        /// <summary>
        /// The out of plane crack coefficient for service state.
        /// </summary>
        private double serviceOutOfPlane;

        /// <summary>
        /// The in plane crack coefficient for ultimate state.
        /// </summary>
        private double ultimateInPlane;

        /// <summary>
        /// The out of plane crack coefficient for ultimate state.
        /// </summary>
        private double ultimateOutOfPlane;

        /// <summary>
        /// The guid reference.
        /// </summary>
        private string guid;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlateCrackingCoefficientDefinitionModel" /> class.
        /// </summary>
        public PlateCrackingCoefficientDefinitionModel()
        {
            // A new definition starts unlabeled with all four coefficients at zero until the user
            // or panel sets them.
            this.label = null;
            this.guid = IdHelpers.GenerateId();
        }

        /// <summary>
        /// Initializes a new instance that is a copy of the instance specified by the <paramref name="other"/> parameter.
        /// </summary>
        /// <param name="other">The cracking coefficient definition to copy.</param>
        public PlateCrackingCoefficientDefinitionModel(IPlateCrackingCoefficientDefinition other)
        {
            // The copy keeps the source Guid; callers that need a separate definition must assign
            // a new one, as the panel does when adding rows.
            this.label = other.Label;
            this.serviceInPlane = other.ServiceInPlane;
            this.serviceOutOfPlane = other.ServiceOutOfPlane;
            this.ultimateInPlane = other.UltimateInPlane;
            this.ultimateOutOfPlane = other.UltimateOutOfPlane;
            this.guid = other.Guid;
        }

        /// <inheritdoc />
        public string Label
        {
            get => this.label;
            set => this.SetPropertyValue(ref this.label, value);
        }

        /// <inheritdoc />
        public double ServiceInPlane
        {
            get => this.serviceInPlane;
            set => this.SetPropertyValue(ref this.serviceInPlane, value);
        }

        /// <inheritdoc />
        public double ServiceOutOfPlane
        {
            get => this.serviceOutOfPlane;
            set => this.SetPropertyValue(ref this.serviceOutOfPlane, value);
        }

        /// <inheritdoc />
        public double UltimateInPlane
        {
            get => this.ultimateInPlane;
            set => this.SetPropertyValue(ref this.ultimateInPlane, value);
        }

        /// <inheritdoc />
        public double UltimateOutOfPlane
        {
            get => this.ultimateOutOfPlane;
            set => this.SetPropertyValue(ref this.ultimateOutOfPlane, value);
        }

        /// <inheritdoc />
        public string Guid
        {
            get => this.guid;
            set => this.SetProperty(ref this.guid, value);
        }

        /// <summary>
        /// Converts this editable model into the stored definition form.
        /// </summary>
        public PlateCrackingCoefficientDefinition ToDefinition() => new PlateCrackingCoefficientDefinition(this);

        /// <inheritdoc />
        public override object ModelCopy() => new PlateCrackingCoefficientDefinitionModel(this);
    }
}
