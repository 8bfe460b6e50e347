/*
 * Provides a WPF control for editing an ordered list, with dependency properties for editability,
 * templates, sizing, drag-drop and up/down buttons. Up/down clicks and drops within the same list
 * all go through InvokeMoveItemCommand, which raises the routed MoveItemCommand with a source and
 * target index. A handler bound higher in the tree does the actual move, and the control then
 * refreshes its collection view. When the DataContext is an IBindingList, the control listens to
 * its ListChanged event and refreshes on structural changes, detaching from the previous list
 * whenever the DataContext changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Lanbevel.Utils.Misc;
using Lanbevel.Utils.Wpf.DragDrop;

namespace Lanbevel.Utils.Wpf
{
  public partial class OrderedItemsListEditor : UserControl
  {
    /// <summary>
    /// Defaults to false, so dragging to reorder is allowed unless a consumer opts out.
    /// </summary>
    public static readonly DependencyProperty DenyDragDropProperty =
      DependencyProperty.Register("DenyDragDrop", typeof(bool), typeof(OrderedItemsListEditor),
        new UIPropertyMetadata(BooleanBoxes.False));

    public static readonly DependencyProperty EditCommandsOriginalSourceTagProperty =
      DependencyProperty.Register("EditCommandsOriginalSourceTag", typeof(object), typeof(OrderedItemsListEditor),
        new UIPropertyMetadata(null));

    public static readonly DependencyProperty ExtensionItemsDataContextProperty =
      DependencyProperty.Register("ExtensionItemsDataContext", typeof(object), typeof(OrderedItemsListEditor),
        new UIPropertyMetadata(null));

    public static readonly DependencyProperty ExtensionItemsProperty =
      DependencyProperty.Register("ExtensionItems", typeof(IEnumerable<DataTemplate>), typeof(OrderedItemsListEditor),
        new UIPropertyMetadata(null));

    public static readonly DependencyProperty FitItemsProperty =
      DependencyProperty.Register("FitItems", typeof(bool), typeof(OrderedItemsListEditor),
        new UIPropertyMetadata(BooleanBoxes.False));

    public static readonly DependencyProperty IsEditableProperty =
      DependencyProperty.Register("IsEditable", typeof(bool), typeof(OrderedItemsListEditor),
        new UIPropertyMetadata(true, IsEditableChanged));

    public static readonly DependencyProperty ItemEditorTemplateProperty =
      DependencyProperty.Register("ItemEditorTemplate", typeof(DataTemplate), typeof(OrderedItemsListEditor),
        new UIPropertyMetadata(null));

    /// <summary>
    /// The default must be a double literal because WPF checks that a registered default matches
    /// the property type; an int 120 would make registration throw.
    /// </summary>
    public static readonly DependencyProperty ListMaxHeightProperty =
      DependencyProperty.Register("ListMaxHeight", typeof(double), typeof(OrderedItemsListEditor),
        new UIPropertyMetadata(120.0));

    public static readonly DependencyProperty SelectedItemProperty =
      DependencyProperty.Register("SelectedItem", typeof(object), typeof(OrderedItemsListEditor),
        new UIPropertyMetadata(null));

    public static readonly DependencyProperty UpDownSupportProperty =
      DependencyProperty.Register("UpDownSupport", typeof(bool), typeof(OrderedItemsListEditor),
        new UIPropertyMetadata(BooleanBoxes.True));

    /// <summary>
    /// These commands do nothing on their own; each takes effect only where a CommandBinding up the
    /// element tree handles it.
    /// </summary>
    public static readonly RoutedCommand AddItemCommand = new RoutedCommand("AddItem", typeof(OrderedItemsListEditor));
    public static readonly RoutedCommand MoveItemCommand = new RoutedCommand("MoveItem", typeof(OrderedItemsListEditor));
    public static readonly RoutedCommand RemoveItemCommand = new RoutedCommand("RemoveItem", typeof(OrderedItemsListEditor));

    public OrderedItemsListEditor()
    {
      InitializeComponent();
    }

    public bool DenyDragDrop
    {
      get { return (bool)GetValue(DenyDragDropProperty); }
      set { SetValue(DenyDragDropProperty, BooleanBoxes.Box(value)); }
    }

    public object EditCommandsOriginalSourceTag
    {
      get { return GetValue(EditCommandsOriginalSourceTagProperty); }
      set { SetValue(EditCommandsOriginalSourceTagProperty, value); }
    }

    public IEnumerable<DataTemplate> ExtensionItems
    {
      get { return (IEnumerable<DataTemplate>)GetValue(ExtensionItemsProperty); }
      set { SetValue(ExtensionItemsProperty, value); }
    }

    public object ExtensionItemsDataContext
    {
      get { return GetValue(ExtensionItemsDataContextProperty); }
      set { SetValue(ExtensionItemsDataContextProperty, value); }
    }

    public bool FitItems
    {
      get { return (bool)GetValue(FitItemsProperty); }
      set { SetValue(FitItemsProperty, value); }
    }

    public bool IsEditable
    {
      get { return (bool)GetValue(IsEditableProperty); }
      set { SetValue(IsEditableProperty, value); }
    }

    public DataTemplate ItemEditorTemplate
    {
      get { return (DataTemplate)GetValue(ItemEditorTemplateProperty); }
      set { SetValue(ItemEditorTemplateProperty, value); }
    }

    public double ListMaxHeight
    {
      get { return (double)GetValue(ListMaxHeightProperty); }
      set { SetValue(ListMaxHeightProperty, value); }
    }

    public object SelectedItem
    {
      get { return GetValue(SelectedItemProperty); }
      set { SetValue(SelectedItemProperty, value); }
    }

    public bool UpDownSupport
    {
      get { return (bool)GetValue(UpDownSupportProperty); }
      set { SetValue(UpDownSupportProperty, value); }
    }

    #region Implementation

#pragma warning disable 1591

    private static void IsEditableChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
    }

    /// <summary>
    /// Builds the move parameters and executes only if CanExecute succeeds when routed from
    /// moveControlDummy. With no binding, CanExecute is false and nothing moves. The view is
    /// refreshed either way so the displayed order matches the source.
    /// </summary>
    private void InvokeMoveItemCommand(object datatem, int sourceIndex, int targetIndex)
    {
      MoveItemCommandParameters moveParameters = new MoveItemCommandParameters(datatem, sourceIndex, targetIndex);
      if (MoveItemCommand.CanExecute(moveParameters, moveControlDummy))
      {
        MoveItemCommand.Execute(moveParameters, moveControlDummy);
      }
      (orderedItemsList.ItemsSource as BindingListCollectionView)?.Refresh();
    }

    /// <summary>
    /// With item 2 selected, this requests a move from index 2 to 3, then refreshes the list view.
    /// </summary>
    private void ItemDownClick(object sender, RoutedEventArgs e)
    {
      InvokeMoveItemCommand(
        orderedItemsList.SelectedItem,
        orderedItemsList.SelectedIndex,
        orderedItemsList.SelectedIndex + 1);
      UpdateView();
    }

    /// <summary>
    /// With item 2 selected, this requests a move from index 2 to 1; whether the target index is
    /// valid is left to the command handler.
    /// </summary>
    private void ItemUpClick(object sender, RoutedEventArgs e)
    {
      InvokeMoveItemCommand(
        orderedItemsList.SelectedItem,
        orderedItemsList.SelectedIndex,
        orderedItemsList.SelectedIndex - 1);
      UpdateView();
    }

    /// <summary>
    /// Climbs two TemplatedParent levels from the pressed element to its ListBoxItem and selects
    /// it. This way a press inside an item's template makes that item the one the up/down buttons
    /// act on.
    /// </summary>
    private void ItemPreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      ListBoxItem listBoxItem =
        ((sender as FrameworkElement)?.TemplatedParent as FrameworkElement)?.TemplatedParent as ListBoxItem;
      if (listBoxItem != null)
      {
        listBoxItem.IsSelected = true;
      }
    }

    /// <summary>
    /// Detaching from the old list stops refreshes for a list no longer shown. It also stops that
    /// list's event from keeping this control reachable.
    /// </summary>
    private void OrderedItemsListEditorDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      IBindingList oldValueAsList = e.OldValue as IBindingList;
      if (oldValueAsList != null)
      {
        oldValueAsList.ListChanged -= SourceListChanged;
      }

      IBindingList newValueAsList = e.NewValue as IBindingList;
      if (newValueAsList != null)
      {
        newValueAsList.ListChanged += SourceListChanged;
      }
    }

    /// <summary>
    /// Refreshes the view on every wheel tick over the list.
    /// </summary>
    private void OrderedItemsListPreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
      UpdateView();
    }

    /// <summary>
    /// Only drops whose source and target are the same ItemsControl count as reorders. Drops from
    /// other controls, or events that are not ProcessDropEventArgs, are ignored here.
    /// </summary>
    private void OrderedItemsListProcessDrop(object sender, RoutedEventArgs e)
    {
      ProcessDropEventArgs dropData = e as ProcessDropEventArgs;
      if (dropData == null || dropData.SourceItemsControl != dropData.TargetItemsControl)
      {
        return;
      }
      InvokeMoveItemCommand(dropData.DataItem, dropData.SourceIndex, dropData.TargetIndex);
    }

    /// <summary>
    /// Scrolling clears the selection, so up/down buttons no longer refer to an item that may be
    /// out of view.
    /// </summary>
    private void OrderedItemsListScroll(object sender, ScrollEventArgs e)
    {
      orderedItemsList.UnselectAll();
    }


    /// <summary>
    /// ItemChanged means a property of one item changed without adding, removing or moving items.
    /// Only adds, deletes, moves and resets trigger a refresh.
    /// </summary>
    private void SourceListChanged(object sender, ListChangedEventArgs e)
    {
      if (e.ListChangedType != ListChangedType.ItemChanged)
      {
        UpdateView();
      }
    }

    /// <summary>
    /// Refresh re-applies sorting, filtering and ordering from the source. A source that is not a
    /// ListCollectionView is left alone.
    /// </summary>
    private void UpdateView()
    {
      (orderedItemsList.ItemsSource as ListCollectionView)?.Refresh();
    }

#pragma warning restore 1591

    #endregion
  }
}
