using EditorContracts;
using WallInfrastructure;

namespace TemplatesScope
{
    /// <summary>
    /// The editor scope of a template being previewed.
    /// </summary>
    internal interface ITemplatesEditorScope : IEditorScope
    {
    }

    /// <summary>
    /// The panel of the templates scope: the template parameters.
    /// </summary>
    internal interface ITemplatesScopeView
    {
        ITemplatesPanelView View { get; }

        bool IsViewCreated { get; }

        void OnActivated();

        void OnDeactivated();
    }

    internal interface ITemplatesPanelView : IPanelView
    {
    }
}
