using MeldaZa.Products.Wall.ViewModels.API;
using Telerik.Windows.Controls.GridView;
using System;

namespace MeldaZa.Products.Wall.ViewModels.Core.API
{
    /// <summary>
    /// A data panel in the project view with its own lifecycle: initialize, activate, commit,
    /// deactivate, release.
    /// </summary>
    interface IProjectDataPanel
    {
        string Name { get; }

        WallInfrastructure.IPanelView ViewObject { get; }
        void InitializeData();
        Boolean CheckHasErrors();

        /// <summary>
        /// Checks errors beyond the standard ones; showErrors false checks without displaying them.
        /// </summary>
        bool ValidateCustomErrors(bool showErrors = true);


        void RefreshView();

        void OnPanelDeactivated();

        /// <summary>
        /// Writes the panel's pending edits to the model.
        /// </summary>
        void CommitChanges();

        /// <summary>
        /// Releases the panel's rows to the model. The panel stays in use: deactivation, validation
        /// and commit call it, and a deactivated panel is activated again.
        /// </summary>
        void ReleaseResources();
        void OnPanelActivated();

        void ClearErrors();

        /// <summary>
        /// Called when the window is closing.
        /// </summary>
        void OnWindowClosing();
    }
}
