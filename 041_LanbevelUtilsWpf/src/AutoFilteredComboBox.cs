using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;
using System.Globalization;

namespace Lanbevel.Utils.Wpf
{
    /// <summary>
    /// A combo box that filters its displayed elements based on its text content.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The AutoCompleteComboBox is especially useful if the list of items is long and the items are dynamically generated.  
    /// The built-in combo box does not respond to changes made to the text property, so any auto-complete-like actions have 
    /// to handle this manually.  This class handles the refreshing of the list and positioning of the text caret.
    /// </para>
    /// <para>
    /// The way this class accomplishes these actions is as follows.
    /// * Listens to selection change events so that it knows when the user has typed and the position of the text caret
    ///   within the text.  Because this combo box supports auto-completion and these actions move the text caret, it needs
    ///   to silence these events.
    /// * When the text changes, it asks for the underlying collection view to refresh.
    /// * When the user gains focus and DropDownOnFocus is set, it drops the list down.
    /// * Text matching is not case sensitive by default and can be modified by setting the IsCaseSensitive property.
    /// </para>
    /// </remarks>
    [Obsolete("use ComboBoxEdit.IncrementalFiltering = true")]
    public class AutoFilteredComboBox : ComboBox
    {
        #region DependencyProperties

        /// <summary>
        /// Represents the backing store for the DropDownOnFocus property.
        /// </summary>
        public static readonly DependencyProperty DropDownOnFocusProperty =
          DependencyProperty.Register("DropDownOnFocus",
                                       typeof(bool),
                                       typeof(AutoFilteredComboBox),
                                       new UIPropertyMetadata(
                                           false));

        /// <summary>
        /// Represents the backing store for the IsCaseSensitive property.
        /// </summary>
        public static readonly DependencyProperty IsCaseSensitiveProperty =
          DependencyProperty.Register("IsCaseSensitive",
                                       typeof(bool),
                                       typeof(AutoFilteredComboBox),
                                       new UIPropertyMetadata(
                                           false));

        /// <summary>
        /// When true, the first focus does not drop the list down. Later focuses do.
        /// </summary>
        public static readonly DependencyProperty SkipInitialFocusProperty =
          DependencyProperty.Register("SkipInitialFocus",
                                       typeof(bool),
                                       typeof(AutoFilteredComboBox),
                                       new UIPropertyMetadata(
                                           false));

        /// <summary>
        /// When true, the first selection change in the text box is ignored and does not refresh
        /// the filter.
        /// </summary>
        public static readonly DependencyProperty SkipInitialSelectProperty =
          DependencyProperty.Register("SkipInitialSelect",
                                       typeof(bool),
                                       typeof(AutoFilteredComboBox),
                                       new UIPropertyMetadata(
                                           false));

        #endregion

        /// <summary>
        /// Caret selection recorded in EditableTextBox_SelectionChanged. FilterPredicate uses it to
        /// ignore the auto-completed tail.
        /// </summary>
        private int length;
        /// <summary>
        /// Nonzero while this control changes the text or selection itself, so its own handlers do
        /// not react. It is a counter so nested increments balance.
        /// </summary>
        private int silenceEvents;
        private int start;
        private bool isFirstFocus = true;
        private bool isFirstSelect = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoFilteredComboBox"/> class.
        /// </summary>
        public AutoFilteredComboBox()
        {
            // Bind to the text dependency property so that we know when it changes.
            DependencyPropertyDescriptor
              .FromProperty(ComboBox.TextProperty, typeof(AutoFilteredComboBox))
              .AddValueChanged(this, OnTextChanged);

            RegisterIsCaseSensitiveChangeNotification(); //explicitly register to IsCaseSensitive changes

            // The descriptors hold the handlers, so they are detached while the control is unloaded.
            this.Loaded += (s, args) =>
            {
                DetachValueChangedHandlers();
                DependencyPropertyDescriptor
                  .FromProperty(ComboBox.TextProperty, typeof(AutoFilteredComboBox))
                  .AddValueChanged(this, OnTextChanged);
                RegisterIsCaseSensitiveChangeNotification();
            };
            this.Unloaded += (s, args) => DetachValueChangedHandlers();
        }

