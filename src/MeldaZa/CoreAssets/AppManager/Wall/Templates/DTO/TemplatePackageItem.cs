/*
 * Holds one templates package as a list of groups and merges another package into it group by
 * group. MergeFrom walks the incoming groups in turn and uses a GroupMatcher to look for a group
 * here with the same key. On a match it merges into that group; otherwise it inserts the incoming
 * group object itself, placed by its TemplatesGroup.Order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Storage;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates.DTO
{
	public sealed class TemplatePackageItem
	{
		public TemplatesPackage Package
		{
			get
			{
				return this.package;
			}
			set
			{
				this.package = value;
			}
		}

		public bool IsDefault
		{
			get
			{
				return this.isDefault;
			}
			set
			{
				this.isDefault = value;
			}
		}

		public List<TemplatePackageItemGroup> Groups
		{
			get
			{
				return this.groups;
			}
		}

		/// <summary>
		/// Groups with a blank key never match, so they are always inserted. A group is placed
		/// before the first one with a strictly larger order, so equal orders land after the
		/// existing ones. Example: with orders 1 and 3 here, an incoming order 2 goes to index 1.
		/// An inserted group can also be matched and merged by a later incoming group with the same
		/// key.
		/// </summary>
		internal void MergeFrom(TemplatePackageItem package)
		{
			if (package == null)
			{
				throw new ArgumentNullException("package");
			}
			foreach (TemplatePackageItemGroup item in package.Groups)
			{
				TemplatePackageItem.GroupMatcher matcher = new TemplatePackageItem.GroupMatcher();
				matcher.targetGroup = item;
				TemplatePackageItemGroup templatePackageItemGroup = this.Groups.FirstOrDefault(new Func<TemplatePackageItemGroup, bool>(matcher.MatchesKey));
				if (templatePackageItemGroup != null)
				{
					templatePackageItemGroup.MergeFrom(matcher.targetGroup);
				}
				else
				{
					TemplatePackageItemGroup templatePackageItemGroup2 = this.Groups.FirstOrDefault(new Func<TemplatePackageItemGroup, bool>(matcher.IsLaterOrder));
					int num = (templatePackageItemGroup2 != null) ? this.Groups.IndexOf(templatePackageItemGroup2) : -1;
					if (num >= 0)
					{
						this.Groups.Insert(num, matcher.targetGroup);
					}
					else
					{
						this.Groups.Add(matcher.targetGroup);
					}
				}
			}
		}

		public TemplatePackageItem()
		{
		}

		private TemplatesPackage package;

		private bool isDefault;

		private readonly List<TemplatePackageItemGroup> groups = new List<TemplatePackageItemGroup>();

		/// <summary>
		/// Holds the incoming group so its two predicates can be passed to FirstOrDefault.
		/// </summary>
		private sealed class GroupMatcher
		{
			public GroupMatcher()
			{
			}

			internal bool MatchesKey(TemplatePackageItemGroup group)
			{
				return !string.IsNullOrWhiteSpace(group.Key) && string.Equals(group.Key, this.targetGroup.Key);
			}

			internal bool IsLaterOrder(TemplatePackageItemGroup e)
			{
				return e.TemplatesGroup.Order > this.targetGroup.TemplatesGroup.Order;
			}

			public TemplatePackageItemGroup targetGroup;
		}
	}
}
