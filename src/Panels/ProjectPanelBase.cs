using System;
using EditorServices;
using MeldaZa.Products.Wall.ViewModels.Core.API;
using WallInfrastructure;

namespace Panels
{
	/// <summary>
	///     Base class for all ViewModels of project data panels in the application.
	/// </summary>
	/// <remarks>
	///     A project data panel is designed for viewing and editing characteristics of an ongoing project,
	///     such as the appearance of a wall definition or the coordinates of a wall pier.
	/// </remarks>
	internal abstract class ProjectPanelBase<T> : ViewModel2<T>, IProjectDataPanel
		where T : class, IPanelView
	{
		#region Constructors

		/// <summary>
		///     Initializes a new instance of the <see cref="ProjectPanelBase{T}" /> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="viewObject">The view object.</param>
		/// <param name="services">The services.</param>
		public ProjectPanelBase(string name, Lazy<T> viewObject, IServiceContainer services)
			: base(viewObject, services)
		{
			// Set once here; Name is get-only, so a panel's name cannot change after construction.
			Name = name;
		}

		#endregion

		#region Properties

		/// <summary>
		///     Gets the name.
		/// </summary>
		/// <value>
		///     The name.
		/// </value>
		public string Name { get; }

		/// <summary>
		///     Gets the view of the panel.
		/// </summary>
		public IPanelView ViewObject
		{
			// Exposes the typed view through the non-generic IPanelView, so the interface can be
			// used without knowing T.
			get { return View; }
		}

		#endregion

		#region Private Methods

		/// <summary>
		///     Override in your derived ViewModel to set up the validation of its properties.
		/// </summary>
		protected virtual void SetupValidator() { }

		/// <summary>
		/// Hook for derived panels; the base version does nothing.
		/// </summary>
		protected virtual void SetupAssignedStates() { }

		public virtual void InitializeData() { }

		/// <summary>
		/// The base panel reports no errors; derived panels override this to report their own.
		/// </summary>
		public virtual bool CheckHasErrors()
		{
			return false;
		}


		/// <summary>
		/// Returns true by default, meaning a panel without custom rules always passes validation
		/// whatever showErrors is.
		/// </summary>
		public virtual bool ValidateCustomErrors(bool showErrors = true)
		{
			return true;
		}


		/// <summary>
		/// Does nothing by default, so a panel that edits data must override this or its changes
		/// are never applied.
		/// </summary>
		public virtual void CommitChanges() { }

		#endregion

		/// <summary>
		/// Lifecycle hooks with empty bodies, so derived panels override only the events they need.
		/// </summary>
		public virtual void OnWindowClosing() { }

		public virtual void OnPanelActivated() { }

		public virtual void OnPanelDeactivated() { }
		public virtual void RefreshView() { }
		public virtual void ReleaseResources() { }
	}
}
