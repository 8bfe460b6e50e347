/*
 * Extends a DevExpress layout panel so listeners can veto dependency property changes: each change
 * raises ChangingPropertyValue before it reaches the base handler, and a cancelled change is
 * undone by writing the old value back. Size changes and the maximizable check are handed to the
 * owning DockLayoutManagerEx when there is one.
 */
using Lanbevel.Utils.ExtensionMethods;
using DevExpress.Xpf.Docking;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Lanbevel.Utils.Wpf {
    public sealed class DockPanelEx : LayoutPanel {
        /// <summary>
        /// Non-null only while a vetoed change is being reverted, marking which property's next
        /// change must skip the event.
        /// </summary>
        private DependencyProperty resetProperty;

        public bool NavigationControllerEnabled { get; set; } = true;
        public DockPanelEx() {
            this.SizeChanged += (sender, e) =>
            LayoutItemsHelper.GetDockLayoutManager(this).DoAs<DockLayoutManager, DockLayoutManagerEx>(dm => dm.HandleItemSizeChanged(this));
        }

        public event EventHandler<PropertyChangingEventArgs> ChangingPropertyValue {
            add { ChangingPropertyValueInternal += value; }
            remove { ChangingPropertyValueInternal -= value; }
        }
        event EventHandler<PropertyChangingEventArgs> ChangingPropertyValueInternal;

        protected override bool IsMaximizable {
            get {
                DockLayoutManagerEx manager = LayoutItemsHelper.GetDockLayoutManager(this) as DockLayoutManagerEx;
                // If the manager is not a DockLayoutManagerEx, the cast yields null and the panel
                // stays maximizable.
                return manager?.IsMaximizable(this) ?? true;
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
            if(Object.Equals(e.Property, resetProperty)) {
                base.OnPropertyChanged(e);
                return;
            }
            PropertyChangingEventArgs args = new PropertyChangingEventArgs(e.Property, e.NewValue, e.OldValue);
            OnChangingPropertyValue(args);
            if(!args.Cancel) {
                base.OnPropertyChanged(e);
                return;
            }
            // Writing the old value back raises OnPropertyChanged again, which the first check
            // passes straight to base; the finally clears the marker even if SetValue throws.
            try {
                this.resetProperty = e.Property;
                this.SetValue(e.Property, e.OldValue);
            }
            finally {
                this.resetProperty = null;
            }
        }
        void OnChangingPropertyValue(PropertyChangingEventArgs args) {
            if(ChangingPropertyValueInternal != null)
                ChangingPropertyValueInternal(this, args);
        }
    }
}
