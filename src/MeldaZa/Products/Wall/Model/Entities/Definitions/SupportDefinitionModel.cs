/*
 * Holds one editable support definition: a label, six boolean flags (Dx, Dy, Dz, Rx, Ry, Rz) and a
 * Guid. The copy constructor takes all values from any ISupportDefinition, while the parameterless
 * constructor only generates a fresh id. ModelCopy builds its copy through that copy constructor,
 * so a copy keeps the source's Guid. ToStorageDefinition wraps the model in a storage
 * SupportDefinition.
 */
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using Data.Validation;
using WallUnitsModel;
using MeldaZa.Products.Wall.Model.Validation.Core;
using SchemaAndOptions;

namespace MeldaZa.Products.Wall.Model.Entities.Definitions
{
    [Validator(typeof(ViewModelKind), false)]
    internal sealed class SupportDefinitionModel : ValidatedModel, IModelCopyable, IDefinition, ISupportDefinitionData, ISupportDefinition
    {
        private string label;
        private bool rx;
        private bool dz;
        private bool dx;
        private bool dy;
        private bool ry;
        private bool rz;
        private string guid;

        /// <summary>
        /// Assigns the backing fields directly rather than through the setters, and keeps the
        /// source Guid, so a caller that wants a distinct row must replace Guid afterwards, as
        /// SupportsPanelViewModel.CreateNewRow does.
        /// </summary>
        public SupportDefinitionModel(ISupportDefinition other)
        {
            label = other.Label;
            dx = other.Dx;
            dy = other.Dy;
            dz = other.Dz;
            rx = other.Rx;
            ry = other.Ry;
            rz = other.Rz;
            guid = other.Guid;
        }

        public SupportDefinitionModel()
        {
            guid = IdHelpers.GenerateId();
        }

        public string Label { get => label; set => SetPropertyValue(ref label, value, nameof(Label)); }

        public bool Dz { get => dz; set => SetProperty(ref dz, value); }

        public bool Dx { get => dx; set => SetProperty(ref dx, value); }

        public bool Dy { get => dy; set => SetProperty(ref dy, value); }

        public bool Rx { get => rx; set => SetProperty(ref rx, value); }

        public bool Ry { get => ry; set => SetProperty(ref ry, value); }

        public bool Rz { get => rz; set => SetProperty(ref rz, value); }

        public string Guid { get => guid; set => SetProperty(ref guid, value); }

        public SupportDefinition ToStorageDefinition()
        {
            return new SupportDefinition(this);
        }

        /// <summary>
        /// The returned copy has the same label and Guid as this instance.
        /// </summary>
        public override object ModelCopy()
        {
            return new SupportDefinitionModel(this);
        }
    }
}
