using App.Diagrams;
using App.LoadsEditor;
using App.Restraints.Editors;
using MeldaZa.Products.Wall.Editor.Results;
using ModelDisplayScopes;
using PlateEditing;
using ProjectScope;
using SelectScopeViewModels;
using StiffenerEditing;

namespace EditorContracts
{
    /// <summary>
    /// The editing scopes and the switching between them for the active viewport (implemented by
    /// EditorScopesManager).
    /// </summary>
    internal interface IScopesManager
    {
        ExecuteScope Execute { get; }

        GridScope Grid { get; }

        ILoadsEditorScope Loads { get; }

        IProjectEditorScope Project { get; }

        RestraintsScope Restraints { get; }

        ISelectToolScope Select { get; }

        StiffenersScope Stiffeners { get; }

        NodesScope Nodes { get; }

        PlatesScope Plates { get; }

        IModelDisplayScope ModelDisplay { get; }

        ResultsScope Results { get; }

        IEditorScope ActiveScope { get; }

        void ActivateScope(ScopeActivationParameters parameters);

        /// <summary>
        /// Resets the scopes' panels before another model is applied.
        /// </summary>
        void DisposeScopes();
    }
}
