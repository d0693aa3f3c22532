using System;
using System.Collections.Generic;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace App.Restraints.Editors
{
    /// <summary>
    /// A restraints editor seen by the panels and tools that write its selected definitions to
    /// nodes and linear objects (implemented by RestraintsEditorBase).
    /// </summary>
    internal interface IRestraintModelWriter
    {
        event EventHandler EditionCompleted;

        SpringDefinitionModel SelectedSpringDefinition { get; set; }

        SupportDefinitionModel SelectedSupportDefinition { get; set; }

        bool SupportsNodes { get; }

        bool SupportsLinearObjects { get; }

        bool IsSelectMode { get; }

        bool ApplyDefinitions(IList<NodeModel> selectedNodes, IList<LinearObjectModel> selectedLinearObjects, bool applyToSprings = true, bool applyToSupports = true, Action onRefreshViewModel = null);
    }
}
