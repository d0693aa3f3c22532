using MeldaZa.CoreAssets.GUI.Framework.ModelEditor.Infrastructure;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Logger;
using CoreUtilities;

namespace MeldaZa.CoreAssets.GUI.Framework.ModelEditor
{
    /// <summary>
    /// Implements the <see cref="IModelVisualizationViewModel"/>.
    /// </summary>
    public sealed class ModelVisualizationViewModel : BaseViewModel<IModelVisualizationView>, IModelVisualizationViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance.
        /// <br /><b>All parameters must be non-null.</b>
        /// </summary>
        /// <param name="dependencyResolver">The dependency resolver to inject.</param>
        /// <param name="view">The view associated to this view-model.</param>
        /// <param name="logger">The logger to inject.</param>
        /// <exception cref="InvalidUsageException"><paramref name="view"/> was <see langword="null"/>.</exception>
        public ModelVisualizationViewModel(IDependencyResolver dependencyResolver, IModelVisualizationView view, ILogger logger)
            : base(dependencyResolver, view, logger)
        {
            // This null check runs only after the base constructor has already received the view.
            Guard.RequireNotNull(view, nameof(view), Component.GUIFramework, "{245BE9CF-8DCD-4AFC-BDF1-4506EFACC54A}");

            // The view gets its view-model only after the base constructor has finished, so the
            // instance is fully built before the view can use it.
            view.SetViewModel(this);
        }

        #endregion Constructors
    }
}
