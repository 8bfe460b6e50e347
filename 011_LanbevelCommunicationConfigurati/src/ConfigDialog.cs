/*
 * Shows a connection editor next to a connection picker and an exclusive-use checkbox, and hands
 * the chosen connection, its retries and timeout, the exclusive flag and the network interface
 * back through properties. The constructors build the designer controls and then call
 * InitConfigEditControl, which configures the embedded editor and subscribes to its events. Load
 * sets the loading flag, and the editor's one-time ConfigurationLoaded callback fills the combo
 * box, selects the stored Connection and clears the flag. The editor's Save, Discard and Close
 * buttons drive SaveChoice and DiscardChoice through the shared modified flag. Closing lets the
 * editor save its own configuration, removes the event subscriptions and disposes the form once it
 * has closed.
 */
namespace Lanbevel.Communication.Configuration.Editor
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;
    using System.Windows.Forms;

    using log4net;

    using Lanbevel.Utils;
    using Lanbevel.Utils.Misc;

    using DevExpress.LookAndFeel;
    using DevExpress.Utils;
    using DevExpress.XtraEditors;

    using MultiLanguage;

    public partial class ConfigDialog : XtraForm
    {
        /// <summary>
        /// Static log handler.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(typeof(ConfigDialog));

        /// <summary>
        /// Connection name if selected by the user.
        /// </summary>
        public string Connection { get; set; }

        /// <summary>
        /// Indicate if exclusive connection is selected by the user.
        /// </summary>
        public bool Exclusive { get; set; }

        /// <summary>
        /// Default Timeout selected by the user.
        /// </summary>
        public int CommandTimeout { get; set; }

        /// <summary>
        /// Default Retries selected by the user.
        /// </summary>
        public int Retries { get; set; }

        /// <summary>
        /// Only used when ID = Client
        /// The current network name when in client. The new one when diaslog.
        /// </summary>
        internal string CurrentNetworkInterface { get; set; }

        /// <summary>
        /// Constructor without config. In that case, the events are not registered.
        /// It is the responsibility of the form to update the config.
        /// </summary>
        /// <param name="id">The id.</param>
        public ConfigDialog(string id)
        {
            // InitializeComponent must run first, because InitConfigEditControl reads the
            // designer-created controls and returns early if the editor control is null.
            this.InitializeComponent();
            // With a null config the editor keeps whatever Config it already holds, but its events
            // are still subscribed.
            this.InitConfigEditControl(id, null);
        }

        /// <summary>
        /// Constructor with config. In that case, if you hit save, the config has been saved.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="config">The editable config.</param>
        /// <param name="currentNetworkInterface">Network interface currently in use.</param>
        public ConfigDialog(string id, MappedComAdapterConfiguration config, string currentNetworkInterface)
        {
            this.InitializeComponent();

            // This must be set before InitConfigEditControl, which copies the value into the
            // editor; in the other order the editor would get the unset default, null.
            this.CurrentNetworkInterface = currentNetworkInterface;

            this.InitConfigEditControl(id, config);
        }

        /// <summary>
        /// Initializes the configuration editor.
        /// </summary>
        private void InitConfigEditControl(string id, MappedComAdapterConfiguration config)
        {
            // Any failure during setup is logged and swallowed, so the dialog still opens,
            // possibly without translated captions or without event handlers.
            try
            {
                if (this.configurationEditorControl == null)
                {
                    return;
                }

                // Assign config if we supply one at construction.
                if (config != null)
                {
                    // The editor's existing Config is replaced only when one is supplied.
                    this.configurationEditorControl.Config = config;
                }

                // Initiate the user control.
                configurationEditorControl.CurrentNetworkInterface = this.CurrentNetworkInterface;
                // The id becomes the editor's InternalAddressSuffix, which the designer leaves
                // null.
                configurationEditorControl.InternalAddressSuffix = id;
                // The Close button is made visible so that ControlButton.Close can reach
                // OnControlButtonClicked and close this form.
                configurationEditorControl.SetControlButtonsVisible(ControlButton.Close, true);

                this.RegisterEvents();

                // Read Dialog settings from multilang
                this.Text = MultiLang.Text("ConfigDialog.Text");
                this.chkExclusive.Properties.Caption = MultiLang.Text("ConfigDialog.chkExclusive.Properties.Caption");
                this.chkExclusive.ToolTip = MultiLang.Text("ConfigDialog.chkExclusive.ToolTip");
                this.lblConnection.Text = MultiLang.Text("ConfigDialog.lblConnection.Text");
            }
            catch (Exception e)
            {
                logger.Error("Exception in ConfigDialog.InitConfigEditControl: ", e);
            }
        }

        /// <summary>
        /// Keeps this property in step with the editor, so callers can read the interface picked in
        /// the editor after the dialog closes.
        /// </summary>
        private void OnNewNetworkInterface(object sender, EventArgs e)
        {
            this.CurrentNetworkInterface = this.configurationEditorControl.CurrentNetworkInterface;
        }

        private void ConfigDialog_Load(object sender, EventArgs e)
        {
            this.lblCaption.Text = MultiLang.Text("CCT.ConnectionSettingsLabelCaption");
            // While this flag is true, selection changes made as the list is filled in
            // ConfigurationLoaded do not count as user edits. ConfigurationLoaded clears it.
            this.loading = true;
        }

        /// <summary>
        /// Cache on local variables.
        /// </summary>
        private bool modified = false;
        /// <summary>
        /// The modified flag records an unsaved change to the combo or checkbox; it is cleared only
        /// by SaveChoice (with a valid selection) and DiscardChoice.
        /// </summary>
        private bool loading = false;

        /// <summary>
        /// The handler removes itself, so only the first overwrite resets the selection to the
        /// first entry. An empty list leaves the selection untouched.
        /// </summary>
        private void configurationEditorControl_OnConfigurationOverwritten(object sender, EventArgs e)
        {
            this.configurationEditorControl.OnConfigurationOverwritten -= this.configurationEditorControl_OnConfigurationOverwritten;
            if (this.cbeConnection.Properties.Items.Count > 0)
            {
                this.cbeConnection.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The event names three cases: a null OldName means a connection was added, a null NewName
        /// means it was removed, and both set means a rename. For example, items [A, B] with B
        /// renamed to C become [A, C].
        /// </summary>
        private void configurationEditorControl_ConnectionNameChanging(object sender, ConnectionNameChangingEventArgs e)
        {
            if (e.OldName == null)
            {
                this.cbeConnection.Properties.Items.Add(e.NewName);
            }
            else if (e.NewName == null)
            {
                if (this.cbeConnection.Properties.Items.Contains(e.OldName))
                {
                    this.cbeConnection.Properties.Items.Remove(e.OldName);
                }

                // After a removal the selection moves to the first entry.
                this.cbeConnection.SelectedIndex = 0;
            }
            else
            {
                if (this.cbeConnection.Properties.Items.Contains(e.OldName))
                {
                    this.cbeConnection.Properties.Items.Remove(e.OldName);
                }

                this.cbeConnection.Properties.Items.Add(e.NewName);

                // The selection follows a rename only when the selected item was the old name.
                if (this.cbeConnection.SelectedItem != null && ((string)this.cbeConnection.SelectedItem).Equals(e.OldName))
                {
                    this.cbeConnection.SelectedIndex = this.cbeConnection.Properties.Items.IndexOf(e.NewName);
                }
            }
        }

        /// <summary>
        /// The values are copied only when an item is selected. Retries and CommandTimeout keep
        /// their earlier values if the editor's Config has no connection by that name. With no
        /// selection nothing changes and modified stays as it was.
        /// </summary>
        private void SaveChoice()
        {
            string connectionName = (string)this.cbeConnection.SelectedItem;
            if (this.cbeConnection.SelectedIndex >= 0 && !string.IsNullOrEmpty(connectionName))
            {
                this.Connection = connectionName;
                // Populate Retries and CommandTimeout.
                if (!string.IsNullOrEmpty(this.Connection))
                {
                    ConnectionElement connection = configurationEditorControl.Config.GetConnectionByName(Connection);
                    if (connection != null)
                    {
                        this.Retries = connection.Retries;
                        this.CommandTimeout = connection.Timeout;
                    }
                }
                this.Exclusive = this.chkExclusive.Checked;

                this.modified = false;
            }
        }

        /// <summary>
        /// The stored Connection is found by a linear search. If it is no longer in the list, the
        /// combo keeps its current selection.
        /// </summary>
        private void DiscardChoice()
        {
            for (int i = 0; i < this.cbeConnection.Properties.Items.Count; i++)
            {
                string item = this.cbeConnection.Properties.Items[i] as string;
                if (item != null && item == this.Connection)
                {
                    this.cbeConnection.SelectedIndex = i;
                    break;
                }
            }

            this.chkExclusive.Checked = this.Exclusive;
            // This must come after the combo and checkbox are restored, because those assignments
            // can raise SelectedIndexChanged and CheckedChanged, which set modified back to true.
            this.modified = false;
        }

        private void OnControlButtonClicked(object sender, ControlButtonClickedEventArgs e)
        {
            switch (e.Button)
            {
                case ControlButton.Save:
                    SaveChoice();
                    break;
                case ControlButton.Discard:
                    // Discard asks the user only when there is an unsaved choice; otherwise it
                    // does nothing.
                    if (this.modified)
                    {
                        if (XtraMessageBox.Show(this.lookAndFeel.LookAndFeel, MultiLang.Text("Communication.Configuration.Editor.DiscardChanges.Text"), MultiLang.Text("Communication.Configuration.Editor.DiscardChanges.Caption"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        {
                            DiscardChoice();
                        }
                    }
                    break;
                // DiscardNoUi restores the stored choice without asking.
                case ControlButton.DiscardNoUi:
                    this.DiscardChoice();
                    break;

                case ControlButton.Close:
                    // The result starts as None, so an unmodified dialog closes at once. Cancel
                    // keeps it open. No closes it without SaveChoice, which leaves the properties
                    // at their earlier values, but DialogResult is still OK.
                    DialogResult result = DialogResult.None;
                    if (this.modified)
                    {
                        result = XtraMessageBox.Show(this.lookAndFeel.LookAndFeel, MultiLang.Text("Communication.Configuration.Editor.SaveChanges.Text"), MultiLang.Text("Communication.Configuration.Editor.SaveChanges.Caption"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                        if (result == DialogResult.Yes)
                        {
                            SaveChoice();
                        }
                    }

                    if (result != DialogResult.Cancel)
                    {
                        this.DialogResult = DialogResult.OK;
                        // Close raises ConfigDialog_FormClosing, which asks separately about
                        // unsaved changes to the editor's own configuration.
                        this.Close();
                    }

                    break;
            }
        }

        /// <summary>
        /// Each time the drop-down opens, the list is rebuilt from the editor's current
        /// connections. The selected name is captured first because clearing the items can drop the
        /// selection.
        /// </summary>
        private void cbeConnection_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string connection = (string)this.cbeConnection.SelectedItem;

            this.cbeConnection.Properties.Items.Clear();
            this.cbeConnection.Properties.Items.AddRange(configurationEditorControl.Connections);

            // IndexOf returns -1 when the earlier name no longer exists, and the selection is left
            // unset in that case.
            int index = this.cbeConnection.Properties.Items.IndexOf(connection);
            if (index > 0)
            {
                this.cbeConnection.SelectedIndex = index;
            }
        }

        private void cbeConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // During loading only the editor focus is updated. Afterwards, a change enables Save
            // and marks the choice modified.
            if (!this.loading)
            {
                // config comobox changed
                this.configurationEditorControl.SetControlButtonsEnabled(ControlButton.Save, true);
                this.modified = true;
            }

            // In every case the editor focuses the selected connection, whether the change came
            // from the user or from code.
            this.configurationEditorControl.SetConfigurationFocus((string)this.cbeConnection.SelectedItem, true);
        }

        private void chkExclusive_CheckedChanged(object sender, EventArgs e)
        {
            // Any change marks the choice modified, including changes made in code such as in
            // DiscardChoice.
            this.configurationEditorControl.SetControlButtonsEnabled(ControlButton.Save, true);
            this.modified = true;
        }

        private void configurationEditorControl_ConfigurationLoaded(object sender, System.EventArgs e)
        {
            // This handler runs once. It removes itself, so later loads neither append duplicate
            // items nor reset the selection.
            this.configurationEditorControl.ConfigurationLoaded -= this.configurationEditorControl_ConfigurationLoaded;

            this.configurationEditorControl.UpdateAddRemoveButtons();
            // The items are appended without clearing, which relies on the list being empty at
            // this point.
            this.cbeConnection.Properties.Items.AddRange(configurationEditorControl.Connections);

            for (int i = 0; i < this.cbeConnection.Properties.Items.Count; i++)
            {
                string item = this.cbeConnection.Properties.Items[i] as string;
                if (item != null && item == this.Connection)
                {
                    this.cbeConnection.SelectedIndex = i;
                    break;
                }
            }

            // From here on, combo selection changes count as user edits.
            this.loading = false;
        }

        private void configurationEditorControl_ConnectionFocusChanged(object sender, DataEventArgs<string> e)
        {
            // The warning tooltip appears when the connection focused in the editor differs from
            // the one picked in the combo box, and is emptied when they match.
            if (e.Data.Equals((string)this.cbeConnection.SelectedItem))
            {
                this.configurationEditorControl.SetTooltip(string.Empty, ToolTipIconType.Hand);
            }
            else
            {
                this.configurationEditorControl.SetTooltip(MultiLang.Text("ComAdapter.Client.ConfigDialog.SavingOtherThanSelected.Text"), ToolTipIconType.Hand);
            }
        }

        private void configurationEditorControl_SuccessfullyTestedConnection(object sender, DataEventArgs<string> e)
        {
            // Null or empty names are ignored, and so are names not in the combo list.
            if (e == null || string.IsNullOrEmpty(e.Data))
            {
                return;
            }

            if (this.cbeConnection.Properties.Items.Contains(e.Data))
            {
                // The prompt appears only when the tested connection is not already selected.
                // Answering Yes changes the selection, which raises SelectedIndexChanged and marks
                // the choice modified.
                if (e.Data.CompareTo(this.cbeConnection.SelectedItem) != 0)
                {
                    // Ask to change - different selected item
                    string caption = MultiLang.Text("ConfigDialog.UseTestedConnection.Caption");
                    string text = MultiLang.Text("ConfigDialog.UseTestedConnection.Text");

                    if (XtraMessageBox.Show(this.lookAndFeel.LookAndFeel, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        this.cbeConnection.SelectedItem = e.Data;
                    }
                }
            }
        }

        private void ConfigDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The editor asks about its own unsaved configuration. Cancel stops the close, Yes
            // saves before closing, and No closes without saving.
            DialogResult save = configurationEditorControl.UserInteractSaveChanges();
            if (save == DialogResult.Cancel)
            {
                e.Cancel = true;
                return;
            }

            if (save == DialogResult.Yes)
            {
                configurationEditorControl.Save();
            }

            // Events are removed before disposal so the editor no longer calls back into a
            // disposed form. Disposal waits until the close has completed.
            this.UnRegisterEvents();
            // Disposal is deferred to FormClosed, because disposing inside FormClosing would tear
            // down the form while the close is still in progress.
            this.FormClosed += (s, args) => this.Dispose(true);
        }

        #region Events handling

        /// <summary>
        /// Every handler added here has a matching removal in UnRegisterEvents, so any new
        /// subscription must be added in both places.
        /// </summary>
        protected virtual void RegisterEvents()
        {
            if (configurationEditorControl != null)
            {
                configurationEditorControl.ControlButtonClicked += new EventHandler<ControlButtonClickedEventArgs>(this.OnControlButtonClicked);
                configurationEditorControl.ConnectionNameChanging += new EventHandler<ConnectionNameChangingEventArgs>(this.configurationEditorControl_ConnectionNameChanging);
                configurationEditorControl.NewNetworkInterface += new EventHandler<EventArgs>(this.OnNewNetworkInterface);

                configurationEditorControl.ConnectionFocusChanged += this.configurationEditorControl_ConnectionFocusChanged;
                configurationEditorControl.SuccessfullyTestedConnection += this.configurationEditorControl_SuccessfullyTestedConnection;
                configurationEditorControl.ConfigurationLoaded += this.configurationEditorControl_ConfigurationLoaded;
                configurationEditorControl.OnConfigurationOverwritten += this.configurationEditorControl_OnConfigurationOverwritten;
            }
        }

        protected virtual void UnRegisterEvents()
        {
            if (configurationEditorControl != null)
            {
                // Removing a freshly created delegate works because delegates compare equal when
                // their target and method match.
                configurationEditorControl.ControlButtonClicked -= new EventHandler<ControlButtonClickedEventArgs>(this.OnControlButtonClicked);
                configurationEditorControl.ConnectionNameChanging -= new EventHandler<ConnectionNameChangingEventArgs>(this.configurationEditorControl_ConnectionNameChanging);
                configurationEditorControl.NewNetworkInterface -= new EventHandler<EventArgs>(this.OnNewNetworkInterface);

                configurationEditorControl.ConnectionFocusChanged -= this.configurationEditorControl_ConnectionFocusChanged;
                configurationEditorControl.SuccessfullyTestedConnection -= this.configurationEditorControl_SuccessfullyTestedConnection;
                configurationEditorControl.ConfigurationLoaded -= this.configurationEditorControl_ConfigurationLoaded;
                configurationEditorControl.OnConfigurationOverwritten -= this.configurationEditorControl_OnConfigurationOverwritten;
            }
        }

        #endregion Events handling
    }


    /// <summary>
    /// Carries the same five values the dialog exposes, here with a public CurrentNetworkInterface.
    /// The class has no behaviour of its own.
    /// </summary>
    public class ConfigDialogSettings
    {
        /// <summary>
        /// Connection name if selected by the user.
        /// </summary>
        public string Connection { get; set; }

        /// <summary>
        /// Indicate if exclusive connection is selected by the user.
        /// </summary>
        public bool Exclusive { get; set; }

        /// <summary>
        /// Default Timeout selected by the user.
        /// </summary>
        public int CommandTimeout { get; set; }

        /// <summary>
        /// Default Retries selected by the user.
        /// </summary>
        public int Retries { get; set; }

        /// <summary>
        /// Only used when ID = Client
        /// The current network name when in client. The new one when diaslog.
        /// </summary>
        public string CurrentNetworkInterface { get; set; }
    }
}
