using System.ComponentModel;
using App.Diagrams;
using MeldaZa.Products.Wall.Editor.Restraints;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using WallInfrastructure;
using EditorContracts;

namespace App.Restraints.Editors
{
    /// <summary>
    /// The contract the program registers CombinedRestraintsEditor under.
    /// </summary>
    internal interface IRestraintModel : INotifyPropertyChanged, IRestraintModelWriter
    {
        SpringDefinitionModel SelectedSpringDefinition { get; set; }

        SupportDefinitionModel SelectedSupportDefinition { get; set; }

        bool ShowSpring { get; set; }

        bool SupportsNodes { get; }
    }

    /// <summary>
    /// The contract the program registers LinearRestraintsEditor under.
    /// </summary>
    internal interface ILinearRestraintsEditor
    {
    }

    /// <summary>
    /// The contract the program registers NodalRestraintsEditor under.
    /// </summary>
    internal interface RestraintsEditorContext : IRestraintModelWriter
    {
    }
}
