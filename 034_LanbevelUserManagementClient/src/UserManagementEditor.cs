/*
 * Hosts a set of pluggable editor panels in a dialog window, each reached through a navigation bar
 * item. The constructor fetches every editor from the dependencies, sorts them by Order and
 * registers each one: a nav item tagged with the editor goes into a fixed or newly created group,
 * and the editor itself sits collapsed in column 1 of the container. Selecting an item shows its
 * tagged editor. On load, the window takes its size from settings found in the DataContext and
 * selects the first group's default item. Save validates the visible editor before notifying all
 * editors and closing, while undo notifies them with true and returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.NavBar;
using Lanbevel.Utils.ExtensionMethods;
using Lanbevel.Utils.Wpf.MultiLanguage;
using log4net;
using DevExpress.Xpf.Core;

namespace Lanbevel.UserManagement.Client
{
	public partial class UserManagementEditor : DXWindow
	{
		public interface IServiceDependencies
		{
			IEnumerable<UserManagementEditorBase> GetAllEditors();
		}
		private readonly IServiceDependencies services;
		private readonly ILog logger;
		private readonly IList<UserManagementEditorBase> editors = new List<UserManagementEditorBase>();

		public UserManagementEditor(IServiceDependencies services, ILog logger)
		{
			this.services = services;
			this.logger = logger;
			InitializeComponent();
			Loaded += UserManagementEditorLoaded;

			services.GetAllEditors()
					.OrderBy(e => e.Order)
					.ForEach(AddAdditionalEditor);
		}

		public bool Validate()
		{
			// Only the first visible editor is validated. When none is visible, the null from
			// FirstOrDefault falls through to true.
			return editors.FirstOrDefault(e => e.IsVisible)?.Validate() ?? true;
		}

		public void AddAdditionalEditor<T>(T editor) where T : UserManagementEditorBase
		{
			var item = new NavBarItem { Tag = editor };
			var group = GetGroup(editor);
			// The item of an editor with Order 0 becomes the group's default item, which is
			// selected when the group is activated. Other editors keep whatever tag the group
			// already has.
			group.Tag = editor.Order == 0 ? item : group.Tag;
			group.Items.Add(item);
			item.SetValue(System.Windows.UIElement.UidProperty, editor.NavBarUid);
			item.SetBinding(NavBarItem.ContentProperty, new MultiLanguageBinding(editor.MultilangKey) { DefaultValue = editor.MultilangKey });

			editorsContainer.Children.Add(editor);
			editor.HorizontalAlignment = HorizontalAlignment.Stretch;
			editor.VerticalAlignment = VerticalAlignment.Stretch;
			editor.Visibility = Visibility.Collapsed;
			Grid.SetColumn(editor, 1);
			// A fixed group can receive several editors, so it is added to the control only the
			// first time.
			if (!navBarControl.Groups.Contains(group))
			{
				navBarControl.Groups.Add(group);
			}

			editors.Add(editor);
		}

		private NavBarGroup GetGroup(UserManagementEditorBase editor)
		{
			switch (editor.Target)
			{
				case NavigationBarTarget.OwnGroup:
					var ownGroup = new NavBarGroup();
					ownGroup.SetBinding(NavBarGroup.HeaderProperty, new MultiLanguageBinding(editor.MultilangKey) { DefaultValue = editor.MultilangKey });
					return ownGroup;
				case NavigationBarTarget.User:
					return ngUser;
				case NavigationBarTarget.Groups:
					return ngGroups;
				case NavigationBarTarget.Roles:
					return ngRoles;
				case NavigationBarTarget.ActiveDirectory:
					return ngActiveDirectory;
				default:
					// An unknown Target throws before the editor is placed or recorded.
					throw new ArgumentOutOfRangeException();
			}
		}

		private void UserManagementEditorLoaded(object sender, RoutedEventArgs e)
		{
			// Unsubscribing makes sizing and initial selection run once, even if Loaded fires
			// again.
			Loaded -= UserManagementEditorLoaded;

			DataContext.DoAs((InternalUserManagementEditorSettings settings) =>
			{
				Width = settings.UserManagementEditorSettings.Width;
				Height = settings.UserManagementEditorSettings.Height;
			});

			// Activation of the first group is called directly, so its default item is selected
			// when the window opens.
			SideBarViewActiveGroupChanged(null, new NavBarActiveGroupChangedEventArgs(navBarControl.Groups[0]));
		}

		private void SideBarViewActiveGroupChanged(object sender, NavBarActiveGroupChangedEventArgs e)
		{
			e.Group.SelectedItem = e.Group.Tag as NavBarItem;
		}

		private void SideBarViewItemSelected(object sender, NavBarItemSelectedEventArgs e)
		{
			// Shows the user control tagged on the selected item plus the navigation bar, and
			// collapses every other user control in the container.
			editorsContainer.Children.OfType<UserControl>().ForEach(x => x.Visibility = x == e.Item.Tag || (object)x == navBarControl ? Visibility.Visible : Visibility.Collapsed);
		}

		private void SaveCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = Validate();
			e.Handled = true;
		}

		private void SaveExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			if (Validate())
			{
				// Each editor is told about the close with false here, while undo passes true.
				editors.ForEach(editor => editor.BeforeClosing(false));
				DialogResult = true;
				Close();
			}
		}

		private void UndoCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
			e.Handled = true;
		}

		private void UndoExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			editors.ForEach(editor => editor.BeforeClosing(true));
			// Setting DialogResult closes a window shown with ShowDialog, so no Close call
			// follows.
			DialogResult = false;
			e.Handled = true;
		}
	}
}