        private void DetachValueChangedHandlers()
        {
            DependencyPropertyDescriptor
              .FromProperty(ComboBox.TextProperty, typeof(AutoFilteredComboBox))
              .RemoveValueChanged(this, OnTextChanged);
            DependencyPropertyDescriptor
              .FromProperty(IsCaseSensitiveProperty, typeof(AutoFilteredComboBox))
              .RemoveValueChanged(this, OnIsCaseSensitiveChanged);
        }

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether to drop down the list when the combo box
        /// receives focus.
        /// </summary>
        [Description("The way the combo box behaves when it receives focus.")]
        [Category("AutoFiltered ComboBox")]
        [DefaultValue(true)]
        public bool DropDownOnFocus
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return (bool)this.GetValue(DropDownOnFocusProperty); }
            [System.Diagnostics.DebuggerStepThrough]
            set { this.SetValue(DropDownOnFocusProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use case-sensitive string comparings.
        /// </summary>
        [Description("The way the combo box treats the case sensitivity of typed text.")]
        [Category("AutoFiltered ComboBox")]
        [DefaultValue(true)]
        public bool IsCaseSensitive
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return (bool)this.GetValue(IsCaseSensitiveProperty); }
            [System.Diagnostics.DebuggerStepThrough]
            set { this.SetValue(IsCaseSensitiveProperty, value); }
        }

        public bool SkipInitialFocus
        {
            get { return (bool)this.GetValue(SkipInitialFocusProperty); }
            set { this.SetValue(SkipInitialFocusProperty, value); }
        }

        public bool SkipInitialSelect
        {
            get { return (bool)this.GetValue(SkipInitialSelectProperty); }
            set { this.SetValue(SkipInitialSelectProperty, value); }
        }

        /// <summary>
        /// Gets the editable text box portion of the auto complete combo box.
        /// </summary>
        protected TextBox EditableTextBox
        {
            // Null when the template has no TextBox named PART_EditableTextBox.
            get { return this.Template.FindName("PART_EditableTextBox", this) as TextBox; }
        }

