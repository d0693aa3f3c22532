using System.Collections.Generic;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Units;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.ViewModels.Templates
{
    /// <summary>
    /// The template selection dialog: true when the user accepted a valid template.
    /// </summary>
    internal interface ITemplateSelector
    {
        TemplateViewModel SelectedTemplate { get; }

        TemplatePackageGroupViewModel SelectedGroup { get; }

        ComboItem<UnitSystem> SelectedUnitSystem { get; }

        ComboItem<DesignCode> SelectedDesignCode { get; }

        bool ShowDialog(IPanelView owner);
    }

    /// <summary>
    /// Reads the installed template packages.
    /// </summary>
    public interface ITemplatesService
    {
        IList<TemplatePackageGroupViewModel> LoadTemplateGroups();
    }
}
