/*
 * Holds the wall model that definitions are edited against, starting empty and announcing each
 * swap through property-change events; resetting builds a new model from the storage form of the
 * project context's model.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.ViewModels.Definitions;
using EditorSupport;

namespace Wall.Context
{
	sealed class WallDefinitionsContext : NotifyPropertyChangedObjectBase, IDefinitionsContext
	{
		private readonly IWallProjectContext context;

		private WallModel sData;

		public WallDefinitionsContext(IWallProjectContext context)
		{
			this.context = context;
			sData = new WallModel();
		}

		public WallModel Model
		{
			get { return sData; }
			set
			{
				// Compares references, so assigning the current instance raises no events.
				if (sData != value)
				{
					RaisePropertyChanging("Model");
					sData = value;
					RaisePropertyChanged("Model");
				}
			}
		}

		public void ResetDefinitions()
		{
			Model = new WallModel(context.Model.ToStorageModel());
		}
	}
}