        #endregion

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Attach to the selection and key events so that we can filter the list.
            EditableTextBox.SelectionChanged += EditableTextBox_SelectionChanged;
            // Both subscriptions dereference EditableTextBox, so the template must contain that
            // part.
            EditableTextBox.PreviewKeyDown += EditableTextBox_PreviewKeyDown;
        }

        /// <summary>
        /// Handles the <see cref="UIElement.GotFocus" /> event of the path autocomplete.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            // Focus is forwarded to the text box so typing goes straight into it.
            if (EditableTextBox != null)
                if (EditableTextBox.IsEnabled)
                    EditableTextBox.Focus();

            if (this.ItemsSource != null && this.DropDownOnFocus)
                if (!SkipInitialFocus || !isFirstFocus)
                    this.IsDropDownOpen = true;

            // Cleared after any focus, whether or not the list opened.
            isFirstFocus = false;
        }

        protected virtual void OnIsCaseSensitiveChanged(object sender, EventArgs e)
        {
            // OnTextChanged does nothing while text search is enabled, so it is turned off here.
            // Turning case sensitivity off does not turn it back on.
            if (this.IsCaseSensitive) //according to the WPF base class any applications that use search functionality, such as auto-completion, must disable text search if the user can edit text in the box.
                this.IsTextSearchEnabled = false;

            RefreshFilter();
        }

        /// <summary>
        /// Handles changes to the <see cref="System.Windows.Controls.ItemsControl.ItemsSource" /> property.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            System.ComponentModel.ICollectionView icv;

            // The filter goes on the default view, which is shared by every control bound to the
            // same collection, so they all see the filtered list.
            if (newValue != null)
            {
                // Filter newly-assigned table.
                icv = CollectionViewSource.GetDefaultView(newValue);
                icv.Filter += this.FilterPredicate;
            }

            if (oldValue != null)
            {
                // Remove the filter from the previously-assigned table.
                icv = CollectionViewSource.GetDefaultView(oldValue);
                icv.Filter -= this.FilterPredicate;
            }

            base.OnItemsSourceChanged(oldValue, newValue);
        }

        private void EditableTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Any key except Return opens the list. Return closes it, collapses the selection to
            // the start and is marked handled, so the combo box does not process it further.
            this.IsDropDownOpen = e.Key != Key.Return;
            if (!IsDropDownOpen)
                if (EditableTextBox != null)
                {
                    EditableTextBox.Select(0,0);
                    e.Handled = true;
                }
        }

        private void EditableTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // && binds tighter than ||. A silenced event also clears isFirstSelect.
            if (this.silenceEvents != 0 || this.SkipInitialSelect && this.isFirstSelect)
            {
                this.isFirstSelect = false;
                return;
            }

            // The selection is recorded before the refresh and restored after it. The restore runs
            // silenced so it does not re-enter this handler.
            this.start = ((TextBox)e.OriginalSource).SelectionStart;
            this.length = ((TextBox)e.OriginalSource).SelectionLength;

            this.RefreshFilter();

            this.silenceEvents++;
            ((TextBox)e.OriginalSource).Select(this.start, this.length);
            this.silenceEvents--;
        }

        /// <summary>
        /// Determines the values to include in the <see cref="System.Windows.Controls.ItemsControl.ItemsSource" />
        /// collection.
        /// </summary>
        /// <param name="value">The <see cref="System.Object" /> to evaluate.</param>
        /// <returns><see langword="true" /> if the specified object should be included.</returns>
        private bool FilterPredicate(object value)
        {
            // If there's no valid specified object, don't include it.
            if (value == null)
            {
                // Null items never show.
                return false;
            }

            // If there is no text to filter by, don't filter it at all.
            if (this.Text.Length == 0)
            {
                // With empty text, every non-null item shows.
                return true;
            }

            // If we are in the middle of the text (i.e. auto-completing) then we disregard the auto-completeion
            // portion of the text and only filter on what the user actually typed.
            string textToFilterBy = (this.length > 0) && ((this.start + this.length) == this.Text.Length) ?
              this.Text.Substring(0, this.start) : this.Text;

            // Prefix match under the current culture; case is ignored unless IsCaseSensitive is
            // true. Example: typed "ab" with the auto-completed "cde" selected in "abcde" gives
            // start 2 and length 3. Since 2+3 is 5, the filter uses "ab".
            return value.ToString().StartsWith(textToFilterBy, !this.IsCaseSensitive, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Handles the TextChanged event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnTextChanged(object sender, EventArgs e)
        {
            // If this property has been set, then the user is using the built-in auto-complete
            // features and we shouldn't do anything.
            if (this.IsTextSearchEnabled || this.silenceEvents != 0)
                return;

            // Skipped while text search is on or while this control writes the text itself.
            this.RefreshFilter();

            // Select the first item that matches the filter and set the text to the first item.
            if (this.Text.Length > 0 && this.ItemsSource != null)
            {
                // Only the first item that passes the filter is used. If none pass, nothing is
                // selected. Example: text "ab" and first item "abcde" set the text to "abcde" and
                // select "cde", so the next keystroke overwrites the completion.
                foreach (object item in CollectionViewSource.GetDefaultView(this.ItemsSource))
                {
                    var itemStringLength = item.ToString().Length;
                    var textLength = this.Text.Length;

                    this.SelectedItem = item;

                    this.silenceEvents++;
                    EditableTextBox.Text = item.ToString();
                    EditableTextBox.Select(textLength, itemStringLength - textLength);
                    this.silenceEvents--;
                    break;
                }
            }
        }

        private void RefreshFilter()
        {
            if (this.ItemsSource != null)
            {
                CollectionViewSource.GetDefaultView(this.ItemsSource).Refresh();
                // Every refresh with an ItemsSource also opens the list.
                this.IsDropDownOpen = true;
            }
        }

        /// <summary>
        /// The descriptor is needed because the property is registered without a change callback.
        /// </summary>
        private void RegisterIsCaseSensitiveChangeNotification()
        {
            // Bind to the IsCaseSensitive dependency property so that we know when it changes.
            DependencyPropertyDescriptor
                .FromProperty(IsCaseSensitiveProperty, typeof(AutoFilteredComboBox))
                .AddValueChanged(this, OnIsCaseSensitiveChanged);
        }
    }
}
