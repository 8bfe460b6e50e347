/*
 * Maps a role to the Roles table through XPO, with many-to-many links to permissions, users and
 * groups. New roles get a fresh Guid in AfterConstruction. The copying constructor fills a new
 * role through Update, which copies Name, Id and Description, synchronizes only the Permissions
 * collection by Id, and stores whether that changed anything in the persisted AssignmentsChanged
 * flag. AllUsers merges direct members with members of the role's groups, and the static Fields
 * object supplies operands for query criteria.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Lanbevel.Utils.Data.Xpo;
using Lanbevel.Utils.ExtensionMethods;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Lanbevel.UserManagement.DAO
{
	[SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Generated Code")]
	[SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1601:PartialElementsMustBeDocumented", Justification = "Generated Code")]
	[SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "Generated Code")]
	[SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1204:StaticElementsMustAppearBeforeInstanceElements", Justification = "Generated Code")]
	[SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1206:DeclarationKeywordsMustFollowOrder", Justification = "Generated Code")]
	[SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1503:CurlyBracketsMustNotBeOmitted", Justification = "Generated Code")]
	[SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1513:ClosingCurlyBracketMustBeFollowedByBlankLine", Justification = "Generated Code")]
	[SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1516:ElementsMustBeSeparatedByBlankLine", Justification = "Generated Code")]
	[PersistentAttribute("Roles")]
	public class XpoRole : BasePersistentXPLiteObject
	{
		/// <summary>
		/// Persisted here, unlike the computed flag on XpoGroup; written by Update.
		/// </summary>
		private bool assignmentsChanged;

		private Guid id;

		private string description = string.Empty;

		private string name = string.Empty;

		private static FieldsClass fields;

		public XpoRole()
		{
		}

		public XpoRole(Session xpoSession)
			: base(xpoSession)
		{
			if (xpoSession == null)
			{
				throw new ArgumentNullException("xpoSession");
			}
		}

		/// <summary>
		/// Both arguments are checked before Update, which reads sourceRole without its own null
		/// check.
		/// </summary>
		public XpoRole(XpoRole sourceRole, Session xpoSession)
			: base(xpoSession)
		{
			if (sourceRole == null)
			{
				throw new ArgumentNullException("sourceRole");
			}

			if (xpoSession == null)
			{
				throw new ArgumentNullException("xpoSession");
			}

			this.Update(sourceRole);
		}

		[NonPersistent]
		public IEnumerable<XpoUser> AllUsers
		{
			get
			{
				// Users reached through groups come before direct users; the combined sequence
				// passes through UniqueElements and is rebuilt on every read.
				return this.Groups.SelectMany(group => group.Users).Concat(this.Users).UniqueElements();
			}
		}

		[PersistentAttribute]
		public bool AssignmentsChanged
		{
			get
			{
				return this.assignmentsChanged;
			}

			set
			{
				this.SetPropertyValue("AssignmentsChanged", ref this.assignmentsChanged, value);
			}
		}

		/// <summary>
		/// Other end of the Roles2Groups association declared by XpoGroup.Roles.
		/// </summary>
		[Association("Roles2Groups", typeof(XpoGroup))]
		public XPCollection<XpoGroup> Groups
		{
			get
			{
				return this.GetCollection<XpoGroup>("Groups");
			}
		}

		[Association("Permissions2Roles", typeof(XpoPermission))]
		public XPCollection<XpoPermission> Permissions
		{
			get
			{
				return this.GetCollection<XpoPermission>("Permissions");
			}
		}

		[Association("Users2Roles", typeof(XpoUser))]
		public XPCollection<XpoUser> Users
		{
			get
			{
				return this.GetCollection<XpoUser>("Users");
			}
		}

		public override void AfterConstruction()
		{
			// For objects created in code the Id is set to a new Guid each time; unlike XpoGroup,
			// an existing value is not checked. Loaded objects keep their stored key.
			if (!this.IsLoading)
			{
				this.Id = Guid.NewGuid();
			}

			base.AfterConstruction();
		}

		public bool HasPermission(string permissionName)
		{
			// Exact, case-sensitive match on Name using string.Equals; Any stops at the first hit,
			// but the Permissions collection is loaded to search it.
			return this.Permissions.Any(p => p.Name.Equals(permissionName));
		}

		/// <summary>
		/// role must not be null; passing this object itself returns without changes. Users and
		/// Groups are not copied here.
		/// </summary>
		public void Update(XpoRole role)
		{
			if (role == this)
			{
				return;
			}

			this.Name = role.Name;
			this.Id = role.Id;
			this.Description = role.Description;
			// The flag takes the result of this single synchronization, so a call that changes
			// nothing clears a flag set by an earlier call.
			this.AssignmentsChanged = this.Permissions.SynchronizeWith(role.Permissions, permission => permission.Id);
		}

		/// <summary>
		/// Key(false) means XPO does not generate the key; AfterConstruction or Update supply it.
		/// </summary>
		[PersistentAttribute]
		[Key(false)]
		public Guid Id
		{
			get
			{
				return this.id;
			}

			set
			{
				this.SetPropertyValue("Id", ref this.id, value);
			}
		}

		[PersistentAttribute]
		[Size(FieldSizes.NameLength)]
		public string Name
		{
			get
			{
				return this.name;
			}

			set
			{
				this.SetPropertyValue("Name", ref this.name, value);
			}
		}

		[PersistentAttribute]
		[Size(int.MaxValue)]
		public string Description
		{
			get
			{
				return this.description;
			}

			set
			{
				this.SetPropertyValue("Description", ref this.description, value);
			}
		}


		/// <summary>
		/// Built on first access and then reused by all callers.
		/// </summary>
		public static FieldsClass Fields
		{
			get
			{
				if (fields == null)
				{
					fields = new FieldsClass();
				}

				return fields;
			}
		}


		/// <summary>
		/// Each property wraps the name from GetNestedName in a new OperandProperty for building
		/// criteria over role properties, including collections such as Users and Permissions.
		/// </summary>
		public class FieldsClass : BasePersistentObject.FieldsClass
		{
			public FieldsClass() { }

			public FieldsClass(string propertyName)
				: base(propertyName)
			{
			}

			public OperandProperty AllUsers
			{
				get { return new OperandProperty(this.GetNestedName("AllUsers")); }
			}

			public OperandProperty AssignmentsChanged
			{
				get
				{
					return new OperandProperty(this.GetNestedName("AssignmentsChanged"));
				}
			}

			public OperandProperty Description
			{
				get
				{
					return new OperandProperty(this.GetNestedName("Description"));
				}
			}

			public OperandProperty Groups
			{
				get
				{
					return new OperandProperty(this.GetNestedName("Groups"));
				}
			}

			public OperandProperty Id
			{
				get
				{
					return new OperandProperty(this.GetNestedName("Id"));
				}
			}

			public OperandProperty Name
			{
				get
				{
					return new OperandProperty(this.GetNestedName("Name"));
				}
			}

			public OperandProperty Permissions
			{
				get
				{
					return new OperandProperty(this.GetNestedName("Permissions"));
				}
			}

			public OperandProperty Users
			{
				get
				{
					return new OperandProperty(this.GetNestedName("Users"));
				}
			}
		}
	}
}
