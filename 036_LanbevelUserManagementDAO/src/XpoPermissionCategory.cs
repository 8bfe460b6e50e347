/*
 * Stores permission categories as a tree through XPO: each category has a parent, child categories
 * and permissions, and may point to one permission that stands for the category itself. New
 * categories receive a millisecond creation timestamp, and DisplayName resolves a localized label
 * from the name, falling back to the raw name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanbevel.MultiLanguage;
using Lanbevel.Utils.Data.Xpo;
using Lanbevel.Utils.ExtensionMethods;
using DevExpress.Xpo;

namespace Lanbevel.UserManagement.DAO
{
	[Persistent]
	public class XpoPermissionCategory : BasePersistentXPObject
	{
		private double creationTimeStamp;
		private string name;
		private XpoPermissionCategory parent;
		private XpoPermission categoryPermission;

		public XpoPermissionCategory(Session session) : base(session)
		{
		}

		[NonPersistent]
		public ICollection<object> AllChildren
		{
			get
			{
				// Child categories come first, then permissions, leaving out the one whose Id
				// matches CategoryPermission; with permissions A, B, C and CategoryPermission B
				// the list ends with A and C. The result is a snapshot.
				return Children.OfType<object>().Concat(Permissions.Where(p => this.CategoryPermission == null || p.Id != this.CategoryPermission.Id)).ToList();
			}
		}

		[Association(typeof(XpoPermissionCategory))]
		public XPCollection<XpoPermissionCategory> Children
		{
			get
			{
				return GetCollection<XpoPermissionCategory>("Children");
			}
		}

		[Persistent]
		public XpoPermission CategoryPermission
		{
			get { return this.categoryPermission; }
			set { this.SetPropertyValue(nameof(this.CategoryPermission), ref this.categoryPermission, value); }
		}

		[Persistent]
		public double CreationTimeStamp
		{
			get
			{
				return this.creationTimeStamp;
			}
			private set
			{
				this.SetPropertyValue(nameof(this.CreationTimeStamp), ref this.creationTimeStamp, value);
			}
		}

		[NonPersistent]
		public string DisplayName
		{
			get
			{
				// Blank names skip translation; otherwise a mapped key is used, or Name plus
				// _DisplayName, so Reports becomes Reports_DisplayName. A null or blank
				// translation falls back to Name.
				var key = string.IsNullOrWhiteSpace(this.Name) ? null : XpoPermission.DisplayNameMultilangKeyMapping.TryGetValue(this.Name, out var val) ? val : $"{this.Name}_DisplayName";
				var ret = string.IsNullOrWhiteSpace(key) ? this.Name : Lanbevel.MultiLanguage.MultiLang.Text(key) ?? this.Name;
				return !(string.IsNullOrWhiteSpace(ret)) ? ret : this.Name;
			}
		}

		[Persistent, Size(FieldSizes.NameLength)]
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.SetPropertyValue(nameof(this.Name), ref this.name, value);
			}
		}

		[Association(typeof(XpoPermissionCategory))]
		public XpoPermissionCategory Parent
		{
			get
			{
				return this.parent;
			}

			set
			{
				this.SetPropertyValue(nameof(this.Parent), ref this.parent, value);
				this.RaisePropertyChangedEvent(nameof(this.ParentId));
			}
		}

		[NonPersistent]
		public int ParentId
		{
			// -1 stands for a category without a parent.
			get { return this.Parent?.Oid ?? -1; }
		}

		[Association(typeof(XpoPermission))]
		public XPCollection<XpoPermission> Permissions
		{
			get
			{
				return GetCollection<XpoPermission>("Permissions");
			}
		}

		/// <summary>
		/// The setter is private, so this is how callers set a timestamp from a chosen date.
		/// </summary>
		public void UpdateCreationTimeStamp(DateTime updateValue)
		{
			this.CreationTimeStamp = updateValue.GetTotalMiliseconds();
		}

		public override void AfterConstruction()
		{
			if (!this.IsLoading)
			{
				this.CreationTimeStamp = DateTime.Now.GetTotalMiliseconds();
				// Pauses at least one millisecond, spacing the clock readings of categories
				// created one after another.
				System.Threading.Thread.Sleep(1);
			}

			base.AfterConstruction();
		}
	}
}
