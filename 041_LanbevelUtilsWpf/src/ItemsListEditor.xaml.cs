namespace Lanbevel.Utils.Wpf
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;

    /// <summary>
    /// Bearbeitungskontrolle für IBindingLists.
    /// <para/>
    /// Der DataContext ist die zu bearbeitende Liste (IBindingList).
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable", Justification = "Wird nicht verwendet")]
    public partial class ItemsListEditor : UserControl
    {
        #region Felder

        /// <summary>
        /// Der Tag der bei den Edit-Commands als OriginalSource verwendet wird.
        /// </summary>
        public static readonly DependencyProperty EditCommandsOriginalSourceTagProperty = DependencyProperty.Register("EditCommandsOriginalSourceTag", typeof(object), typeof(ItemsListEditor), new UIPropertyMetadata());

        /// <summary>
        /// Die Items im WrapPanel anpassen?
        /// </summary>
        public static readonly DependencyProperty FitItemsProperty = DependencyProperty.Register("FitItems", typeof(bool), typeof(ItemsListEditor), new UIPropertyMetadata(Misc.BooleanBoxes.False));

        /// <summary>
        /// Kann die Liste bearbeitet werden?
        /// </summary>
        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register("IsEditable", typeof(bool), typeof(ItemsListEditor), new UIPropertyMetadata(Misc.BooleanBoxes.True, IsEditableChanged));

        /// <summary>
        /// Das DataTemplate wenn der Editor angezeigt wird.
        /// </summary>
        public static readonly DependencyProperty ItemEditorTemplateProperty = DependencyProperty.Register("ItemEditorTemplate", typeof(DataTemplate), typeof(ItemsListEditor), new UIPropertyMetadata());

        /// <summary>
        /// Die Maximale Höhe der Liste.
        /// </summary>
        public static readonly DependencyProperty ListMaxHeightProperty = DependencyProperty.Register("ListMaxHeight", typeof(double), typeof(ItemsListEditor), new PropertyMetadata(120D));

        /// <summary>
        /// Das ausgewählte Element
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(ItemsListEditor), new UIPropertyMetadata());

        /// <summary>
        /// Das AddItem-Command.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "Estetik")]
        public static readonly RoutedCommand AddItemCommand = new RoutedCommand("AddItem", typeof(ItemsListEditor));

        /// <summary>
        /// Das RemoveItem-Command.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "Estetik")]
        public static readonly RoutedCommand RemoveItemCommand = new RoutedCommand("RemoveItem", typeof(ItemsListEditor));

        #endregion

        #region Konstruktoren

        /// <summary>
        /// Erstellt das ItemsListEditor-Control.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "ctrl", Justification = "Nur zum Anlegen")]
        [DebuggerNonUserCode]
        public ItemsListEditor()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Eigenschaften

        /// <summary>
        /// Der Tag der bei den Edit-Commands als OriginalSource verwendet wird.
        /// </summary>
        public object EditCommandsOriginalSourceTag
        {
            get { return this.GetValue(EditCommandsOriginalSourceTagProperty); }
            set { this.SetValue(EditCommandsOriginalSourceTagProperty, value); }
        }

        /// <summary>
        /// Die Items im WrapPanel anpassen?
        /// </summary>
        public bool FitItems
        {
            get { return (bool)this.GetValue(FitItemsProperty); }
            set { this.SetValue(FitItemsProperty, value); }
        }

        /// <summary>
        /// Kann die Liste bearbeitet werden?
        /// </summary>
        public bool IsEditable
        {
            get { return (bool)this.GetValue(IsEditableProperty); }
            set { this.SetValue(IsEditableProperty, value); }
        }

        /// <summary>
        /// Das DataTemplate wenn der Editor angezeigt wird.
        /// </summary>
        public DataTemplate ItemEditorTemplate
        {
            get { return (DataTemplate)this.GetValue(ItemEditorTemplateProperty); }
            set { this.SetValue(ItemEditorTemplateProperty, value); }
        }

        /// <summary>
        /// Die Maximale Höhe der Liste.
        /// </summary>
        public double ListMaxHeight
        {
            get { return (double)this.GetValue(ListMaxHeightProperty); }
            set { this.SetValue(ListMaxHeightProperty, value); }
        }

        /// <summary>
        /// Das ausgewählte Element
        /// </summary>
        public object SelectedItem
        {
            get { return this.GetValue(SelectedItemProperty); }
            set { this.SetValue(SelectedItemProperty, value); }
        }
        #endregion

        #region Methoden

        private static void IsEditableChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Beim MouseDown im ItemsControl.
        /// </summary>
        /// <param name="sender">Der Sender.</param>
        /// <param name="e">Die EventArgs.</param>
        private void ItemPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // ListBoxItem auswählen
            try
            {
                // The sender sits two template levels below the ListBoxItem: ContentPresenter or
                // Button inside the item template, inside the item container. Selecting it first
                // makes SelectedItem match the row whose button was pressed. If the chain does not
                // end in a ListBoxItem the cast yields null and the selection is cleared.
                this.ItemsList.SelectedItem = (((sender as FrameworkElement)?.TemplatedParent as FrameworkElement)?.TemplatedParent as ListBoxItem)?.DataContext;
            }
            catch
            {
            }
        }

        private void ItemsListEditorDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribing from the old list keeps a replaced DataContext from still raising
            // refreshes on this control and from keeping it alive through the event.
            var oldList = e.OldValue as IBindingList;
            if (oldList != null)
            {
                oldList.ListChanged -= this.SourceListChanged;
            }

            // A DataContext that is not an IBindingList is ignored: no subscription, and the
            // add-first button keeps its previous visibility.
            var newList = e.NewValue as IBindingList;
            if (newList != null)
            {
                newList.ListChanged += this.SourceListChanged;

                // Buttonzum Hinzufügen eines Elements wird ausgeblendet, wenn bereits ein Item vorhanden ist.
                this.addFirstItemButton.Visibility = newList.Count <= 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Das Mousewheel wurde gescrollt.
        /// </summary>
        /// <param name="sender">Der Sender.</param>
        /// <param name="e">Die EventArgs.</param>
        private void ItemsListPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Refreshing on wheel scroll rebuilds the view so the wrapped items are laid out
            // again.
            this.UpdateView();
        }

        /// <summary>
        /// Ist die Liste gescrollt worden?
        /// </summary>
        /// <param name="sender">Der Sender.</param>
        /// <param name="e">Die EventArgs.</param>
        private void ItemsListScroll(object sender, ScrollEventArgs e)
        {
            // Scrolling via the scrollbar drops the selection, so a later command cannot act on an
            // item scrolled out of sight.
            this.ItemsList.UnselectAll();
        }

        /// <summary>
        /// Die Liste hat sich geändert.
        /// </summary>
        /// <param name="sender">Der Sender.</param>
        /// <param name="e">Die EventArgs.</param>
        private void SourceListChanged(object sender, ListChangedEventArgs e)
        {
            // ItemChanged only means a property of an existing entry changed; the bound template
            // updates that, so only adds, removes, resets and moves need a full refresh.
            if (e.ListChangedType != ListChangedType.ItemChanged)
            {
                this.UpdateView();
            }

            // With a non-list sender the nullable comparison is false and the button is collapsed.
            // Count 0 shows the button, since there is no row whose "+" could add the first entry.
            this.addFirstItemButton.Visibility = ((sender as IBindingList)?.Count <= 0) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Refresh only acts when WPF wrapped the bound list in a ListCollectionView; for any other
        /// view this does nothing.
        /// </summary>
        private void UpdateView()
        {
            ((this.ItemsList?.ItemsSource as ListCollectionView))?.Refresh();
        }

        #endregion
    }
}
