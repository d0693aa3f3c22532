namespace Data.Validation
{
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
    using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
    using System;

    /// <summary>
    /// Memento class.
    /// </summary>
    internal sealed class WallModelMemento : IMemento
    {
        /// <summary>
        /// The memento only holds the reference it was given, so later changes to that storage
        /// model are seen through it.
        /// </summary>
        private readonly WallStorageModel model;

        /// <summary>
        /// Constructirs a new <see cref="WallModelMemento"/> object.
        /// </summary>
        /// <param name="model">Target model.</param>
        public WallModelMemento(WallStorageModel model)
        {
            // A null model is rejected at construction, so Model is never null.
            this.model = model ?? throw new ArgumentNullException("model");
        }

        /// <summary>
        /// Gets the target model.
        /// </summary>
        public WallStorageModel Model { get { return this.model; } }
    }
}
