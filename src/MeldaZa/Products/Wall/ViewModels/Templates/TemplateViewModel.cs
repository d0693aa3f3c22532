/*
 * Holds one wall template definition with its display name and a preview image that starts out
 * null. LoadPreviewImage takes the definition's first image of type Selector, decodes its base-64
 * data to bytes, and loads those bytes as a bitmap. A missing entry, blank data or any failure
 * while decoding or loading leaves ImageSource null. Replacing the image raises change
 * notifications.
 */
using System;
using System.Linq;
using System.Windows.Media.Imaging;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.Templates;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Storage;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.SharedResources;
using MeldaZa.CoreAssets.Units;

namespace MeldaZa.Products.Wall.ViewModels.Templates
{
    /// <summary>
    /// Defines the template view model
    /// </summary>
    public sealed class TemplateViewModel : NotifyPropertyChangedObjectBase
    {
        private BitmapImage imageSource;

        private readonly WallTemplateDefinition definition;

        private readonly string templateName;

        public TemplateViewModel(WallTemplateDefinition definition, string name)
        {
            this.definition = definition;
            this.templateName = name;
        }

        public WallTemplateDefinition Definition => this.definition;

        public string Name => this.templateName;

        public BitmapImage ImageSource
        {
            get => this.imageSource;
            private set
            {
                if (this.imageSource != value)
                {
                    this.RaisePropertyChanging(nameof(this.ImageSource));
                    this.imageSource = value;
                    this.RaisePropertyChanged(nameof(this.ImageSource));
                }
            }
        }
        
        public void LoadPreviewImage(UnitSystem unitSystem, DesignCode designCode)
        {
            // Only the first Selector-type image is used; images of other types are ignored.
            TemplateImageDefinition templateImageDefinition =
                this.Definition.Images.FirstOrDefault(definition => definition.Type == TemplateFileType.Selector);
            if (templateImageDefinition != null && !string.IsNullOrWhiteSpace(templateImageDefinition.Data))
            {
                try
                {
                    //Extract the base 64 string that is part of the image template definition and use it to load the image.
                    var imageRawData = Convert.FromBase64String(templateImageDefinition.Data);
                    // Changing ImageSource raises PropertyChanging and PropertyChanged, so a bound
                    // preview updates when the image is loaded.
                    this.ImageSource = WpfResourcesHelper.LoadImage(imageRawData);
                }
                catch
                {
                    // Any exception from the base-64 decode or the image load is swallowed. The
                    // template then simply has no preview, and the caller never sees the error.
                    this.ImageSource = null;
                }
            }
            else
            {
                this.ImageSource = null;
            }
        }
    }
}
