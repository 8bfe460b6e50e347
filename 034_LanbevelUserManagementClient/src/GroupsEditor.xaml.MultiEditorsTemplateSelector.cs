/*
 * Chooses the template for a grid cell from the cell's own value, read back from the DevExpress
 * grid as a ReferenceType. The two locked values each have their own template, and any other value
 * falls back to UnLockedDataTemplate.
 */
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;

namespace Lanbevel.UserManagement.Client
{
    public class MultiEditorsTemplateSelector : DataTemplateSelector
    {
        #region Methods

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var cellData = (GridCellData)item;
            // A value that is not a ReferenceType gives null here and gets the unlocked template.
            var referenceType = ((GridViewBase)cellData.View).Grid.GetCellValue(cellData.RowData.RowHandle.Value, cellData.Column as GridColumn) as ReferenceType?;

            switch (referenceType)
            {
                case ReferenceType.LockedReference:
                    return LockedReferenceDataTemplate;
                case ReferenceType.LockedNoReference:
                    return LockedNoReferenceDataTemplate;
                default:
                    return UnLockedDataTemplate;
            }
        }

        #endregion

        #region Properties

        public DataTemplate LockedReferenceDataTemplate { get; set; }

        public DataTemplate LockedNoReferenceDataTemplate { get; set; }

        public DataTemplate UnLockedDataTemplate { get; set; }

        #endregion
    }
}
