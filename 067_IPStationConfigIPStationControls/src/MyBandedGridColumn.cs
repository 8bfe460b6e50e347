/*
 * A banded grid column carrying one extra boolean flag, false unless set, that this type only
 * stores and returns for other code to read.
 */
using IPStationConfig.IPStation;
using DevExpress.XtraGrid.Views.BandedGrid;
using System.Drawing.Design;

namespace IPStationConfig.IPStation.Controls
{
    public class MyBandedGridColumn : BandedGridColumn
    {
        /// <summary>
        /// Backing field for DefaultBandColumn; a new column starts with false.
        /// </summary>
        private bool defaultBandColumn = false;

        public MyBandedGridColumn()
            : base()
        {
        }

        /// <summary>
        /// 绑定操作时使用默认列，为具体情况自定义
        /// </summary>
        public bool DefaultBandColumn
        {
            get
            {
                return defaultBandColumn;
            }
            set
            {
                defaultBandColumn = value;
            }
        }
    }
}
