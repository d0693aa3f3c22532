namespace IconResources
{
    /// <summary>
    /// The animated icons of the program.
    /// </summary>
    internal interface IAnimatedIconResourcesProvider
    {
    }

    /// <summary>
    /// Provides no animated icons of its own.
    /// </summary>
    internal sealed class AnimatedIconResourcesProvider : IAnimatedIconResourcesProvider
    {
    }
}
