/*
 * Maps a user group to the UserGroups table through XPO and links it many-to-many with users and
 * roles. New groups get a Guid key in AfterConstruction unless one is already set. The copying
 * constructor fills a new instance through Update, which copies the scalar fields, assigns a clone
 * of the authorization reference made with this object's session, and synchronizes both
 * association collections by Id. IsEditable and AllPermissions are computed, and the static Fields
 * object supplies property operands for building query criteria.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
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
	[PersistentAttribute("UserGroups")]
	[DebuggerDisplay("Name:{Name} AuthType:{AuthorizationSystemType} IsAuthGroup:{IsAuthorizationSystemGroup}")]
	public sealed class XpoGroup : BasePersistentXPLiteObject
	{
		/// <summary>
		/// Primary key value; Key(false) on Id means XPO does not generate it, so AfterConstruction
		/// or Update must supply it.
		/// </summary>
		private Guid id;

		private string name = string.Empty;

		private string description = string.Empty;

		private AuthorizationSystemType authorizationSystemType;

		private AuthorizationSystemObjectReference authorizationSystemObjectReference;

		private bool isAuthorizationSystemGroup;

		/// <summary>
		/// Shared by all instances; created lazily by the Fields getter.
		/// </summary>
		private static FieldsClass fields;

		public XpoGroup()
		{
		}

		public XpoGroup(Session xpoSession)
			: base(xpoSession)
		{
			if (xpoSession == null)
			{
				throw new ArgumentNullException("xpoSession");
			}
		}

		/// <summary>
		/// Both arguments are checked for null first because Update reads the source group without
		/// checking it.
		/// </summary>
		public XpoGroup(XpoGroup group, Session xpoSession)
			: base(xpoSession)
		{
			if (group == null)
			{
				throw new ArgumentNullException("group");
			}

			if (xpoSession == null)
			{
				throw new ArgumentNullException("xpoSession");
			}

			this.Update(group);
		}

		[PersistentAttribute]
		public AuthorizationSystemType AuthorizationSystemType
		{
			get
			{
				return this.authorizationSystemType;
			}

			set
			{
				this.SetPropertyValue("AuthorizationSystemType", ref this.authorizationSystemType, value);
				// IsEditable is derived from this property and has no setter of its own, so bound
				// views are told to re-read it here.
				this.RaisePropertyChangedEvent("IsEditable");
			}
		}

		[NonPersistent]
		public bool IsEditable
		{
			get
			{
				return this.AuthorizationSystemType == AuthorizationSystemType.ComWIN;
			}
		}

		[PersistentAttribute]
		public bool IsAuthorizationSystemGroup
		{
			get
			{
				return this.isAuthorizationSystemGroup;
			}

			set
			{
				this.SetPropertyValue("IsAuthorizationSystemGroup", ref this.isAuthorizationSystemGroup, value);
			}
		}

		[Aggregated]
		[PersistentAttribute]
		public AuthorizationSystemObjectReference AuthorizationSystemObjectReference
		{
			get
			{
				return this.authorizationSystemObjectReference;
			}

			set
			{
				this.SetPropertyValue("AuthorizationSystemObjectReference", ref this.authorizationSystemObjectReference, value);
			}
		}

		/// <summary>
		/// Many-to-many link to users; XPO pairs it with the XpoUser side by the association name,
		/// so both sides must use the same name.
		/// </summary>
		[Association("Users2Groups", typeof(XpoUser))]
		public XPCollection<XpoUser> Users
		{
			get
			{
				return this.GetCollection<XpoUser>("Users");
			}
		}

		[Association("Roles2Groups", typeof(XpoRole))]
		public XPCollection<XpoRole> Roles
		{
			get
			{
				return this.GetCollection<XpoRole>("Roles");
			}
		}

		[PersistentAttribute]
		[Key(false)]
		[PreserveKeyOnCloning]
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
		/// Flattens the permissions of every role; a permission held by two roles appears twice,
		/// and the sequence is evaluated again on each enumeration.
		/// </summary>
		[NonPersistent]
		public IEnumerable<XpoPermission> AllPermissions
		{
			get { return this.Roles.SelectMany(r => r.Permissions); }
		}

		/// <summary>
		/// Set only by Update, from the results of synchronizing Users and Roles; not stored in the
		/// database.
		/// </summary>
		[NonPersistent]
		public bool AssignmentsChanged { get; private set; }

		/// <summary>
		/// group must not be null; passing this object itself returns at once without changes.
		/// </summary>
		public void Update(XpoGroup group)
		{
			if (group == this)
			{
				return;
			}

			this.Name = group.Name;
			this.Description = group.Description;
			this.Id = group.Id;
			// The source reference is not assigned directly: Clone is given this object's session
			// and its result is stored.
			group.AuthorizationSystemObjectReference.Do(asRef => this.AuthorizationSystemObjectReference = asRef.Clone(this.Session));
			this.AuthorizationSystemType = group.AuthorizationSystemType;
			this.IsAuthorizationSystemGroup = group.IsAuthorizationSystemGroup;
			// Reset first so the flag reflects only this call; |= does not short-circuit, so Roles
			// is synchronized even after Users reported a change. Example: Users returns false and
			// Roles returns true, giving true.
			this.AssignmentsChanged = false;
			this.AssignmentsChanged |= this.Users.SynchronizeWith(group.Users, user => user.Id);
			this.AssignmentsChanged |= this.Roles.SynchronizeWith(group.Roles, role => role.Id);
		}

		public override void AfterConstruction()
		{
			if (!this.IsLoading)
			{
				// Only objects created in code reach this check; a Guid that is already set is
				// kept rather than replaced.
				if (this.id == default(Guid))
				{
					this.Id = Guid.NewGuid();
				}
			}

			base.AfterConstruction();
		}

		/// <summary>
		/// Hides the base class Fields with a group-specific instance built on first access and
		/// then reused.
		/// </summary>
		public static new FieldsClass Fields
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
		/// Each property wraps the name returned by GetNestedName in a new OperandProperty, for use
		/// in CriteriaOperator filters on groups.
		/// </summary>
		public class FieldsClass : BasePersistentObject.FieldsClass
		{
			public FieldsClass() { }

			public FieldsClass(string propertyName)
				: base(propertyName)
			{
			}

			public OperandProperty Users
			{
				get
				{
					return new OperandProperty(this.GetNestedName("Users"));
				}
			}

			public OperandProperty Roles
			{
				get
				{
					return new OperandProperty(this.GetNestedName("Roles"));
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

			public OperandProperty Description
			{
				get
				{
					return new OperandProperty(this.GetNestedName("Description"));
				}
			}

			public OperandProperty AssignmentsChanged
			{
				get { return new OperandProperty(this.GetNestedName("AssignmentsChanged")); }
			}
		}
	}
}
