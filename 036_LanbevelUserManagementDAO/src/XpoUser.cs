namespace Lanbevel.UserManagement.DAO
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using Lanbevel.Utils.Data.Xpo;
    using Lanbevel.Utils.ExtensionMethods;

    using DevExpress.Xpo;

    /// <summary>
    /// The xpo user.
    /// </summary>
    [DebuggerDisplay("Name:{Name} AuthType:{AuthorizationSystemType} IsAuthUser:{IsAuthorizationSystemUser}")]
    [Persistent("Users")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Generated Code")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1601:PartialElementsMustBeDocumented", Justification = "Generated Code")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "Generated Code")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1204:StaticElementsMustAppearBeforeInstanceElements", Justification = "Generated Code")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1206:DeclarationKeywordsMustFollowOrder", Justification = "Generated Code")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1503:CurlyBracketsMustNotBeOmitted", Justification = "Generated Code")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1513:ClosingCurlyBracketMustBeFollowedByBlankLine", Justification = "Generated Code")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1516:ElementsMustBeSeparatedByBlankLine", Justification = "Generated Code")]
    public sealed class XpoUser : BasePersistentXPLiteObject
    {
        private string name = string.Empty;

        private string password = string.Empty;

        private string description = string.Empty;

        private string language = string.Empty;

        private Guid id;

        private AuthorizationSystemType authorizationSystemType;

        private AuthorizationSystemObjectReference authorizationSystemObjectReference;

        private bool isAuthorizationSystemUser;

        private int logonFailures;

        private bool disabled;

        private bool? runtimeAllowed;

        private bool? designtimeAllowed;

        private static FieldsClass fields;

        /// <summary>
        /// Initializes a new instance of the <see cref="XpoUser"/> class.
        /// </summary>
        public XpoUser()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XpoUser"/> class.
        /// </summary>
        /// <param name="xpoSession">
        /// The xpoSession
        /// </param>
        public XpoUser(Session xpoSession)
            : base(xpoSession)
        {
            if (xpoSession == null)
            {
                throw new ArgumentNullException("xpoSession");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XpoUser"/> class.
        /// </summary>
        /// <param name="user">
        /// The user
        /// </param>
        /// <param name="xpoSession">
        /// The xpo Session
        /// </param>
        public XpoUser(XpoUser user, Session xpoSession)
            : base(xpoSession)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            if (xpoSession == null)
            {
                throw new ArgumentNullException("xpoSession");
            }

            this.Update(user);
        }

        /// <summary>
        /// Gets a value indicating whether RuntimeAllowed.
        /// </summary>
        [NonPersistent]
        public bool RuntimeAllowed
        {
            get
            {
                if (!this.runtimeAllowed.HasValue)
                {
                    // Cached until a role, group or permission collection created by this object raises
                    // CollectionChanged; role or group membership changes made elsewhere do not
                    // clear it, so the value can go stale. A user with no permissions yields
                    // false.
                    this.runtimeAllowed = this.AllPermissions.Count(p => p.RequiredMode == RequiredOperationMode.Runtime || p.RequiredMode == RequiredOperationMode.Both) > 0;
                }

                return this.runtimeAllowed.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Gets a value indicating whether DesigntimeAllowed.
        /// </summary>
        [NonPersistent]
        public bool DesigntimeAllowed
        {
            get
            {
                if (!this.designtimeAllowed.HasValue)
                {
                    // Same caching rule as RuntimeAllowed: a permission whose RequiredMode is Both
                    // counts for both flags, while None counts for neither.
                    this.designtimeAllowed = this.AllPermissions.Count(p => p.RequiredMode == RequiredOperationMode.Designtime || p.RequiredMode == RequiredOperationMode.Both) > 0;
                }

                return this.designtimeAllowed.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsAuthorizationSystemUser.
        /// </summary>
        [Persistent]
        public bool IsAuthorizationSystemUser
        {
            get
            {
                return this.isAuthorizationSystemUser;
            }

            set
            {
                this.SetPropertyValue<bool>("IsAuthorizationSystemUser", ref this.isAuthorizationSystemUser, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether IsEditable.
        /// </summary>
        [NonPersistent]
        public bool IsEditable => this.AuthorizationSystemType == AuthorizationSystemType.ComWIN;

        /// <summary>
        /// Gets or sets the value for Authorization System Object Reference.
        /// </summary>
        [Aggregated]
        [Persistent]
        public AuthorizationSystemObjectReference AuthorizationSystemObjectReference
        {
            get
            {
                return this.authorizationSystemObjectReference;
            }

            set
            {
                this.SetPropertyValue<AuthorizationSystemObjectReference>("AuthorizationSystemObjectReference", ref this.authorizationSystemObjectReference, value);
            }
        }

        /// <summary>
        /// Gets the value for Roles.
        /// </summary>
        [Association("Users2Roles", typeof(XpoRole))]
        public XPCollection<XpoRole> Roles => this.GetCollection<XpoRole>("Roles");

        /// <summary>
        /// Gets the value for Groups.
        /// </summary>
        [Association("Users2Groups", typeof(XpoGroup))]
        public XPCollection<XpoGroup> Groups => this.GetCollection<XpoGroup>("Groups");

        /// <summary>
        /// Gets or sets the value for Id.
        /// </summary>
        [Persistent]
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
                this.SetPropertyValue<Guid>("Id", ref this.id, value);
            }
        }

        /// <summary>
        /// Gets or sets the value for Name.
        /// </summary>
        [Persistent]
        [Size(FieldSizes.NameLength)]
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.SetPropertyValue<string>("Name", ref this.name, value);
            }
        }

        /// <summary>
        /// Gets or sets the value for Description.
        /// </summary>
        [Persistent]
        [Size(FieldSizes.DescriptionLength)]
        public string Description
        {
            get
            {
                return this.description;
            }

            set
            {
                this.SetPropertyValue<string>("Description", ref this.description, value);
            }
        }

        /// <summary>
        /// Gets or sets the value for Password.
        /// </summary>
        [Persistent("Password")]
        [Size(FieldSizes.UserPasswordLength)]
        [ValueConverter(typeof(PasswordEncryptionConverter))]
        public string Password
        {
            get
            {
                return this.password;
            }

            set
            {
                this.SetPropertyValue<string>("Password", ref this.password, value);
            }
        }

        /// <summary>
        /// Gets or sets the value for Language.
        /// </summary>
        [Persistent]
        [Size(FieldSizes.UserLanguageLength)]
        public string Language
        {
            get
            {
                return this.language;
            }

            set
            {
                this.SetPropertyValue<string>("Language", ref this.language, value);
            }
        }

        /// <summary>
        /// Gets or sets the value for LogonFailures.
        /// </summary>
        [Persistent]
        public int LogonFailures
        {
            get
            {
                return this.logonFailures;
            }

            set
            {
                this.SetPropertyValue<int>("LogonFailures", ref this.logonFailures, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Disabled.
        /// </summary>
        [Persistent]
        public bool Disabled
        {
            get
            {
                return this.disabled;
            }

            set
            {
                // Evaluated before the store, because afterwards Disabled already holds the new
                // value. It is true only for a user-driven change from disabled to enabled, never
                // while XPO loads the object from the database.
                var manualSet = !this.IsLoading && this.Disabled && !value;

                this.SetPropertyValue<bool>("Disabled", ref this.disabled, value);
                if (manualSet)
                {
                    // Re-enabling an account clears the failed logon count, so the next failed
                    // attempt starts again from zero rather than from the count that caused the
                    // lockout.
                    this.LogonFailures = 0;
                }
            }
        }

        /// <summary>
        /// Gets the all permissions.
        /// </summary>
        [NonPersistent]
        public IEnumerable<XpoPermission> AllPermissions
        {
            get
            {
                // Group permissions come from each group's AllPermissions rather than from its
                // direct list, so whatever the group itself gathers is included here as well.
                var permissions = this.Groups.SelectMany(g => g.AllPermissions);
                // The same permission can arrive through several roles and groups; duplicates are
                // removed so callers can count or compare names.
                return this.RolePermissions.Union(permissions).UniqueElements();
            }
        }

        /// <summary>
        /// Gets the all roles.
        /// </summary>
        [NonPersistent]
        public IEnumerable<XpoRole> AllRoles
        {
            get
            {
                var roles = this.Groups.SelectMany(group => group.Roles);
                // Materialised with ToList, so the result is a snapshot and does not follow later
                // changes to Roles or Groups.
                return this.Roles.Union(roles).UniqueElements().ToList();
            }
        }

        /// <summary>
        /// Gets or sets the value for Authorization System Type.
        /// </summary>
        [Persistent]
        public AuthorizationSystemType AuthorizationSystemType
        {
            get
            {
                return this.authorizationSystemType;
            }

            set
            {
                this.SetPropertyValue<AuthorizationSystemType>("AuthorizationSystemType", ref this.authorizationSystemType, value);
                // IsEditable is computed from this property and has no setter of its own, so bound
                // views learn of its change only through this extra notification.
                this.RaisePropertyChangedEvent("IsEditable");
            }
        }

        [NonPersistent]
        private IEnumerable<XpoPermission> RolePermissions => this.Roles.SelectMany(r => r.Permissions);

        /// <summary>
        /// Gets a value indicating, whether the user has the specified directly assigned permission or not.
        /// </summary>
        /// <param name="permissionName">
        /// The permission name.
        /// </param>
        /// <returns>
        /// True if has.
        /// False if not.
        /// </returns>
        public bool HasPermission(string permissionName)
        {
            // A null permissionName never matches, so the result is false; a permission whose Name
            // is null throws.
            return this.AllPermissions.Any(p => p.Name.Equals(permissionName));
        }

        /// <summary>
        /// Gets a value indicating, whether the user has at least one of the specified directly assigned permissions or not.
        /// </summary>
        /// <param name="permissions">
        /// The list of permission names.
        /// </param>
        /// <returns>
        /// True if has at least one permission in the list.
        /// False if not.
        /// </returns>
        public bool HasAnyPermission(params string[] permissions)
        {
            var permissionNames = this.AllPermissions.Select(p => p.Name).ToList();
            // Names are matched with case-sensitive ordinal equality. An empty argument list
            // returns false.
            return permissions.Any(permissionNames.Contains);
        }

        /// <summary>
        /// Checks whether the user has all of the specified directly assigned permissions.
        /// </summary>
        /// <param name="permissions">
        /// The list of permission names.
        /// </param>
        /// <returns>
        /// True if has all of the specified directly assigned permissions.
        /// False if not.
        /// </returns>
        public bool HasEveryPermission(params string[] permissions)
        {
            var permissionNames = this.AllPermissions.Select(p => p.Name).ToList();
            // The count works only when the arguments hold no repeated names: Intersect yields
            // distinct names, so asking for "A", "A" returns false even when the user has "A". An
            // empty argument list returns true.
            return permissionNames.Intersect(permissions).Count() == permissions.Length;
        }

        /// <summary>
        /// Updates the specified user.
        /// </summary>
        /// <param name="user">
        /// The user.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// When user is null.
        /// </exception>
        public void Update(XpoUser user)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            // Copying from the object itself is skipped, since synchronising Roles with its own
            // collection would gain nothing and reassigning the fields would only raise needless
            // change events.
            if (user == this)
            {
                return;
            }

            this.Name = user.Name;
            this.Password = user.Password;
            this.Description = user.Description;
            // Disabled is set before LogonFailures, so the count copied on the next line wins over
            // the reset that a change from disabled to enabled performs.
            this.Disabled = user.Disabled;
            this.Language = user.Language;
            this.LogonFailures = user.LogonFailures;
            this.Id = user.Id;
            // The reference is cloned into this object's session because it is aggregated and
            // owned by a single user. When the source has no reference, the current one is left as
            // it is, not cleared.
            user.AuthorizationSystemObjectReference.Do(asRef => this.AuthorizationSystemObjectReference = asRef.Clone(this.Session));
            this.AuthorizationSystemType = user.AuthorizationSystemType;
            this.IsAuthorizationSystemUser = user.IsAuthorizationSystemUser;
            // Roles and groups are matched by Id and loaded from this object's session, so the
            // source may live in another session.
            this.Roles.SynchronizeWith(user.Roles, role => role.Id);
            this.Groups.SynchronizeWith(user.Groups, group => group.Id);
        }

        /// <inheritdoc />
        public override void AfterConstruction()
        {
            if (!this.IsLoading)
            {
                // Only a newly created object gets a fresh key. A key that was already assigned,
                // for example by Update in the copy constructor, is kept.
                if (this.Id == default(Guid))
                {
                    this.Id = Guid.NewGuid();
                }
            }

            base.AfterConstruction();
        }

        /// <inheritdoc />
        protected override XPCollection<T> CreateCollection<T>(DevExpress.Xpo.Metadata.XPMemberInfo property)
        {
            var collection = base.CreateCollection<T>(property);
            // Permission, Roles and Groups collections reset the cached flags when they change.
            if (typeof(T) == typeof(XpoPermission) || typeof(T) == typeof(XpoRole) || typeof(T) == typeof(XpoGroup))
            {
                ((XPBaseCollection)collection).CollectionChanged += (sender, e) =>
                {
                    this.designtimeAllowed = null;
                    this.runtimeAllowed = null;
                };
            }

            return collection;
        }

        /// <summary>
        /// Gets the fields.
        /// </summary>
        public static FieldsClass Fields
        {
            get
            {
                // Lazy creation is not synchronised, so concurrent first calls may each build an
                // instance; every instance is equivalent.
                if (fields == null)
                {
                    fields = new FieldsClass();
                }

                return fields;
            }
        }

        /// <summary>
        /// The password encryption converter.
        /// </summary>
        private class PasswordEncryptionConverter : EncryptionConverter
        {
            /// <inheritdoc />
            public override object ConvertFromStorageType(object value)
            {
                // An empty or null stored value is read back as null, not as an empty string, and
                // is never passed to decryption.
                return string.IsNullOrEmpty(value as string) ? null : base.ConvertFromStorageType(value);
            }

            /// <inheritdoc />
            public override object ConvertToStorageType(object value)
            {
                // Any non-string value, null included, is stored as null, so an unset password
                // holds no encrypted data.
                return value is string ? base.ConvertToStorageType(value) : null;
            }
        }

        /// <summary>
        /// The fields class.
        /// </summary>
        public new class FieldsClass : BasePersistentObject.FieldsClass
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="FieldsClass"/> class.
            /// </summary>
            public FieldsClass()
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="FieldsClass"/> class.
            /// </summary>
            /// <param name="propertyName">
            /// The property Name.
            /// </param>
            public FieldsClass(string propertyName)
                : base(propertyName)
            {
            }

            /// <summary>
            /// Gets the nested name: Roles.
            /// </summary>
            public DevExpress.Data.Filtering.OperandProperty Roles => new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName("Roles"));

            /// <summary>
            /// Gets the nested name: Groups.
            /// </summary>
            public DevExpress.Data.Filtering.OperandProperty Groups => new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName("Groups"));

            /// <summary>
            /// Gets the nested name: Id.
            /// </summary>
            public DevExpress.Data.Filtering.OperandProperty Id => new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName("Id"));

            /// <summary>
            /// Gets the nested name: Name.
            /// </summary>
            public DevExpress.Data.Filtering.OperandProperty Name => new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName("Name"));

            /// <summary>
            /// Gets the nested name: Description.
            /// </summary>
            public DevExpress.Data.Filtering.OperandProperty Description => new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName("Description"));

            /// <summary>
            /// Gets the nested name: Password.
            /// </summary>
            public DevExpress.Data.Filtering.OperandProperty Password => new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName("Password"));

            /// <summary>
            /// Gets the nested name: PasswordInternal.
            /// </summary>
            public DevExpress.Data.Filtering.OperandProperty PasswordInternal => new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName("PasswordInternal"));

            /// <summary>
            /// Gets the nested name: Language.
            /// </summary>
            public DevExpress.Data.Filtering.OperandProperty Language => new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName("Language"));

            /// <summary>
            /// Gets the nested name: LogonFailures.
            /// </summary>
            public DevExpress.Data.Filtering.OperandProperty LogonFailures => new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName("LogonFailures"));

            /// <summary>
            /// Gets the nested name: Disabled.
            /// </summary>
            public DevExpress.Data.Filtering.OperandProperty Disabled => new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName("Disabled"));

            /// <summary>
            /// Gets the nested name: All permissions.
            /// </summary>
            public DevExpress.Data.Filtering.OperandProperty AllPermissions => new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName("AllPermissions"));
        }
    }
}
