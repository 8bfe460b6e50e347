using System;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Bars;

using Lanbevel.Utils.Misc;

namespace Lanbevel.Utils.Wpf
{
    /// <summary>
    ///  Base class for panels in the <see cref="BarControl" />
    /// </summary>
    public class CustomBarClientPanel : BarClientPanel
    {
        #region dependency properties

        /// <summary>
        ///  Dependency Property for <see cref="PreferFarItems" />
        /// </summary>
        public static readonly DependencyProperty PreferFarItemsProperty = DependencyProperty.Register(
                                                                                "PreferFarItems",
                                                                                typeof(Boolean),
                                                                                typeof(CustomBarClientPanel),
                                                                                new FrameworkPropertyMetadata(
                                                                                    BooleanBoxes.True,
                                                                                    FrameworkPropertyMetadataOptions.AffectsMeasure));

        #endregion // dependency properties

        #region public properties

        /// <summary>
        /// Wether to preferre the BarItems that are on the right side, i.e. do not shorten them unless its neccessary
        /// </summary>
        public Boolean PreferFarItems
        {
            get { return (Boolean) GetValue(PreferFarItemsProperty); }
            set { SetValue(PreferFarItemsProperty, value); }
        }

        #endregion // public properties

        #region public methods

        /// <summary>
        ///  Creates an items layout calculator for the given panel and the specified bar control.
        /// </summary>
        public static new BarItemsLayoutCalculator CreatePanel(Panel panel, BarControl barControl)
        {
            BarItemsLayoutCalculator childrenCalculator;
            // Single-line and multi-line bars get different calculators. Both override
            // MeassureLeftBarItems the same way, reserving room for the right-hand items.
            if (!barControl.Bar.IsMultiLine)
                childrenCalculator = new CustomSingleLineBarItemsLayoutCalculator(panel, barControl);
            else
                childrenCalculator = new CustomMultilineBarItemsLayoutCalculator(panel, barControl);
            return childrenCalculator;
        }

        #endregion // public methods

        #region protected methods

        /// <summary>
        ///  Internal method. Creates a layout calculator.
        /// </summary>
        protected override BarItemsLayoutCalculator CreateItemsCalculator()
        {
            // CreatePanel reads Owner.Bar.IsMultiLine, so this only works once the panel has an
            // owning bar control with a bar.
            return CreatePanel(this, this.Owner);
        }

        #endregion // protected methods

        #region inner classes

        private class CustomMultilineBarItemsLayoutCalculator : SingleLineBarItemsLayoutCalculator
        {
            public CustomMultilineBarItemsLayoutCalculator(Panel panel, BarControl barControl) : base(panel, barControl)
            {}

            /// <summary>
            ///  Measures left-aligned bar items.
            /// </summary>
            protected override Size MeassureLeftBarItems(Size constraint)
            {
                var customClientPanel = this.Panel as CustomBarClientPanel;
                // Only an explicit PreferFarItems of false falls back to the plain base measure. A
                // panel that is not a CustomBarClientPanel makes the cast give null, so it takes
                // the reserving path below.
                if(customClientPanel!= null && !customClientPanel.PreferFarItems)
                    return base.MeassureLeftBarItems(constraint);
                // make sure there's room enough for the right items by measuring
                Size rightItemSize = MeassureRightBarItems(constraint);
                // Left items get whatever width the right items leave. Example: a constraint 500
                // wide with right items measuring 120 wide leaves the left items 380. An infinite
                // width stays infinite.
                var newSize = new Size(constraint.Width-rightItemSize.Width, constraint.Height);

                return base.MeassureLeftBarItems(newSize);
            }
        }

        private class CustomSingleLineBarItemsLayoutCalculator : SingleLineBarItemsLayoutCalculator
        {
            public CustomSingleLineBarItemsLayoutCalculator(Panel panel, BarControl barControl) : base(panel, barControl)
            {}

           protected override Size MeassureLeftBarItems(Size constraint)
           {
                var customClientPanel = this.Panel as CustomBarClientPanel;
                if(customClientPanel!= null && !customClientPanel.PreferFarItems)
                    return base.MeassureLeftBarItems(constraint);
                // make sure there's room enough for the right items by measuring
                Size rightItemSize = MeassureRightBarItems(constraint);
                // Same reservation as the multi-line calculator: the constraint width minus the
                // measured width of the right items.
                var newSize = new Size(constraint.Width - rightItemSize.Width, constraint.Height);


                return base.MeassureLeftBarItems(newSize);
            }
        }

        #endregion // inner classes
    }
}
