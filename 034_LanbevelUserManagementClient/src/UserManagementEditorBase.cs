using System.Windows.Controls;
using Lanbevel.UserManagement.Contract;
using DevExpress.Xpo;
using log4net;

namespace Lanbevel.UserManagement.Client
{
    /// <summary>
    /// Base of the editors shown in the user management window: where the editor sits in the
    /// navigation bar (target, order, text key, uid), the session of its data context, its
    /// validation before saving and its work before the window closes.
    /// </summary>
    public abstract class UserManagementEditorBase : UserControl
    {
        public interface IServiceDependencies
        {
            IUserManagementXpoSyncService SyncService { get; }
        }

        protected UserManagementEditorBase(IServiceDependencies services, ILog logger)
        {
            Services = services;
            Logger = logger;
        }

        /// <summary>
        /// Position of the editor within its navigation bar group; 0 is the group's default item.
        /// </summary>
        public int Order => OrderInternal;

        /// <summary>
        /// The navigation bar group the editor's item goes into.
        /// </summary>
        public NavigationBarTarget Target => TargetInternal;

        /// <summary>
        /// The multi-language key of the editor's item text.
        /// </summary>
        public string MultilangKey => MultilangKeyInternal;

        /// <summary>
        /// The Uid of the editor's navigation bar item.
        /// </summary>
        public string NavBarUid => NavBarUidInternal;

        protected IServiceDependencies Services { get; }

        protected ILog Logger { get; }

        /// <summary>
        /// The session of the editor's data context (null without one).
        /// </summary>
        protected Session Session => InternalUserManagementEditorSettings.FromSettings(DataContext, settings => settings.UserManagementSession);

        protected abstract int OrderInternal { get; }

        protected abstract NavigationBarTarget TargetInternal { get; }

        protected abstract string MultilangKeyInternal { get; }

        protected abstract string NavBarUidInternal { get; }

        /// <summary>
        /// Whether the editor's input may be saved.
        /// </summary>
        public bool Validate()
        {
            return ValidateInternal();
        }

        /// <summary>
        /// Called for every editor before the window closes; canceled tells whether the changes are
        /// thrown away.
        /// </summary>
        public void BeforeClosing(bool canceled)
        {
            BeforeClosingInternal(canceled);
        }

        protected virtual bool ValidateInternal()
        {
            return true;
        }

        protected virtual void BeforeClosingInternal(bool canceled)
        {
        }
    }
}
