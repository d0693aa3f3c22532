/*
 * Plain holder pairing a stored wall template definition with a display name and an ordering
 * value.
 */
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Storage;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates.DTO
{
	public sealed class TemplateDefinitionItem
	{
		public WallTemplateDefinition Definition
		{
			get
			{
				return this.definition;
			}
			set
			{
				this.definition = value;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		/// <summary>
		/// Sort key: TemplatePackageItemGroup.MergeFrom sorts its definitions ascending by this
		/// value.
		/// </summary>
		public int Order
		{
			get
			{
				return this.order;
			}
			set
			{
				this.order = value;
			}
		}

		private WallTemplateDefinition definition;

		private string name;

		private int order;
	}
}
