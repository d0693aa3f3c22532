namespace MeldaZa.Products.Wall.ViewModels.Templates
{
    /// <summary>
    /// The template commands of the shell: choose a template, take the previewed template into
    /// the project (Save &amp; Exit), or leave it for a new blank project (Discard &amp; Exit).
    /// </summary>
    internal abstract class TemplateActionsBase
    {
        public abstract void HandleOpenTemplatesSelector();

        public abstract void RefreshActiveTemplate();

        public abstract void CreateNewTemplate();
    }
}
