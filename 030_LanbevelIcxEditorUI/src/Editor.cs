namespace Lanbevel.IcxEditor.UI
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows.Forms;

    using Lanbevel.IcxMessageStorage;
    using DevExpress.Utils;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Mask;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid.ViewInfo;

    using log4net;

    #endregion

    /// <summary>
    /// Defines the <see cref="Editor" />.
    /// </summary>
    [DefaultBindingProperty("IcxMessageString")]
    [DefaultEvent("EditorValidated")]
    public class Editor : DevExpress.XtraEditors.XtraUserControl, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Defines the Logger.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Editor));

        /// <summary>
        /// Defines the ErrorColor.
        /// </summary>
        private static readonly Color ErrorColor = Color.LightCoral;

        /// <summary>
        /// Defines the allowUserFilter.
        /// </summary>
        private bool allowUserFilter;

        /// <summary>
        /// Defines the currentMessageMatch.
        /// </summary>
        private MessageDefinition currentMessageMatch;

        /// <summary>
        /// Defines the decodedText.
        /// </summary>
        private string decodedText;

        /// <summary>
        /// Defines the enterSendsTab.
        /// </summary>
        private bool enterSendsTab = true;

        /// <summary>
        /// Defines the historyItems.
        /// </summary>
        private readonly List<HistoryItem> historyItems = new List<HistoryItem>();

        /// <summary>
        /// Defines the lastToolTipHeight.
        /// </summary>
        private int lastToolTipHeight;

        /// <summary>
        /// Defines the lastValidationError.
        /// </summary>
        private string lastValidationError = string.Empty;

        /// <summary>
        /// Defines the manageMessagesAndHelpStorages.
        /// </summary>
        private readonly ManageMessagesAndHelpStorages manageMessagesAndHelpStorages = ManageMessagesAndHelpStorages.Instance; // Manager Instanz holen

        /// <summary>
        /// Defines the showDecodeTooltip.
        /// </summary>
        private bool showDecodeTooltip = true;

        /// <summary>
        /// Defines the storageKey.
        /// </summary>
        private string storageKey = string.Empty;

        /// <summary>
        /// Defines the transparentOverlayWindow.
        /// </summary>
        private FormTransparent transparentOverlayWindow;

        /// <summary>
        /// Defines the useOverlayWindow.
        /// </summary>
        private bool useOverlayWindow = false;

        /// <summary>
        /// Defines the components.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The popup edit the user types into; its EditValue is the only backing store for Text and
        /// IcxMessageString, and its Mask settings are switched between a per-message regex mask
        /// and no mask by AcceptSelectedMessage and ClearEditorMaskImpl.
        /// </summary>
        private DevExpress.XtraEditors.PopupContainerEdit icxEditor;
        private DevExpress.XtraEditors.PopupContainerControl popupContainerControl;
        /// <summary>
        /// Grid shown inside the popup; its DataSource is the storage's MessageStorage, bound in
        /// LoadMessagesAndHelp or AttachToMessagesAndHelp, and its rows are read back as
        /// MessageDefinition objects.
        /// </summary>
        private DevExpress.XtraGrid.GridControl gridControlMessages;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewMessages;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn2;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn3;
        /// <summary>
        /// Help pane below the grid; ShowHelpAsyncThread writes the help document of the focused
        /// message row into it.
        /// </summary>
        private System.Windows.Forms.WebBrowser webBrowser;
        private System.Windows.Forms.TextBox textBoxDecoded;
        /// <summary>
        /// Shared by the decode hint, the validation hints and the editor's own tooltips; its
        /// CalcSize event feeds lastToolTipHeight, which ShowDecodedText uses to place the hint
        /// above the editor.
        /// </summary>
        private DevExpress.Utils.ToolTipController toolTipController;
        /// <summary>
        /// Drop-down that lists historyItems; AddHistory and RemoveHistoryItem rebuild its items
        /// from the list, so each entry is shown through HistoryItem.ToString.
        /// </summary>
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxHistory;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn4;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Editor"/> class.
        /// </summary>
        public Editor()
        {
            // Defaults: no validation on focus loss (IcxEditorValidating then never cancels) and
            // the raw hex text is displayed rather than its decoded form.
            this.AutoValidateMessage = false;
            this.ShowDecodeAsDisplayText = false;

            this.InitializeComponent();

            // Must run after InitializeComponent, because the AllowUserFilter setter writes to
            // gridViewMessages and the four grid columns, which are still null before that call.
            this.AllowUserFilter = false;

            // Records the measured height of every hint into lastToolTipHeight so ShowDecodedText
            // can position the decode hint above the editor.
            this.toolTipController.CalcSize += ToolTipControllerCalcSize;

            // Keeps the filter panel hidden even though SetPopupFilter changes ActiveFilterString
            // each time the popup opens.
            this.gridViewMessages.OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
        }

        #region Events

        /// <summary>
        /// The AllMessagesLoaded.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AllMessagesLoadedEventArgs"/>.</param>
        public delegate void AllMessagesLoadedEventHandler(
            object sender,
            AllMessagesLoadedEventArgs e);

        /// <summary>
        /// The EditValueChangedEventHandler.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="EditValueChangedEventArgs"/>.</param>
        public delegate void EditValueChangedEventHandler(
            object sender,
            EditValueChangedEventArgs e);

        /// <summary>
        /// The EnterPressedEventHandler.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="EnterPressedEventArgs"/>.</param>
        public delegate void EnterPressedEventHandler(
            object sender,
            EnterPressedEventArgs e);

        /// <summary>
        /// The HistoryChangedEventHandler.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="HistoryChangedEventArgs"/>.</param>
        public delegate void HistoryChangedEventHandler(
            object sender,
            HistoryChangedEventArgs e);

        /// <summary>
        /// Occurs when [all messages loaded].
        /// </summary>
        public event AllMessagesLoadedEventHandler AllMessagesLoaded;

        /// <summary>
        /// Occurs when [editor validated].
        /// </summary>
        public event EventHandler<EventArgs> EditorValidated;

        /// <summary>
        /// Occurs when [edit value changed].
        /// </summary>
        public event EditValueChangedEventHandler EditValueChanged;

        /// <summary>
        /// Occurs when [enter pressed].
        /// </summary>
        public event EnterPressedEventHandler EnterPressed;

        /// <summary>
        /// Occurs when [history changed].
        /// </summary>
        public event HistoryChangedEventHandler HistoryChanged;

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// The ReplaceMessageVariablesEventHandler.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="ReplaceMessageVariablesEventArgs"/>.</param>
        public delegate void ReplaceMessageVariablesEventHandler(
            object sender,
            ReplaceMessageVariablesEventArgs e);

        /// <summary>
        /// Occurs when [replace message variables].
        /// </summary>
        public event ReplaceMessageVariablesEventHandler ReplaceMessageVariables;

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether [allow all variables].
        /// </summary>
        public bool AllowAllVariables { get; set; }

        /// <summary>
        /// Gets or sets the allowed variables.
        /// </summary>
        public IEnumerable<string> AllowedVariables { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [allow user filter].
        /// </summary>
        public bool AllowUserFilter
        {
            get
            {
                return allowUserFilter;
            }

            set
            {
                // The backing field only answers the getter; the visible effect comes from the
                // grid options set below.
                allowUserFilter = value;
                gridViewMessages.OptionsMenu.EnableColumnMenu = value;
                gridColumn1.OptionsFilter.AllowFilter = value;
                // Chained assignment: it evaluates right to left, so every listed option, filter
                // and auto-filter on all four columns and the view's MRU lists and filter editor,
                // receives the same value in one statement.
                gridColumn1.OptionsFilter.AllowAutoFilter =
                    gridColumn2.OptionsFilter.AllowFilter =
                        gridColumn2.OptionsFilter.AllowAutoFilter =
                            gridColumn3.OptionsFilter.AllowFilter =
                                gridColumn3.OptionsFilter.AllowAutoFilter =
                                    gridColumn4.OptionsFilter.AllowFilter =
                                        gridColumn4.OptionsFilter.AllowAutoFilter =
                                            gridViewMessages.OptionsFilter.AllowColumnMRUFilterList =
                                                gridViewMessages.OptionsFilter.AllowMRUFilterList =
                                                    gridViewMessages.OptionsFilter.AllowFilterEditor = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow wild card].
        /// </summary>
        public bool AllowWildCard { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [automatic validate message].
        /// </summary>
        public bool AutoValidateMessage { get; set; }

        /// <summary>
        /// Gets or sets the custom filter.
        /// </summary>
        public string CustomFilter { get; set; }

        /// <summary>
        /// Gets or sets the decoded text.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DecodedText
        {
            get
            {
                return this.decodedText;
            }

            set
            {
                // Set on every decode by GetDecodedText, including null when no message definition
                // matches; PropertyChanged lets bound controls follow.
                this.decodedText = value;
                this.RaisePropertyChanged("DecodedText");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [enter sends tab].
        /// </summary>
        public bool EnterSendsTab
        {
            get
            {
                return this.enterSendsTab;
            }

            set
            {
                this.enterSendsTab = value;
            }
        }

        /// <summary>
        /// Gets or sets the font.
        /// </summary>
        public override Font Font
        {
            get
            {
                return base.Font;
            }

            set
            {
                base.Font = value;

                // Pushes the font into the inner editor at once; OnCreateControl and
                // Editor_FontChanged do the same for later changes.
                this.icxEditor.Font = this.Font;
            }
        }

        /// <summary>
        /// Gets or sets the icx message string.
        /// </summary>
        public string IcxMessageString
        {
            get
            {
                // Returns null rather than an empty string when nothing is entered, so bound
                // consumers can tell "no message" apart.
                if (string.IsNullOrEmpty(this.Text))
                {
                    return null;
                }

                // Removes the grouping spaces, e.g. "12 34 56" becomes "123456"; the setter below
                // stores the value as given, spaces included.
                return this.Text.Replace(" ", string.Empty);
            }

            set
            {
                this.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show decode as display text].
        /// </summary>
        public bool ShowDecodeAsDisplayText { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [show decode box].
        /// </summary>
        public bool ShowDecodeBox
        {
            get
            {
                // Visibility wrapper around the read-only decode box; the box keeps being updated
                // by ShowDecodedText whether shown or not.
                return this.textBoxDecoded.Visible;
            }

            set
            {
                this.textBoxDecoded.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show decode tooltip].
        /// </summary>
        public bool ShowDecodeTooltip
        {
            get
            {
                return this.showDecodeTooltip;
            }

            set
            {
                this.showDecodeTooltip = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show history combo].
        /// </summary>
        public bool ShowHistoryCombo
        {
            get
            {
                // IcxEditorKeyDown reads this to decide whether Alt+Up/Down opens the history
                // drop-down or toggles the message popup.
                return this.comboBoxHistory.Visible;
            }

            set
            {
                this.comboBoxHistory.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public override string Text
        {
            get
            {
                // Never returns null: a null EditValue or one whose ToString is empty yields
                // string.Empty, so callers can use Length and Substring without a null check.
                if (this.icxEditor.EditValue == null ||
                    string.IsNullOrEmpty(this.icxEditor.EditValue.ToString()))
                {
                    return string.Empty;
                }
                else
                {
                    return this.icxEditor.EditValue.ToString();
                }
            }

            set
            {
                // IcxMessageString is derived from Text, so both names are announced along with
                // the TextChanged event.
                this.icxEditor.EditValue = value;
                this.RaisePropertyChanged("Text");
                this.RaisePropertyChanged("IcxMessageString");
                this.OnTextChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets the allowed variables regex part.
        /// </summary>
        private string AllowedVariablesRegexPart
        {
            get
            {
                // With AllowAllVariables any bracketed name that starts with a letter and goes on
                // with word characters matches, e.g. "[Speed1]"; only the opening bracket needs
                // escaping for the regex.
                if (this.AllowAllVariables)
                {
                    return string.Format(
                        @"{0}[a-zA-Z]\w*{1}",
                        Regex.Escape("["),
                        Regex.Escape("]"));
                }

                // Returns null when there is neither a wildcard rule nor a named list; callers
                // check for null or empty before building masks from it.
                if (this.AllowedVariables == null ||
                    this.AllowedVariables.Count() <= 0)
                {
                    return null;
                }

                // Each name becomes the escaped literal "[name]" and all are joined with "|", e.g.
                // {"A","B"} gives "\[A]|\[B]"; the alternation is not grouped, so callers wrap it
                // in parentheses where needed.
                return this.AllowedVariables
                        .Select(x => string.Format("[{0}]", x))
                        .Select(Regex.Escape)
                        .Aggregate((left, right) => left + "|" + right);
            }
        }
        #endregion

        #region Public

        /// <summary>
        /// Adds the history.
        /// </summary>
        /// <param name="newItem">The newItem<see cref="HistoryItem"/>.</param>
        public void AddHistory(HistoryItem newItem)
        {
            // Commands are compared with spaces removed, trimmed and upper-cased, so "12 ab" and
            // "12AB" count as the same entry; the loop does not break, so index ends at the last
            // match.
            int index = -1;
            for (int i = 0; i < this.historyItems.Count; i++)
            {
                HistoryItem item = this.historyItems[i];
                if (item != null &&
                    item.Cmd.Replace(" ", string.Empty).Trim().ToUpper() ==
                        newItem.Cmd.Replace(" ", string.Empty).Trim().ToUpper())
                {
                    index = i;
                }
            }

            // Runs at most once because of the break: a match is merged by taking the new Cmd
            // spelling and timestamp, adding the counts (1 + 1 = 2 for a repeat), and moving the
            // entry to the front.
            while (index >= 0)
            {
                HistoryItem item = this.historyItems[index];
                if (item != null)
                {
                    item.Cmd = newItem.Cmd;
                    item.Count += newItem.Count;
                    item.TimeStamp = newItem.TimeStamp;
                }

                this.historyItems.RemoveAt(index);
                this.historyItems.Insert(0, item);
                break;
            }

            // An unknown command goes in at position 0, so the list and the combo are ordered with
            // the latest entry first.
            if (index < 0)
            {
                this.historyItems.Insert(0, newItem);
            }

            // Loops while more than 20 entries remain, each pass removing one entry picked by
            // comparing TimeStamp values with DateTime.Now.
            while (this.historyItems.Count > 20)
            {
                DateTime oldestTime = DateTime.Now;
                int oldestIndex = -1;
                for (int i = 0; i < this.historyItems.Count; i++)
                {
                    HistoryItem item = this.historyItems[i];
                    if (item != null && item.TimeStamp < oldestTime)
                    {
                        oldestIndex = i;
                    }
                }

                if (oldestIndex >= 0)
                {
                    this.historyItems.RemoveAt(oldestIndex);
                }
            }

            // The combo is rebuilt from the whole list rather than patched, so its order always
            // mirrors historyItems.
            this.comboBoxHistory.Properties.Items.Clear();
            this.comboBoxHistory.Properties.Items.AddRange(this.historyItems);

            // Handlers receive the historyItems list instance itself, the same one GetHistoryItems
            // returns.
            this.RaiseHistoryChanged(this.historyItems);
        }

        /// <summary>
        /// The AttachToMessagesAndHelp.
        /// </summary>
        /// <param name="key">The key<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool AttachToMessagesAndHelp(string key)
        {
            // The manager is given MessageStorageAllMessagesLoaded as callback, so this editor is
            // re-enabled when the storage under that key finishes loading.
            if (this.manageMessagesAndHelpStorages.AttachToMessagesAndHelp(
                key,
                this.MessageStorageAllMessagesLoaded))
            {
                // On success the key is kept for every later storage lookup and the grid is bound
                // to that storage's messages; on failure storageKey and the grid binding stay as
                // they were.
                this.storageKey = key;
                this.gridControlMessages.DataSource =
                    ManageMessagesAndHelpStorages.GetMessageAndHelpStorage(key).MessageStorage;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The CaretToEnd.
        /// </summary>
        public void CaretToEnd()
        {
            // Uses Text, which is never null, so an empty editor puts the caret at 0.
            this.icxEditor.SelectionStart = this.Text.Length;
            this.icxEditor.SelectionLength = 0;
        }

        /// <summary>
        /// The CleanUp.
        /// </summary>
        public void CleanUp()
        {
        }

        /// <summary>
        /// The ClearEditorAndMask.
        /// </summary>
        public void ClearEditorAndMask()
        {
            // Runs synchronously on the calling thread, unlike ClearEditorMask; it resets only the
            // mask type, the value and the error text, leaving EditMask and CharacterCasing as
            // they are.
            this.icxEditor.Properties.Mask.MaskType = MaskType.None;
            this.icxEditor.EditValue = string.Empty;
            this.icxEditor.ErrorText = string.Empty;
        }

        /// <summary>
        /// The ClearOverlayRegions.
        /// </summary>
        public void ClearOverlayRegions()
        {
            // The overlay window exists only when useOverlayWindow is set and OnVisibleChanged has
            // created it, so every overlay call is gated on that flag.
            if (this.useOverlayWindow == true)
            {
                this.transparentOverlayWindow.ClearOverlayRegions();
            }
        }

        /// <summary>
        /// The CreateOverlayRegions.
        /// </summary>
        /// <param name="dotted">The dotted<see cref="string"/>.</param>
        public void CreateOverlayRegions(string dotted)
        {
            // Builds one gray region for each fixed character of the Dotted pattern, that is each
            // character other than '.' (free hex position) or ' ', measured in the editor's font.
            Font font = this.icxEditor.Font;
            string mask = dotted;

            List<OverlayRegion> overlayRegions = new List<OverlayRegion>();
            Graphics myGraphics = this.icxEditor.CreateGraphics();

            for (int i = 0; i < mask.Length; i++)
            {
                if (mask[i] != '.' && mask[i] != ' ')
                {
                    OverlayRegion newRegion = new OverlayRegion();
                    // Left and Width come from the widths of two measured prefixes of the pattern,
                    // so each region spans the horizontal space of one fixed character.
                    newRegion.Left = myGraphics.MeasureString(mask.Substring(0, i - 1), font).Width;
                    newRegion.Width = myGraphics.MeasureString(mask.Substring(0, i), font).Width - newRegion.Left;

                    newRegion.Brush = Brushes.Gray;

                    overlayRegions.Add(newRegion);
                }
            }

            // Replaces the overlay's regions in one call with the collected array.
            this.transparentOverlayWindow.CreateOverlayRegions(overlayRegions.ToArray());
        }

        /// <summary>
        /// The CreateOverlayRegions.
        /// </summary>
        /// <param name="regions">The regions<see cref="OverlayRegion[]"/>.</param>
        public void CreateOverlayRegions(OverlayRegion[] regions)
        {
            // Passes caller-built regions straight through; the overlay window must already exist.
            this.transparentOverlayWindow.CreateOverlayRegions(regions);
        }

        /// <summary>
        /// The GetHistoryItems.
        /// </summary>
        /// <returns>The <see cref="List{HistoryItem}"/>.</returns>
        public List<HistoryItem> GetHistoryItems()
        {
            // Returns the live list: changes made through it skip the combo rebuild and the
            // HistoryChanged event that AddHistory and RemoveHistoryItem perform.
            return this.historyItems;
        }

        /// <summary>
        /// The LoadMessagesAndHelp.
        /// </summary>
        /// <param name="messagePath">The messagePath<see cref="string"/>.</param>
        /// <param name="messageFilter">The messageFilter<see cref="string"/>.</param>
        /// <param name="helpPath">The helpPath<see cref="string"/>.</param>
        /// <param name="helpFilter">The helpFilter<see cref="string"/>.</param>
        /// <returns>The <see cref="string"/>.</returns>
        public string LoadMessagesAndHelp(
            string messagePath,
            string messageFilter,
            string helpPath,
            string helpFilter)
        {
            try
            {
                // The manager returns the key under which it keeps this storage; the same key is
                // later passed to GetMessageAndHelpStorage and, on Dispose, used for CleanUp.
                this.storageKey = this.manageMessagesAndHelpStorages.LoadMessagesAndHelp(
                    messagePath,
                    messageFilter,
                    helpPath,
                    helpFilter,
                    this.MessageStorageAllMessagesLoaded);
                this.gridControlMessages.DataSource =
                    ManageMessagesAndHelpStorages.GetMessageAndHelpStorage(this.storageKey).MessageStorage;

                return this.storageKey;
            }
            catch (Exception ex)
            {
                // Any failure while loading or binding is logged and reported to the caller as an
                // empty key rather than thrown.
                Logger.Fatal("Error do load the messages and the associated help! Error-Message: " + ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// The RemoveHistoryItem.
        /// </summary>
        /// <param name="item">The item<see cref="HistoryItem"/>.</param>
        public void RemoveHistoryItem(HistoryItem item)
        {
            // List.Remove uses Equals, which HistoryItem does not override, so only that exact
            // instance is removed; an item not in the list changes nothing, yet the combo is still
            // rebuilt and HistoryChanged still raised.
            this.historyItems.Remove(item);
            this.comboBoxHistory.Properties.Items.Clear();
            this.comboBoxHistory.Properties.Items.AddRange(this.historyItems);

            this.RaiseHistoryChanged(this.historyItems);
        }

        /// <summary>
        /// The TogglePopup.
        /// </summary>
        public void TogglePopup()
        {
            // Used by F3 and Alt+Up/Down; opening goes through ShowPopup, which raises QueryPopUp,
            // so the grid filter is rebuilt from the current text.
            if (this.icxEditor.IsPopupOpen)
            {
                this.icxEditor.ClosePopup();
            }
            else
            {
                this.ShowPopup();
            }
        }

        /// <summary>
        /// The ValidateMessage.
        /// </summary>
        /// <param name="showToolTips">The showToolTips<see cref="bool"/>.</param>
        /// <param name="colorBackground">The colorBackground<see cref="bool"/>.</param>
        /// <param name="reformatText">The reformatText<see cref="bool"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool ValidateMessage(bool showToolTips, bool colorBackground, bool reformatText)
        {
            // Reset first so IcxEditorValidating only sees the error from this run.
            this.lastValidationError = string.Empty;

            string text = this.Text;

            // Handlers may rewrite ea.Text, e.g. put concrete values in place of variables; the
            // checks below use their result, while the mask check further down still uses the raw
            // Text.
            var ea = new ReplaceMessageVariablesEventArgs { Text = text };
            this.RaiseReplaceMessageVariables(ea);

            // With AllowAllVariables any bracketed variable token left over is removed before
            // checking, and the length and parity checks below are skipped.
            text = this.AllowAllVariables ?
                        Regex.Replace(ea.Text, this.AllowedVariablesRegexPart, string.Empty)
                        : ea.Text;
            // Grouping spaces do not count: "12 34" becomes "1234", four characters.
            text = text.Replace(" ", string.Empty);
            // Fewer than two hex characters, such as "" or "A", is rejected.
            if (text.Length < 2 && !this.AllowAllVariables)
            {
                // To short!
                if (colorBackground)
                {
                    this.icxEditor.BackColor = ErrorColor;
                }

                if (showToolTips)
                {
                    this.lastValidationError = "Message too short";
                    // This hint is anchored to the decode box; the other hints use the
                    // controller's location only.
                    this.toolTipController.ShowHint(
                        this.lastValidationError,
                        "Invalid message",
                        this.textBoxDecoded,
                        ToolTipLocation.BottomLeft);
                }

                return false;
            }

            // Each byte is written as two characters, so an odd count such as "123" (three
            // characters) is rejected.
            if (text.Length % 2 != 0 && !this.AllowAllVariables)
            {
                // eroor: odd number of characters!
                if (colorBackground)
                {
                    this.icxEditor.BackColor = ErrorColor;
                }

                if (showToolTips)
                {
                    this.lastValidationError = "Odd number of characters";
                    this.toolTipController.ShowHint(this.lastValidationError, "Invalid message", ToolTipLocation.BottomLeft);
                }

                return false;
            }

            // Lower-case input is upper-cased only when every character is already from the
            // allowed set (hex digits, t/T, x/X and, with AllowWildCard, '*'), so the next test
            // rejects any other character.
            if (Regex.IsMatch(text, $"^[{(this.AllowWildCard ? "\\*" : string.Empty)}0-9a-fA-FtTxX]*$"))
            {
                text = text.ToUpper();
            }

            // Besides the character set, when a mask is installed the raw Text must contain a
            // match for EditMask; after ClearEditorMaskImpl EditMask starts with ".*|", which
            // matches any text.
            if (!Regex.IsMatch(text, $"^[{(this.AllowWildCard ? "\\*" : string.Empty)}0-9A-FTX]*$") ||
                (!string.IsNullOrEmpty(this.icxEditor.Properties.Mask.EditMask) &&
                 !Regex.IsMatch(this.Text, this.icxEditor.Properties.Mask.EditMask)))
            {
                // contains not allowed chars!
                if (colorBackground)
                {
                    this.icxEditor.BackColor = ErrorColor;
                }

                if (showToolTips)
                {
                    this.lastValidationError = "Message contains invalid characters";
                    this.toolTipController.ShowHint(this.lastValidationError, "Invalid message", ToolTipLocation.BottomLeft);
                }

                // Overwrites the tooltip wording, so IcxEditorValidating puts "Message contains
                // invalid variable(s)" into ErrorText while the hint shows "Message contains
                // invalid characters".
                this.lastValidationError = "Message contains invalid variable(s)";
                return false;
            }

            if (reformatText)
            {
                // Upper-cases the raw Text, spaces kept, and writes it back, which raises
                // EditValueChanged.
                this.icxEditor.EditValue = this.Text.ToUpperInvariant();
            }

            // The background is reset on every success, even when colorBackground is false.
            this.icxEditor.BackColor = SystemColors.Window;

            return true;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Defines the MessageType.
        /// </summary>
        internal enum MessageType
        {
            /// <summary>
            /// Defines the ShortIcx.
            /// </summary>
            ShortIcx,

            /// <summary>
            /// Defines the LongIcx.
            /// </summary>
            LongIcx,

            /// <summary>
            /// Defines the Unknown.
            /// </summary>
            Unknown,
        }

        /// <summary>
        /// The GetMessageType.
        /// </summary>
        /// <param name="text">The text<see cref="string"/>.</param>
        /// <param name="taskOut">The taskOut<see cref="string"/>.</param>
        /// <param name="typeOut">The typeOut<see cref="string"/>.</param>
        /// <returns>The <see cref="MessageType"/>.</returns>
        internal MessageType GetMessageType(string text, out string taskOut, out string typeOut)
        {
            // Both outputs are empty unless a ShortIcx or LongIcx result is returned.
            taskOut = string.Empty;
            typeOut = string.Empty;

            text = text.Replace(" ", string.Empty);

            // At least four characters are needed, since the task number is read from positions 2
            // and 3.
            if (text.Length < 4)
            {
                return MessageType.Unknown;
            }

            int icxTaskNumber = -1;
            // Positions 2-3 are read as one hex byte, e.g. "AB1C..." gives 0x1C = 28; TryParse
            // writes 0 on failure, so a pair such as "ZZ" is handled as task 0.
            int.TryParse(text.Substring(2, 2), NumberStyles.HexNumber, null, out icxTaskNumber);
            if (icxTaskNumber >= 0)
            {
                // Tasks below 96 (0x60) and task 144 (0x90) use the short layout; every other
                // value uses the long layout.
                if (icxTaskNumber < 96 || icxTaskNumber == 144)
                {
                    // Short ICx
                    text = Regex.Replace(text, @"\[.*\]", "0000");
                    // A short message must be exactly 16 characters; e.g. "AB1C0000000000FF" gives
                    // task "1C" and type "FF" (positions 14-15).
                    if (text.Length == 16)
                    {
                        taskOut = icxTaskNumber.ToString("X2");
                        typeOut = text.Substring(14, 2);
                        return MessageType.ShortIcx;
                    }

                    return MessageType.Unknown;
                }
                else
                {
                    // Long ICx
                    text = Regex.Replace(text, @"\[.*\]", "00000000");
                    if (text.Length >= 8)
                    {
                        taskOut = icxTaskNumber.ToString("X2");
                        typeOut = text.Substring(6, 2);
                        return MessageType.LongIcx;
                    }

                    return MessageType.Unknown;
                }
            }

            return MessageType.Unknown;
        }

        /// <summary>
        /// The Dispose.
        /// </summary>
        /// <param name="disposing">The disposing<see cref="bool"/>.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed members (the component container and the overlay window) are only released
            // when disposing is true.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                    this.components = null;
                }

                if (this.transparentOverlayWindow != null)
                {
                    this.transparentOverlayWindow.Dispose();
                    this.transparentOverlayWindow = null;
                }
            }

            // The storage CleanUp runs on both paths, including finalization with disposing false,
            // and before the base class is disposed.
            if (!string.IsNullOrEmpty(this.storageKey))
            {
                ManageMessagesAndHelpStorages.GetMessageAndHelpStorage(this.storageKey).CleanUp();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The OnCreateControl.
        /// </summary>
        protected override void OnCreateControl()
        {
            // The base call comes first so that the child controls exist before fonts and sizes
            // are copied.
            base.OnCreateControl();

            this.icxEditor.Font = this.Font;
            // The combo is switched to a standard text style while its font and width are set,
            // then back to a non-editable drop-down; width equal to height makes it a square
            // button beside the editor.
            this.comboBoxHistory.Properties.TextEditStyle = TextEditStyles.Standard;
            this.comboBoxHistory.Font = this.Font;
            this.comboBoxHistory.Width = this.comboBoxHistory.Height;
            this.comboBoxHistory.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            this.textBoxDecoded.Font = SystemFonts.DefaultFont;

            // If the bound storage is still loading, the editor shows a placeholder and is
            // disabled; MessageStorageAllMessagesLoaded clears the text and enables it again.
            if (!string.IsNullOrEmpty(this.storageKey) &&
                !ManageMessagesAndHelpStorages.GetMessageAndHelpStorage(this.storageKey).MessagesAndHelpLoaded)
            {
                this.icxEditor.Text = "Messages loading ...";
                this.icxEditor.Enabled = false;
            }
        }

        /// <summary>
        /// The OnEditorValidated.
        /// </summary>
        /// <param name="e">The e<see cref="EventArgs"/>.</param>
        protected virtual void OnEditorValidated(EventArgs e)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the test and the call cannot leave a null to invoke.
            EventHandler<EventArgs> handler = this.EditorValidated;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// The OnMove.
        /// </summary>
        /// <param name="e">The e<see cref="EventArgs"/>.</param>
        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);
            // Keeps the overlay aligned with the text area when this control moves; resizing and
            // the parent form's Move/SizeChanged do the same.
            if (this.useOverlayWindow)
            {
                this.AdjustOverlayForm();
            }
        }

        /// <summary>
        /// The OnPropertyChanged.
        /// </summary>
        /// <param name="e">The e<see cref="PropertyChangedEventArgs"/>.</param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// The OnSizeChanged.
        /// </summary>
        /// <param name="e">The e<see cref="EventArgs"/>.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (this.useOverlayWindow)
            {
                this.AdjustOverlayForm();
            }
        }

        /// <summary>
        /// The OnVisibleChanged.
        /// </summary>
        /// <param name="e">The e<see cref="EventArgs"/>.</param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // The overlay is created only once, the first time the control becomes visible with
            // the flag set; the control must be on a form by then, since ParentForm's events are
            // subscribed here.
            if (this.useOverlayWindow && this.Visible && this.transparentOverlayWindow == null)
            {
                this.transparentOverlayWindow = new FormTransparent();
                this.ParentForm.Move += this.ParentForm_Move;
                this.ParentForm.SizeChanged += this.ParentForm_SizeChanged;

                // With white as the transparency key, every white pixel of the overlay is
                // see-through, so only the gray regions painted on it cover the editor.
                this.transparentOverlayWindow.TransparencyKey = Color.White;

                this.transparentOverlayWindow.Show(this);
            }
        }

        /// <summary>
        /// Raises the property changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void RaisePropertyChanged(string propertyName)
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The AcceptSelectedMessage.
        /// </summary>
        private void AcceptSelectedMessage()
        {
            // Set only when a grid row was focused in the open popup; then the typed text is not
            // validated and EnterPressed is not raised.
            bool accepted = false;

            if (this.icxEditor.IsPopupOpen)
            {
                // A negative handle, such as the int.MinValue set by IcxEditorClosed, means no
                // data row is chosen and nothing is loaded.
                int focusedRowHandle = this.gridViewMessages.FocusedRowHandle;
                if (focusedRowHandle >= 0)
                {
                    if (this.gridViewMessages.GetRow(focusedRowHandle) is MessageDefinition r)
                    {
                        // The old value is cleared before the new mask is installed so that text
                        // typed for another message is not forced into it.
                        this.icxEditor.EditValue = string.Empty;

                        string originalDotted = r.Dotted;
                        var dotted = originalDotted;
                        // A regex mask is needed whenever wildcards or variables are allowed;
                        // plain definitions use the simpler MaskType.Regular.
                        if (this.AllowWildCard || (this.AllowedVariables != null &&
                                                   this.AllowedVariables.Count() > 0) ||
                            this.AllowAllVariables)
                        {
                            this.icxEditor.Properties.Mask.MaskType = MaskType.RegEx;

                            string variablesPart = this.AllowedVariablesRegexPart;
                            if (!string.IsNullOrEmpty(variablesPart))
                            {
                                // Order matters: groups of eight or four dots after a space may
                                // alternatively be a variable token, and ".*" becomes any run of
                                // hex/T/X characters or tokens; the dots these replacements keep
                                // are turned into character classes by the next step.
                                dotted = dotted
                                    .Replace(" ........", string.Format(" ((........)|({0}))", variablesPart))
                                    .Replace(" ....", string.Format(" ((....)|({0}))", variablesPart))
                                    .Replace(".*", string.Format(
                                        "(([{1}0-9a-fA-FxXtT]|{0})*)",
                                        variablesPart,
                                        this.AllowWildCard ? "\\*" : string.Empty));
                            }
                        }
                        else
                        {
                            this.icxEditor.Properties.Mask.MaskType = MaskType.Regular;
                        }

                        try
                        {
                            // Every remaining '.' becomes one character class, e.g. ".." becomes
                            // two [0-9a-fA-FxXtT] classes, plus '*' when AllowWildCard is set.
                            dotted = dotted.Replace(".", string.Format("[{0}0-9a-fA-FxXtT]", this.AllowWildCard ? "\\*" : string.Empty));
                            this.icxEditor.Properties.Mask.EditMask = dotted;
                            this.icxEditor.Properties.Mask.IgnoreMaskBlank = false;

                            this.icxEditor.Properties.CharacterCasing = CharacterCasing.Upper;
                            // A non-empty MaskPreset prefills the editor; when positions 2-3 read
                            // as hex are below 16 a '0' is inserted after position 1, e.g.
                            // "120A34" ("0A" = 10) becomes "1200A34".
                            if (r.MaskPreset.Length > 0)
                            {
                                var mask = r.MaskPreset;

                                if (int.Parse(r.MaskPreset.Substring(2, 2), NumberStyles.AllowHexSpecifier) < 16)
                                {
                                    mask = mask.Substring(0, 2) + "0" + mask.Substring(2);
                                }

                                this.icxEditor.EditValue = mask;
                            }

                            this.icxEditor.SelectionLength = 0;
                            // The mask placeholder is '-', so the caret lands on the first
                            // position still to be filled.
                            int firstMarker = this.Text.IndexOf(this.icxEditor.Properties.Mask.PlaceHolder);
                            if (firstMarker >= 0)
                            {
                                this.icxEditor.SelectionStart = firstMarker;
                            }

                            // The overlay is built from the unmodified Dotted pattern, not from
                            // the regex made out of it.
                            if (this.useOverlayWindow)
                            {
                                this.CreateOverlayRegions(originalDotted);
                            }
                        }
                        catch
                        {
                        }
                    }

                    accepted = true;
                }

                // The popup closes whenever it was open, even if no row was focused.
                this.icxEditor.ClosePopup();
            }

            try
            {
                string text = this.Text;

                // Re-maps the caret so it keeps its place among the hex characters after the
                // displayed spacing follows the matched definition's Dotted layout.
                if (this.currentMessageMatch != null && text.Length > 0)
                {
                    int position = this.icxEditor.SelectionStart;
                    int posOffset = (text[Math.Max(position - 1, 0)] == ' ') ? 1 : 0;

                    // Converts the caret to an index without spaces: in "12 34 56" with the caret
                    // at 5, the prefix "12 34" holds one space, so position becomes 4.
                    int missingSpaces = text.Substring(0, position).Length - text.Substring(0, position).Replace(" ", string.Empty).Length;
                    position -= missingSpaces;
                    int offset = 0;
                    int unspacedPosition = 0;
                    string posDebugText = text.Replace(" ", string.Empty);
                    // Counts the spaces in Dotted that lie before that unspaced index: for ".. ..
                    // .." and position 4 only the space at index 2 qualifies, so offset is 1 and
                    // the caret goes back to 5.
                    for (int i = 0; i < this.currentMessageMatch.Dotted.Length; i++)
                    {
                        if (this.currentMessageMatch.Dotted[i] == ' ')
                        {
                            posDebugText = posDebugText.Insert(i, " ");

                            if (unspacedPosition < position)
                            {
                                offset++;
                            }
                        }
                        else
                        {
                            unspacedPosition++;
                        }
                    }

                    this.icxEditor.SelectionStart = position + offset;
                    // When the caret lands on a space and the original caret stood just after a
                    // space, it is moved one step on past it.
                    if (text[Math.Min(this.icxEditor.SelectionStart, text.Length - 1)] == ' ')
                    {
                        this.icxEditor.SelectionStart += posOffset;
                    }

                    this.icxEditor.SelectionLength = 0;
                }

            }
            catch
            {
            }

            // Typed text (no row accepted) that validates, with hint and red background on
            // failure, has its mask stripped while keeping the text, and then EnterPressed is
            // raised.
            if (!accepted && this.ValidateMessage(true, true, false))
            {
                this.ClearEditorMask(false);
                this.RaiseEnterPressed();
                this.AddParametersToHistory();
            }
        }

        /// <summary>
        /// The AddParametersToHistory.
        /// </summary>
        private void AddParametersToHistory()
        {
        }

        /// <summary>
        /// The AdjustOverlayForm.
        /// </summary>
        private void AdjustOverlayForm()
        {
            try
            {
                // Positions the overlay in screen coordinates exactly over the mask box's display
                // area; offset 0 means no inset.
                if (this.ParentForm != null)
                {
                    int offset = 0;
                    Point point = this.icxEditor.MaskBox.PointToScreen(this.icxEditor.MaskBox.DisplayRectangle.Location);
                    this.transparentOverlayWindow.Left = point.X + offset;
                    this.transparentOverlayWindow.Top = point.Y + offset;
                    this.transparentOverlayWindow.Width = this.icxEditor.MaskBox.DisplayRectangle.Width - 2 * offset;

                    this.transparentOverlayWindow.Height = this.icxEditor.MaskBox.DisplayRectangle.Height - 2 * offset;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The ClearEditorMask.
        /// </summary>
        /// <param name="clearText">The clearText<see cref="bool"/>.</param>
        private void ClearEditorMask(bool clearText)
        {
            // Nothing to undo when no mask is installed; this also avoids starting a thread for
            // every Escape or Delete.
            if (this.icxEditor.Properties.Mask.MaskType == MaskType.None)
            {
                return;
            }

            // The worker only marshals ClearEditorMaskImpl back to the UI thread with Invoke, so
            // the reset runs once the UI thread returns to its message loop, after the current key
            // or edit handler has finished.
            var t = new Thread(this.ClearEditorMaskImpl);
            t.Start(new object[] { clearText });
        }

        /// <summary>
        /// The ClearEditorMaskImpl.
        /// </summary>
        /// <param name="parameters">The parameters<see cref="object"/>.</param>
        private void ClearEditorMaskImpl(object parameters)
        {
            // Called first on the worker thread: it re-enters itself through Invoke on the UI
            // thread, where InvokeRequired is false and the code below runs.
            if (this.icxEditor.InvokeRequired && this.icxEditor.IsHandleCreated)
            {
                try
                {
                    this.icxEditor.Invoke((MethodInvoker)delegate()
                    {
                        this.ClearEditorMaskImpl(parameters);
                    });
                }
                catch (InvalidOperationException)
                {
                    // ignore => can happen while shutting down!
                    if (this.icxEditor.IsHandleCreated)
                    {
                        throw;
                    }
                }

                return;
            }

            if (!this.icxEditor.IsHandleCreated)
            {
                return;
            }

            // The flag comes packed in an object array because it is passed through the Thread
            // start parameter.
            bool clearText = (bool)((object[])parameters)[0];
            string oldText = this.Text;
            int oldPosition = this.icxEditor.SelectionStart;

            if (this.useOverlayWindow)
            {
                this.ClearOverlayRegions();
            }

            // Turns the mask off and leaves EditMask as ".*|" plus the allowed variables pattern,
            // so ValidateMessage's mask test no longer restricts the text.
            this.icxEditor.Properties.Mask.IgnoreMaskBlank = true;
            this.icxEditor.Properties.Mask.MaskType = MaskType.None;
            this.icxEditor.Properties.Mask.EditMask = string.Format(".*|{0}", this.AllowedVariablesRegexPart);
            this.icxEditor.Properties.CharacterCasing = CharacterCasing.Normal;
            // int.MinValue unfocuses the grid row, so a later accept does not load the previous
            // row again.
            this.gridViewMessages.FocusedRowHandle = int.MinValue;

            if (clearText)
            {
                this.icxEditor.EditValue = string.Empty;
            }
            else
            {
                try
                {
                    // Mask placeholders that were never filled are written as '0', e.g. "AB 1- --"
                    // becomes "AB 10 00"; the caret is then moved back by the number of '-'
                    // counted before it.
                    this.icxEditor.EditValue = oldText.Replace("-", "0");
                    int missingDots = this.Text.Substring(0, this.icxEditor.SelectionStart).Length - this.Text.Substring(0, this.icxEditor.SelectionStart).Replace("-", string.Empty).Length;
                    this.icxEditor.EditValue = this.Text.Replace("-", string.Empty);
                    this.icxEditor.SelectionStart = oldPosition - missingDots;
                    this.icxEditor.SelectionLength = 0;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The ComboBoxHistoryCloseUp.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="CloseUpEventArgs"/>.</param>
        private void ComboBoxHistoryCloseUp(System.Object sender, DevExpress.XtraEditors.Controls.CloseUpEventArgs e)
        {
            // Only an accepted close copies a command; in that case focus returns to the editor
            // with the caret at the end, even if the value is not a HistoryItem.
            if (e.AcceptValue)
            {
                var item = e.Value as HistoryItem;
                if (item != null)
                {
                    // Setting EditValue goes through IcxEditorEditValueChanged, so the decode box
                    // and events update as for typed input.
                    this.icxEditor.EditValue = item.Cmd;
                }

                this.icxEditor.Focus();
                this.CaretToEnd();
            }
        }

        /// <summary>
        /// The Editor_FontChanged.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="EventArgs"/>.</param>
        private void Editor_FontChanged(object sender, EventArgs e)
        {
            // Keeps the inner editor and history combo in step with the user control's font.
            this.icxEditor.Font = this.Font;
            this.comboBoxHistory.Font = this.Font;
        }

        /// <summary>
        /// The GetDecodedText.
        /// </summary>
        /// <param name="icx">The icx<see cref="MessageDefinition"/>.</param>
        /// <returns>The <see cref="string"/>.</returns>
        private string GetDecodedText(MessageDefinition icx)
        {
            if (icx != null)
            {
                // Decodes the current Text with the given definition; the parameter description
                // out value is not used.
                string decoded = MessageDefinition.DecodeData(
                    this.Text ?? this.Text,
                    out _,
                    icx,
                    false);
                // DecodedText keeps the raw decode result, which may be null or blank, while the
                // return value below falls back to the hex Text.
                this.DecodedText = decoded;

                if (decoded == null || string.IsNullOrEmpty(decoded.Trim()))
                {
                    decoded = this.Text;
                }

                return decoded;
            }
            else
            {
                // No definition clears DecodedText and returns null, which ShowDecodedText treats
                // as "hide box text and hint".
                this.DecodedText = null;
                return null;
            }
        }

        /// <summary>
        /// The GridViewMessagesDoubleClick.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="EventArgs"/>.</param>
        private void GridViewMessagesDoubleClick(object sender, EventArgs e)
        {
            // Hit-tests the cursor position so that double-clicks on headers or empty grid space
            // do not accept a message.
            GridHitInfo info = this.gridViewMessages.CalcHitInfo(this.gridControlMessages.PointToClient(Cursor.Position));
            if (info.InRow)
            {
                this.AcceptSelectedMessage();
            }
        }

        /// <summary>
        /// The GridViewMessagesFocusedRowChanged.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="FocusedRowChangedEventArgs"/>.</param>
        private void GridViewMessagesFocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // Help is only looked up when a storage is bound and has finished loading.
            if (string.IsNullOrEmpty(this.storageKey))
            {
                return;
            }

            if (ManageMessagesAndHelpStorages.GetMessageAndHelpStorage(this.storageKey) == null)
            {
                return;
            }

            if (ManageMessagesAndHelpStorages.GetMessageAndHelpStorage(this.storageKey).
                LoadMessagesAndHelpInProgress)
            {
                return; // HTMLHelp laden (wenn im Thread) im Fehlerfall problematisch (Objekt schon freigegeben!)
            }

            if (e.FocusedRowHandle >= 0)
            {
                // Help is fetched on a background thread so reading the document does not block
                // row navigation; IsBackground keeps these threads from holding the process open.
                Thread t = new Thread(this.ShowHelpAsyncThread) { IsBackground = true };
                t.Start(new object[] { e.FocusedRowHandle });
            }
        }

        /// <summary>
        /// The GridViewMessagesKeyDown.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="KeyEventArgs"/>.</param>
        private void GridViewMessagesKeyDown(object sender, KeyEventArgs e)
        {
            // Return inside the grid accepts the focused row as the new message mask.
            if (e.KeyCode == Keys.Return)
            {
                this.AcceptSelectedMessage();
            }
        }

        /// <summary>
        /// The GridViewMessagesMouseWheel.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="MouseEventArgs"/>.</param>
        private void GridViewMessagesMouseWheel(object sender, MouseEventArgs e)
        {
            // Gives the grid view keyboard focus, so keys such as Return then reach
            // GridViewMessagesKeyDown.
            this.gridViewMessages.Focus();
        }

        /// <summary>
        /// Handles the PreviewKeyDown event of the icxEditor control.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="PreviewKeyDownEventArgs"/>.</param>
        private void IcxEditorPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // True when this control is used as an in-place editor inside a DevExpress grid, which
            // changes how Escape and arrow keys are handled.
            bool inGrid = this.Parent is DevExpress.XtraGrid.GridControl;

            if (e.KeyCode == Keys.Tab || e.KeyCode == Keys.Return)
            {
                // Tab and Return accept the focused popup row, or validate typed text, before the
                // key moves focus on.
                this.AcceptSelectedMessage();

                if (inGrid)
                {
                    // Inside a host grid an Escape keystroke is queued to the grid after
                    // accepting.
                    SendKeys.Send("{ESC}");
                }

                // Cycling EditValue through "1" and "0" back to the old value makes the edit value
                // change even though it ends up equal, so change handlers and bindings run again.
                object oldValue = this.icxEditor.EditValue;
                this.icxEditor.EditValue = "1";
                this.icxEditor.EditValue = "0";
                this.icxEditor.EditValue = oldValue;
            }

            if (inGrid && e.Modifiers == Keys.None)
            {
                switch (e.KeyCode)
                {
                    // Inside a host grid, plain Up and Down hand focus back to the grid and resend
                    // the key, so the grid moves rows instead of the editor keeping the key.
                    case Keys.Up:
                        {
                            this.Parent.Focus();
                            SendKeys.Send("{UP}");
                            return;
                        }

                    case Keys.Escape:
                        {
                            // Escape inside a host grid only returns focus to the grid.
                            this.Parent.Focus();
                            return;
                        }
                        
                    case Keys.Down:
                        {
                            this.Parent.Focus();
                            SendKeys.Send("{DOWN}");
                            return;
                        }
                }
            }
        }

        /// <summary>
        /// The IcxEditorPropertiesFormatEditValue.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="ConvertEditValueEventArgs"/>.</param>
        private void IcxEditorPropertiesFormatEditValue(object sender, ConvertEditValueEventArgs e)
        {
            // Formatting of the edit value is used as a hook to realign the overlay with the text
            // area.
            if (this.useOverlayWindow)
            {
                this.AdjustOverlayForm();
            }
        }

        /// <summary>
        /// The IcxEditorValidated.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="EventArgs"/>.</param>
        private void IcxEditorValidated(object sender, EventArgs e)
        {
            // Relays the inner editor's Validated event as EditorValidated, the control's default
            // event.
            this.OnEditorValidated(EventArgs.Empty);
        }

        /// <summary>
        /// Handles the Validating event of the icxEditor control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private void IcxEditorValidating(object sender, CancelEventArgs e)
        {
            // Validates quietly (no hint, no coloring, no reformatting) and blocks leaving the
            // editor while the message is invalid.
            if (this.AutoValidateMessage)
            {
                if (this.ValidateMessage(false, false, false))
                {
                    this.icxEditor.ErrorText = string.Empty;
                    e.Cancel = false;
                }
                else
                {
                    // With showToolTips false the short and odd-length checks leave
                    // lastValidationError empty, so those cases show "Invalid Message"; invalid
                    // characters show "Message contains invalid variable(s)".
                    this.icxEditor.ErrorText = this.lastValidationError != string.Empty ? this.lastValidationError : "Invalid Message";
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// The IcxEditorClosed.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="ClosedEventArgs"/>.</param>
        private void IcxEditorClosed(object sender, ClosedEventArgs e)
        {
            // Clearing the focused row on close means IcxEditorPopup starts from row 0 next time
            // and a later accept does not reuse the old row.
            this.gridViewMessages.FocusedRowHandle = int.MinValue;
        }

        /// <summary>
        /// The IcxCustomDisplayText.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="CustomDisplayTextEventArgs"/>.</param>
        private void IcxEditorCustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            // Changes only what is displayed: EditValue keeps the raw hex while the decoded text
            // is shown in its place.
            if (this.ShowDecodeAsDisplayText)
            {
                string text = e.DisplayText;
                if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(this.storageKey))
                {
                    // Also refreshes currentMessageMatch, which AcceptSelectedMessage uses for
                    // caret mapping.
                    this.currentMessageMatch = MessageDefinitionList.GetMatchingMessage(
                        text,
                        ManageMessagesAndHelpStorages.GetMessageAndHelpStorage(this.storageKey).MessageStorage,
                        this.AllowWildCard);
                }
                else
                {
                    this.currentMessageMatch = null;
                }

                if (this.currentMessageMatch != null)
                {
                    string parameterDescription;
                    string decodedText = MessageDefinition.DecodeData(
                        text,
                        out parameterDescription,
                        this.currentMessageMatch,
                        false);
                    // A blank decode falls back to the raw text so the editor never displays an
                    // empty string for a non-empty value.
                    if (decodedText == null || string.IsNullOrEmpty(decodedText.Trim()))
                    {
                        decodedText = text;
                    }

                    e.DisplayText = decodedText;
                }
            }
        }

        /// <summary>
        /// The IcxEditorEditValueChanged.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="EventArgs"/>.</param>
        private void IcxEditorEditValueChanged(object sender, EventArgs e)
        {
            // An emptied editor also drops its mask and any leftover text, deferred through
            // ClearEditorMask.
            if (this.Text.Length == 0)
            {
                this.ClearEditorMask(true);
            }

            string decodeFor = this.Text;

            // Any edit unfocuses the popup row, so a row is only accepted after the user picks one
            // again.
            this.gridViewMessages.FocusedRowHandle = int.MinValue;
            if (!string.IsNullOrEmpty(decodeFor) && !string.IsNullOrEmpty(this.storageKey))
            {
                // The typed text is matched against the bound storage before decoding; with no
                // text or no storage the match is cleared.
                this.currentMessageMatch = MessageDefinitionList.GetMatchingMessage(
                    decodeFor,
                    ManageMessagesAndHelpStorages.GetMessageAndHelpStorage(this.storageKey).MessageStorage,
                    this.AllowWildCard);
            }
            else
            {
                this.currentMessageMatch = null;
            }

            // Decoding runs before the events below so handlers already see the new DecodedText.
            this.ShowDecodedText(this.currentMessageMatch);

            this.RaiseEditValueChanged();

            this.RaisePropertyChanged("Text");
            this.RaisePropertyChanged("IcxMessageString");
            this.OnTextChanged(EventArgs.Empty);
        }

        /// <summary>
        /// The IcxEditorKeyDown.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="KeyEventArgs"/>.</param>
        private void IcxEditorKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                    {
                        // Alt+Up/Down opens the history drop-down when it is visible, otherwise it
                        // opens or closes the message popup.
                        if (ModifierKeys.HasFlag(Keys.Alt))
                        {
                            if (this.ShowHistoryCombo)
                            {
                                this.comboBoxHistory.ShowPopup();
                                this.comboBoxHistory.Focus();
                                e.Handled = true;
                            }
                            else
                            {
                                this.TogglePopup();
                                e.Handled = true;
                            }
                        }

                        break;
                    }

                case Keys.F3:
                    {
                        this.TogglePopup();
                        break;
                    }

                case Keys.Return:
                    {
                        // With EnterSendsTab, Return also queues a Tab keystroke, which moves
                        // focus on in tab order.
                        if (this.EnterSendsTab)
                        {
                            SendKeys.Send("{Tab}");
                        }

                        break;
                    }

                case Keys.Back:
                case Keys.Delete:
                    {
                        string text = this.Text;
                        // When nothing is left, or the whole text is selected so the key will
                        // erase it, the mask and the text are both cleared.
                        if (text.Length == 0 || text.Length == this.icxEditor.SelectionLength)
                        {
                            this.ClearEditorMask(true);
                        }

                        break;
                    }

                case Keys.Escape:
                    {
                        // Escape drops the mask but keeps the text, with unfilled placeholders
                        // turned into '0'.
                        this.ClearEditorMask(false);
                        break;
                    }
                    case Keys.Tab:
                    {
                        // not handled in Editor
                        break;
                    }
            }

            // Keys the switch did not handle are passed on to this control's own KeyDown, so hosts
            // can react to them.
            if (!e.Handled)
            {
                this.OnKeyDown(e);

                if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                {
                    e.Handled = true; // Suppress focus change on cursor up/down
                }
            }
        }

        /// <summary>
        /// The IcxEditorKeyUp.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="KeyEventArgs"/>.</param>
        private void IcxEditorKeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// The IcxEditorLeave.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="EventArgs"/>.</param>
        private void IcxEditorLeave(object sender, EventArgs e)
        {
            // Leaving the editor counts as accepting: a focused popup row is loaded, otherwise
            // typed text is validated and EnterPressed may be raised.
            this.AcceptSelectedMessage();

            object oldValue = this.icxEditor.EditValue;
            // Cycling the value through "0" and "1" back to the old value makes the edit value
            // change again, so change handlers and bindings run on leave.
            this.icxEditor.EditValue = "0";
            this.icxEditor.EditValue = "1";
            this.icxEditor.EditValue = oldValue;
        }

        /// <summary>
        /// Handles the Popup event of the icxEditor control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void IcxEditorPopup(object sender, EventArgs e)
        {
            int focusedRowHandle = this.gridViewMessages.FocusedRowHandle;
            // With no row focused the first row is taken, but only for help display; the grid's
            // own focused row stays unchanged.
            if (focusedRowHandle == int.MinValue && this.gridViewMessages.RowCount > 0)
            {
                focusedRowHandle = 0;
            }

            // Calls the focus handler directly so the help pane shows content as soon as the popup
            // opens, without a real focus change.
            this.GridViewMessagesFocusedRowChanged(
                this.gridViewMessages,
                new FocusedRowChangedEventArgs(int.MinValue, focusedRowHandle));

            this.gridViewMessages.Focus();
        }

        /// <summary>
        /// The IcxEditorQueryPopUp.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="CancelEventArgs"/>.</param>
        private void IcxEditorQueryPopUp(object sender, CancelEventArgs e)
        {
            // The filter is rebuilt from the current text before the popup is shown, so the grid
            // lists only messages related to it.
            this.SetPopupFilter();
        }

        /// <summary>
        /// The InitializeComponent.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.icxEditor = new DevExpress.XtraEditors.PopupContainerEdit();
            this.popupContainerControl = new DevExpress.XtraEditors.PopupContainerControl();
            this.gridControlMessages = new DevExpress.XtraGrid.GridControl();
            this.gridViewMessages = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn3 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn4 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            this.textBoxDecoded = new System.Windows.Forms.TextBox();
            this.comboBoxHistory = new DevExpress.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.icxEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupContainerControl)).BeginInit();
            this.popupContainerControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlMessages)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewMessages)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxHistory.Properties)).BeginInit();
            this.SuspendLayout();

            // icxEditor
            this.icxEditor.Dock = System.Windows.Forms.DockStyle.Top;
            this.icxEditor.Location = new System.Drawing.Point(0, 21);
            this.icxEditor.Name = "icxEditor";
            this.icxEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton()});
            this.icxEditor.Properties.Mask.PlaceHolder = '-';
            this.icxEditor.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.icxEditor.Properties.PopupControl = this.popupContainerControl;
            this.icxEditor.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            this.icxEditor.Properties.ValidateOnEnterKey = true;
            this.icxEditor.Properties.FormatEditValue += new DevExpress.XtraEditors.Controls.ConvertEditValueEventHandler(this.IcxEditorPropertiesFormatEditValue);
            this.icxEditor.Size = new System.Drawing.Size(774, 20);
            this.icxEditor.TabIndex = 0;
            this.icxEditor.ToolTipController = this.toolTipController;
            this.icxEditor.Popup += new System.EventHandler(this.IcxEditorPopup);
            this.icxEditor.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.IcxEditorQueryPopUp);
            this.icxEditor.Closed += new DevExpress.XtraEditors.Controls.ClosedEventHandler(this.IcxEditorClosed);
            this.icxEditor.EditValueChanged += new System.EventHandler(this.IcxEditorEditValueChanged);
            this.icxEditor.CustomDisplayText += new DevExpress.XtraEditors.Controls.CustomDisplayTextEventHandler(this.IcxEditorCustomDisplayText);
            this.icxEditor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.IcxEditorKeyDown);
            this.icxEditor.KeyUp += new System.Windows.Forms.KeyEventHandler(this.IcxEditorKeyUp);
            this.icxEditor.Leave += new System.EventHandler(this.IcxEditorLeave);
            this.icxEditor.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.IcxEditorPreviewKeyDown);
            this.icxEditor.Validating += new System.ComponentModel.CancelEventHandler(this.IcxEditorValidating);
            this.icxEditor.Validated += new System.EventHandler(this.IcxEditorValidated);

            // popupContainerControl
            this.popupContainerControl.Controls.Add(this.gridControlMessages);
            this.popupContainerControl.Controls.Add(this.webBrowser);
            this.popupContainerControl.Location = new System.Drawing.Point(25, 51);
            this.popupContainerControl.Name = "popupContainerControl";
            this.popupContainerControl.Size = new System.Drawing.Size(705, 340);
            this.popupContainerControl.TabIndex = 1;

            // gridControlMessages
            this.gridControlMessages.Dock = System.Windows.Forms.DockStyle.Top;
            this.gridControlMessages.Location = new System.Drawing.Point(0, 0);
            this.gridControlMessages.MainView = this.gridViewMessages;
            this.gridControlMessages.Name = "gridControlMessages";
            this.gridControlMessages.Size = new System.Drawing.Size(705, 178);
            this.gridControlMessages.TabIndex = 4;
            this.gridControlMessages.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
                this.gridViewMessages});

            // gridViewMessages
            this.gridViewMessages.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
                this.gridColumn1,
                this.gridColumn2,
                this.gridColumn3,
                this.gridColumn4});
            this.gridViewMessages.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.gridViewMessages.GridControl = this.gridControlMessages;
            this.gridViewMessages.Name = "gridViewMessages";
            this.gridViewMessages.OptionsBehavior.Editable = false;
            this.gridViewMessages.OptionsDetail.AllowZoomDetail = false;
            this.gridViewMessages.OptionsDetail.EnableMasterViewMode = false;
            this.gridViewMessages.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridViewMessages.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gridViewMessages.OptionsView.ShowGroupPanel = false;
            this.gridViewMessages.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.GridViewMessagesFocusedRowChanged);
            this.gridViewMessages.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GridViewMessagesKeyDown);
            this.gridViewMessages.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.GridViewMessagesMouseWheel);
            this.gridViewMessages.DoubleClick += new System.EventHandler(this.GridViewMessagesDoubleClick);

            // gridColumn1
            this.gridColumn1.Caption = "Name";
            this.gridColumn1.FieldName = "Name";
            this.gridColumn1.Name = "gridColumn1";
            this.gridColumn1.Visible = true;
            this.gridColumn1.VisibleIndex = 0;
            this.gridColumn1.Width = 282;

            // gridColumn2
            this.gridColumn2.Caption = "TT";
            this.gridColumn2.FieldName = "TaskType";
            this.gridColumn2.Name = "gridColumn2";
            this.gridColumn2.Width = 35;

            // gridColumn3
            this.gridColumn3.Caption = "Dotted";
            this.gridColumn3.FieldName = "Dotted";
            this.gridColumn3.Name = "gridColumn3";
            this.gridColumn3.Visible = true;
            this.gridColumn3.VisibleIndex = 1;
            this.gridColumn3.Width = 282;

            // gridColumn4
            this.gridColumn4.Caption = "Direction";
            this.gridColumn4.FieldName = "Direction";
            this.gridColumn4.Name = "gridColumn4";
            this.gridColumn4.Visible = true;
            this.gridColumn4.VisibleIndex = 2;

            // webBrowser
            this.webBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.webBrowser.Location = new System.Drawing.Point(0, 184);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(705, 156);
            this.webBrowser.TabIndex = 3;
            this.webBrowser.TabStop = false;

            // toolTipController
            this.toolTipController.Appearance.BackColor = System.Drawing.Color.FromArgb(192, 255, 255);
            this.toolTipController.Appearance.BackColor2 = System.Drawing.Color.FromArgb(192, 192, 255);
            this.toolTipController.Appearance.Options.UseBackColor = true;
            this.toolTipController.ToolTipLocation = DevExpress.Utils.ToolTipLocation.TopRight;

            // textBoxDecoded
            this.textBoxDecoded.BackColor = System.Drawing.Color.Gainsboro;
            this.textBoxDecoded.Dock = System.Windows.Forms.DockStyle.Top;
            this.textBoxDecoded.ForeColor = System.Drawing.Color.Black;
            this.textBoxDecoded.Location = new System.Drawing.Point(0, 0);
            this.textBoxDecoded.Name = "textBoxDecoded";
            this.textBoxDecoded.ReadOnly = true;
            this.textBoxDecoded.Size = new System.Drawing.Size(799, 21);
            this.textBoxDecoded.TabIndex = 2;
            this.textBoxDecoded.TabStop = false;
            this.textBoxDecoded.Text = "---";

            // comboBoxHistory
            this.comboBoxHistory.Dock = System.Windows.Forms.DockStyle.Right;
            this.comboBoxHistory.Location = new System.Drawing.Point(774, 21);
            this.comboBoxHistory.Name = "comboBoxHistory";
            this.comboBoxHistory.Properties.Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxHistory.Properties.Appearance.Options.UseFont = true;
            this.comboBoxHistory.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxHistory.Properties.PopupSizeable = true;
            this.comboBoxHistory.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxHistory.Properties.ValidateOnEnterKey = true;
            this.comboBoxHistory.Size = new System.Drawing.Size(25, 18);
            this.comboBoxHistory.TabIndex = 3;
            this.comboBoxHistory.CloseUp += new DevExpress.XtraEditors.Controls.CloseUpEventHandler(this.ComboBoxHistoryCloseUp);

            // Editor
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.icxEditor);
            this.Controls.Add(this.popupContainerControl);
            this.Controls.Add(this.comboBoxHistory);
            this.Controls.Add(this.textBoxDecoded);
            this.Name = "Editor";
            this.Size = new System.Drawing.Size(799, 486);
            this.FontChanged += new System.EventHandler(this.Editor_FontChanged);
            ((System.ComponentModel.ISupportInitialize)(this.icxEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupContainerControl)).EndInit();
            this.popupContainerControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlMessages)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewMessages)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxHistory.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The MessageStorageAllMessagesLoaded.
        /// </summary>
        /// <param name="source">The source<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="MessagesAndHelpStorage.AllMessagesLoadedEventArgs"/>.</param>
        private void MessageStorageAllMessagesLoaded(object source, MessagesAndHelpStorage.AllMessagesLoadedEventArgs e)
        {
            try
            {
                // The loaded callback may come from the loading thread, so UI changes are queued
                // to the UI thread with BeginInvoke and run asynchronously.
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(
                        new MethodInvoker(
                            () =>
                            {
                                // Reverses the "Messages loading ..." state set in
                                // OnCreateControl: enables the editor, clears the placeholder text
                                // and syncs EditValue with it before announcing the load.
                                this.icxEditor.Enabled = true;
                                this.icxEditor.Text = string.Empty;
                                this.icxEditor.EditValue = this.icxEditor.Text;
                                this.RaiseAllMessagesLoaded();
                            }));
                }
                else
                {
                    this.Enabled = true;
                    this.icxEditor.Enabled = true;
                    this.icxEditor.Text = string.Empty;
                    this.icxEditor.EditValue = this.icxEditor.Text;
                    this.RaiseAllMessagesLoaded();
                }
            }
            catch (Exception ex)
            {
                // Exceptions, e.g. from BeginInvoke when the control has no window handle yet, are
                // logged instead of reaching the loader.
                Logger.Fatal("Error in methode \"Editor.MessageStorageAllMessagesLoaded(..., ...)\"! Error-Message: " + ex.Message);
            }
        }

        /// <summary>
        /// The ParentForm_Move.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="EventArgs"/>.</param>
        private void ParentForm_Move(object sender, System.EventArgs e)
        {
            // Keeps the overlay over the text area when the hosting form moves; subscribed in
            // OnVisibleChanged.
            if (this.useOverlayWindow)
            {
                this.AdjustOverlayForm();
            }
        }

        /// <summary>
        /// The ParentForm_SizeChanged.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="EventArgs"/>.</param>
        private void ParentForm_SizeChanged(object sender, System.EventArgs e)
        {
            // Same realignment when the hosting form is resized.
            if (this.useOverlayWindow)
            {
                this.AdjustOverlayForm();
            }
        }

        /// <summary>
        /// The RaiseAllMessagesLoaded.
        /// </summary>
        private void RaiseAllMessagesLoaded()
        {
            AllMessagesLoadedEventArgs e = new AllMessagesLoadedEventArgs();

            // The arguments carry no data; subscribers only learn that loading has finished.
            if (this.AllMessagesLoaded != null)
            {
                this.AllMessagesLoaded(this, e);
            }
        }

        /// <summary>
        /// The RaiseEditValueChanged.
        /// </summary>
        private void RaiseEditValueChanged()
        {
            EditValueChangedEventArgs e = new EditValueChangedEventArgs();

            if (this.EditValueChanged != null)
            {
                this.EditValueChanged(this, e);
            }
        }

        /// <summary>
        /// The RaiseEnterPressed.
        /// </summary>
        private void RaiseEnterPressed()
        {
            EnterPressedEventArgs e = new EnterPressedEventArgs();

            if (this.EnterPressed != null)
            {
                this.EnterPressed(this, e);
            }
        }

        /// <summary>
        /// The RaiseHistoryChanged.
        /// </summary>
        /// <param name="historyItems">The historyItems<see cref="List{HistoryItem}"/>.</param>
        private void RaiseHistoryChanged(List<HistoryItem> historyItems)
        {
            HistoryChangedEventArgs e = new HistoryChangedEventArgs();
            e.HistoryItems = historyItems;

            if (this.HistoryChanged != null)
            {
                this.HistoryChanged(this, e);
            }
        }

        /// <summary>
        /// The RaiseReplaceMessageVariables.
        /// </summary>
        /// <param name="ea">The ea<see cref="ReplaceMessageVariablesEventArgs"/>.</param>
        private void RaiseReplaceMessageVariables(ReplaceMessageVariablesEventArgs ea)
        {
            // Handlers change ea.Text in place; ValidateMessage reads the changed value back from
            // the same object.
            if (this.ReplaceMessageVariables != null)
            {
                this.ReplaceMessageVariables(this, ea);
            }
        }

        /// <summary>
        /// The SetPopupFilter.
        /// </summary>
        private void SetPopupFilter()
        {
            // Refreshes currentMessageMatch and the decode display before filtering, so the popup
            // opens with current state.
            string decodeFor = this.Text;

            if (!string.IsNullOrEmpty(decodeFor) && (!string.IsNullOrEmpty(this.storageKey)))
            {
                this.currentMessageMatch = MessageDefinitionList.GetMatchingMessage(
                    decodeFor,
                    ManageMessagesAndHelpStorages.GetMessageAndHelpStorage(this.storageKey)
                        .MessageStorage,
                    this.AllowWildCard);
            }
            else
            {
                this.currentMessageMatch = null;
            }

            this.ShowDecodedText(this.currentMessageMatch);

            string filter;
            // With a matching definition that has a Regex, the filter uses task and type: e.g.
            // "AB1C0000000000FF" gives "1C%FF"; if GetMessageType returns Unknown both are empty
            // and the pattern reduces to "%%%", which matches every row.
            if (this.currentMessageMatch != null && !string.IsNullOrEmpty(this.currentMessageMatch.Regex))
            {
                string text = decodeFor.Replace(" ", string.Empty);
                string task;
                string type;
                this.GetMessageType(text, out task, out type);
                filter = task + "%" + type;
            }
            else
            {
                // Without a match the typed text is used, each space becoming a LIKE wildcard: "12
                // 34" gives "%12%34%".
                filter = decodeFor.Replace(' ', '%');
            }

            // Single quotes are doubled so the text stays inside the quoted LIKE literal of the
            // filter string.
            filter = filter.Replace("'", "''");
            filter = "([Name] like '%" + filter + "%' OR [Dotted] like '%" + filter + "%')";

            // CustomFilter is ANDed to the text filter and, for an empty editor, used alone.
            if (!string.IsNullOrEmpty(this.CustomFilter))
            {
                filter = filter + " AND " + this.CustomFilter;
            }

            if (this.Text.Length == 0 || this.icxEditor.Text.Length == 0)
            {
                // An empty editor shows all messages allowed by CustomFilter; a null or empty
                // CustomFilter means no filter.
                this.gridViewMessages.ActiveFilterString = this.CustomFilter;
            }
            else
            {
                this.gridViewMessages.ActiveFilterString = filter;
            }
        }

        /// <summary>
        /// The ShowDecodedText.
        /// </summary>
        /// <param name="icx">The icx<see cref="MessageDefinition"/>.</param>
        private void ShowDecodedText(MessageDefinition icx)
        {
            // A non-null result implies a non-null definition, since GetDecodedText returns null
            // when icx is null, so icx.NameD below is safe to read.
            string decoded = this.GetDecodedText(icx);

            if (decoded != null)
            {
                this.textBoxDecoded.Text = decoded;
                if (this.ShowDecodeTooltip)
                {
                    // The hint is placed above the editor by lastToolTipHeight, taken from the
                    // previous hint's measured size.
                    this.toolTipController.ToolTipLocation = ToolTipLocation.Fixed;
                    int oldHeight = this.lastToolTipHeight;
                    this.toolTipController.ShowHint(decoded, icx.NameD, this.icxEditor.PointToScreen(new Point(0, 0 - this.lastToolTipHeight)));
                    // If measuring this hint changed the height, e.g. from 0 on first use to 40,
                    // it is shown again at y = -40 so it sits just above the editor.
                    if (this.lastToolTipHeight != oldHeight)
                    {
                        this.toolTipController.ShowHint(decoded, icx.NameD, this.icxEditor.PointToScreen(new Point(0, 0 - this.lastToolTipHeight)));
                    }
                }
            }
            else
            {
                this.textBoxDecoded.Text = string.Empty;

                // Without a decode both the box text and any shown hint are cleared.
                this.toolTipController.HideHint();
            }
        }

        /// <summary>
        /// The ShowHelpAsyncThread.
        /// </summary>
        /// <param name="parameters">The parameters<see cref="object"/>.</param>
        private void ShowHelpAsyncThread(object parameters)
        {
            try
            {
                // Runs on a worker thread started by GridViewMessagesFocusedRowChanged; the row
                // handle is passed packed in an object array.
                int focusedRowHandle = (int)((object[])parameters)[0];
                if (focusedRowHandle < 0)
                {
                    return;
                }

                if (string.IsNullOrEmpty(this.storageKey))
                {
                    return;
                }

                if (ManageMessagesAndHelpStorages.GetMessageAndHelpStorage(this.storageKey).HelpStorage != null)
                {
                    string documentText = string.Empty;

                    if (this.gridViewMessages.GetRow(focusedRowHandle) is MessageDefinition messageDefinition && !string.IsNullOrEmpty(messageDefinition.HtmlDocUrlD))
                    {
                        // The help file name is the definition's URL with leading '#' signs and
                        // surrounding spaces removed, e.g. "#intro.htm" becomes "intro.htm".
                        string fileName = messageDefinition.HtmlDocUrlD.TrimStart('#').Trim();
                        documentText = ManageMessagesAndHelpStorages.GetMessageAndHelpStorage(this.storageKey).HelpStorage.GetHelpDocument(fileName);
                    }

                    // The browser is only touched on the UI thread; "&#160;" (a non-breaking
                    // space) replaces the page when there is no document, so the previous
                    // message's help does not remain.
                    Action action = () =>
                        {
                            if (this.webBrowser.Visible)
                            {
                                if (this.webBrowser.Document != null)
                                {
                                    // An existing document is reset with OpenNew and rewritten;
                                    // DocumentText is used only when no document exists yet.
                                    this.webBrowser.Document.OpenNew(true);
                                    this.webBrowser.Document.Write(string.IsNullOrEmpty(documentText) ? "&#160;" : documentText);
                                }
                                else
                                {
                                    this.webBrowser.DocumentText = string.IsNullOrEmpty(documentText) ? "&#160;" : documentText;
                                }
                            }
                        };

                    if (this.InvokeRequired)
                    {
                        this.BeginInvoke(action);
                    }
                    else
                    {
                        action();
                    }
                }

                // Focus is given back to the grid after the help update so keyboard navigation
                // continues in the message list.
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(
                        new MethodInvoker(
                            () =>
                            {
                                this.gridViewMessages.Focus();
                            }));
                }
                else
                {
                    this.gridViewMessages.Focus();
                }
            }
            catch (Exception ex)
            {
                // Any failure while fetching or showing help is logged, never thrown from the
                // worker thread.
                Logger.Fatal("Error on showing HtmlHelp in methode \"ShowHelpAsyncThread\"! Error-Message: " + ex.Message);
            }
        }

        /// <summary>
        /// The ShowPopup.
        /// </summary>
        private void ShowPopup()
        {
            // Opening only when closed avoids re-raising QueryPopUp and Popup for an already open
            // popup.
            if (!this.icxEditor.IsPopupOpen)
            {
                this.icxEditor.ShowPopup();
            }
        }

        /// <summary>
        /// The ToolTipControllerCalcSize.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="ToolTipControllerCalcSizeEventArgs"/>.</param>
        private void ToolTipControllerCalcSize(object sender, ToolTipControllerCalcSizeEventArgs e)
        {
            // Stores the height of every hint the controller measures, not only decode hints.
            this.lastToolTipHeight = e.Size.Height;
        }

        #endregion

        /// <summary>
        /// Defines the <see cref="AllMessagesLoadedEventArgs" />.
        /// </summary>
        public class AllMessagesLoadedEventArgs : EventArgs
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="AllMessagesLoadedEventArgs"/> class.
            /// </summary>
            public AllMessagesLoadedEventArgs()
            {
            }
        }

        /// <summary>
        /// Defines the <see cref="EditValueChangedEventArgs" />.
        /// </summary>
        public class EditValueChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="EditValueChangedEventArgs"/> class.
            /// </summary>
            public EditValueChangedEventArgs()
            {
            }
        }

        /// <summary>
        /// Defines the <see cref="EnterPressedEventArgs" />.
        /// </summary>
        public class EnterPressedEventArgs : EventArgs
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="EnterPressedEventArgs"/> class.
            /// </summary>
            public EnterPressedEventArgs()
            {
            }
        }

        /// <summary>
        /// Defines the <see cref="HistoryChangedEventArgs" />.
        /// </summary>
        public class HistoryChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="HistoryChangedEventArgs"/> class.
            /// </summary>
            public HistoryChangedEventArgs()
            {
            }

            /// <summary>
            /// Gets or sets the HistoryItems.
            /// </summary>
            public List<HistoryItem> HistoryItems { get; set; }
        }

        /// <summary>
        /// Defines the <see cref="HistoryItem" />.
        /// </summary>
        public class HistoryItem
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="HistoryItem"/> class.
            /// </summary>
            /// <param name="timeStamp">The timeStamp<see cref="DateTime"/>.</param>
            /// <param name="cmd">The cmd<see cref="string"/>.</param>
            /// <param name="messages">The messages<see cref="BindingList{MessageDefinition}"/>.</param>
            /// <param name="allowWildcards">The allowWildcards<see cref="bool"/>.</param>
            public HistoryItem(
                DateTime timeStamp,
                string cmd,
                BindingList<MessageDefinition> messages,
                bool allowWildcards)
            {
                this.TimeStamp = timeStamp;
                this.Cmd = cmd;
                // Every new entry counts one use; AddHistory adds counts when the same command is
                // added again.
                this.Count = 1;
                this.Messages = messages;
                this.AllowWildcards = allowWildcards;
            }

            /// <summary>
            /// Gets or sets a value indicating whether [allow wildcards].
            /// </summary>
            public bool AllowWildcards { get; set; }

            /// <summary>
            /// Gets or sets the Messages.
            /// </summary>
            public BindingList<MessageDefinition> Messages { get; set; }

            /// <summary>
            /// Gets or sets the Cmd.
            /// </summary>
            public string Cmd { get; set; }

            /// <summary>
            /// Gets or sets the Count.
            /// </summary>
            public int Count { get; set; }

            /// <summary>
            /// Gets or sets the TimeStamp.
            /// </summary>
            public DateTime TimeStamp { get; set; }

            /// <summary>
            /// The MessageToString.
            /// </summary>
            /// <param name="messages">The messages<see cref="BindingList{MessageDefinition}"/>.</param>
            /// <returns>The <see cref="string"/>.</returns>
            public string MessageToString(BindingList<MessageDefinition> messages)
            {
                try
                {
                    // Without a message list only the command and use count are shown, e.g. "1234
                    // (#3)".
                    if (messages == null)
                    {
                        return this.Cmd + " (#" + this.Count + ")";
                    }

                    // With a list the command is matched and decoded, giving e.g. "1234 (#3)
                    // [decoded text]"; a null decode falls back to the plain form.
                    MessageDefinition icx = MessageDefinitionList.GetMatchingMessage(
                        this.Cmd,
                        messages,
                        this.AllowWildcards);
                    if (icx != null)
                    {
                        string parameterDescription;
                        string decodedText = MessageDefinition.DecodeData(
                            this.Cmd,
                            out parameterDescription,
                            icx,
                            false);
                        if (decodedText != null)
                        {
                            return this.Cmd + " (#" + this.Count + ") [" + decodedText + "]";
                        }
                    }

                    return this.Cmd + " (#" + this.Count + ")";
                }
                catch (Exception ex)
                {
                    // Errors are logged and produce an empty string rather than an exception.
                    Logger.Fatal(
                        "Error in methode \"Editor.ToString(...)\"! Error-Message: " +
                        ex.Message);
                    return string.Empty;
                }
            }

            /// <summary>
            /// Returns a string that represents the current object.
            /// </summary>
            /// <returns>A string that represents the current object.</returns>
            public override string ToString()
            {
                try
                {
                    // Used by the history combo for display; it looks up storage with the argument
                    // 0 rather than a key held by the item, and otherwise formats like
                    // MessageToString.
                    MessageDefinition icx = MessageDefinitionList.GetMatchingMessage(
                        this.Cmd,
                        ManageMessagesAndHelpStorages.GetMessageAndHelpStorage(0).MessageStorage,
                        this.AllowWildcards);
                    if (icx != null)
                    {
                        string parameterDescription;
                        string decodedText = MessageDefinition.DecodeData(
                            this.Cmd,
                            out parameterDescription,
                            icx,
                            false);
                        if (decodedText != null)
                        {
                            return this.Cmd + " (#" + this.Count + ") [" + decodedText + "]";
                        }
                    }

                    return this.Cmd + " (#" + this.Count + ")";
                }
                catch (Exception ex)
                {
                    // Like MessageToString, a failure is logged and an empty string is returned so
                    // the combo can still render.
                    Logger.Fatal(
                        "Error in methode \"Editor.ToString()\"! Error-Message: " +
                        ex.Message);
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Defines the <see cref="ReplaceMessageVariablesEventArgs" />.
        /// </summary>
        public class ReplaceMessageVariablesEventArgs : EventArgs
        {
            /// <summary>
            /// Gets or sets the Text.
            /// </summary>
            public string Text { get; set; }
        }
    }
}
