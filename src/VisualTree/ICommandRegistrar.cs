namespace VisualTree
{
    /// <summary>
    /// A window whose command bindings are registered by its view model.
    /// </summary>
    public interface ICommandRegistrar
    {
    }
}
