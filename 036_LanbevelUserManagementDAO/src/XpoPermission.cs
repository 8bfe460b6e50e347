using System;
using System.Collections.Generic;
using Lanbevel.MultiLanguage;
using Lanbevel.Utils.Data.Xpo;
using Lanbevel.Utils.ExtensionMethods;
using DevExpress.Xpo;

namespace Lanbevel.UserManagement.DAO
{
	/// <summary>
	/// One permission (Name is its key such as "3368"), granted through roles and filed in a
	/// category of the permission tree.
	/// </summary>
	[Persistent("Permissions")]
	public class XpoPermission : BasePersistentXPLiteObject
	{
		private static readonly Dictionary<string, string> displayNameMultilangKeyMapping = new Dictionary<string, string>();

		private Guid id;
		private string name = string.Empty;
		private string description = string.Empty;
		private XpoPermissionCategory category;
		private RequiredOperationMode requiredMode;
		private double creationTimeStamp;

		public XpoPermission()
		{
		}

		public XpoPermission(Session session)
			: base(session)
		{
		}

		/// <summary>
		/// Maps a permission name to the multi-language key of its display name; a name without an
		/// entry uses "&lt;Name&gt;_DisplayName".
		/// </summary>
		public static IDictionary<string, string> DisplayNameMultilangKeyMapping => displayNameMultilangKeyMapping;

		[Persistent]
		[Key(false)]
		public Guid Id
		{
			get
			{
				return this.id;
			}

			set
			{
				this.SetPropertyValue(nameof(this.Id), ref this.id, value);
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

		[Persistent, Size(int.MaxValue)]
		public string Description
		{
			get
			{
				return this.description;
			}

			set
			{
				this.SetPropertyValue(nameof(this.Description), ref this.description, value);
			}
		}

		[NonPersistent]
		public string DisplayName
		{
			get
			{
				// The same lookup as the category's display name.
				var key = string.IsNullOrWhiteSpace(this.Name) ? null : DisplayNameMultilangKeyMapping.TryGetValue(this.Name, out var val) ? val : $"{this.Name}_DisplayName";
				var ret = string.IsNullOrWhiteSpace(key) ? this.Name : MultiLang.Text(key) ?? this.Name;
				return !(string.IsNullOrWhiteSpace(ret)) ? ret : this.Name;
			}
		}

		[Association(typeof(XpoPermissionCategory))]
		public XpoPermissionCategory Category
		{
			get
			{
				return this.category;
			}

			set
			{
				this.SetPropertyValue(nameof(this.Category), ref this.category, value);
			}
		}

		[Persistent]
		public RequiredOperationMode RequiredMode
		{
			get
			{
				return this.requiredMode;
			}

			set
			{
				this.SetPropertyValue(nameof(this.RequiredMode), ref this.requiredMode, value);
			}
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

		[Association("Permissions2Roles", typeof(XpoRole))]
		public XPCollection<XpoRole> Roles
		{
			get
			{
				return this.GetCollection<XpoRole>(nameof(this.Roles));
			}
		}

		public static void SetDisplayNameMultilangKeyMapping(string permissionName, string multilangKey)
		{
			displayNameMultilangKeyMapping[permissionName] = multilangKey;
		}

		public void UpdateCreationTimeStamp(DateTime updateValue)
		{
			this.CreationTimeStamp = updateValue.GetTotalMiliseconds();
		}

		public override void AfterConstruction()
		{
			if (!this.IsLoading)
			{
				// A new permission gets its key and the time it was made; an Id or time stamp set
				// afterwards (as the migration does) replaces them.
				if (this.id == default(Guid))
				{
					this.Id = Guid.NewGuid();
				}

				this.CreationTimeStamp = DateTime.Now.GetTotalMiliseconds();
			}

			base.AfterConstruction();
		}
	}
}
