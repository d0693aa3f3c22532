/*
 * Wraps one TemplatesGroup of a package with editable display settings and the template
 * definitions listed under it. The constructor copies key, visibility and column count from the
 * group. MergeFrom folds a same-key group from another package into this one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Storage;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates.DTO
{
	public sealed class TemplatePackageItemGroup
	{
		/// <summary>
		/// templatesGroup must not be null, since its members are read at once.
		/// </summary>
		public TemplatePackageItemGroup(TemplatesPackage package, TemplatesGroup templatesGroup)
		{
			this.package = package;
			this.templatesGroup = templatesGroup;
			this.key = templatesGroup.Key;
			this.IsVisible = templatesGroup.IsVisible;
			this.DisplayColumnsCount = templatesGroup.DiplayColumnsCount;
		}

		public string Key
		{
			get
			{
				return this.key;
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

		public bool IsVisible
		{
			get
			{
				return this.isVisible;
			}
			set
			{
				this.isVisible = value;
			}
		}

		public int DisplayColumnsCount
		{
			get
			{
				return this.displayColumnsCount;
			}
			// Zero or negative values are ignored, so the count keeps its last positive value or
			// its initial 0.
			set
			{
				if (value > 0)
				{
					this.displayColumnsCount = value;
				}
			}
		}

		public TemplatesPackage Package
		{
			get
			{
				return this.package;
			}
		}

		public TemplatesGroup TemplatesGroup
		{
			get
			{
				return this.templatesGroup;
			}
		}

		public List<TemplateDefinitionItem> TemplateDefinitions
		{
			get
			{
				return this.templateDefinitions;
			}
		}

		/// <summary>
		/// A null other is ignored. Visibility always takes other's value, while name and column
		/// count keep the current value when other has none. Other's definitions are appended,
		/// sharing the same item objects, and the list is sorted again by Order. List.Sort is not
		/// stable, so items with equal Order may change place.
		/// </summary>
		internal void MergeFrom(TemplatePackageItemGroup other)
		{
			if (other == null)
			{
				return;
			}
			this.IsVisible = other.IsVisible;
			this.Name = (other.Name ?? this.Name);
			this.DisplayColumnsCount = ((other.DisplayColumnsCount > 0) ? other.DisplayColumnsCount : this.DisplayColumnsCount);
			this.TemplateDefinitions.AddRange(other.TemplateDefinitions);
			this.TemplateDefinitions.Sort((TemplateDefinitionItem a, TemplateDefinitionItem b) => a.Order.CompareTo(b.Order));
		}

		private int displayColumnsCount;

		private readonly string key;

		private string name;

		private bool isVisible;

		private readonly TemplatesPackage package;

		private readonly TemplatesGroup templatesGroup;

		private readonly List<TemplateDefinitionItem> templateDefinitions = new List<TemplateDefinitionItem>();
	}
}
