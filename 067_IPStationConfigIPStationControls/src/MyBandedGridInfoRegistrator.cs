/*
 * Supplies the banded grid registrator that DevExpress uses to build views: CreateView wraps the
 * given grid control in a MyBandedGridView, and ViewName reports the fixed name identifying that
 * view kind.
 */
using DevExpress.XtraGrid.Views.Base;

namespace IPStationConfig.IPStation.Controls
{
    public class MyBandedGridInfoRegistrator : DevExpress.XtraGrid.Registrator.BandedGridInfoRegistrator
    {
        public override DevExpress.XtraGrid.Views.Base.BaseView CreateView(DevExpress.XtraGrid.GridControl grid)
        {
            return new MyBandedGridView(grid);
        }

        public override string ViewName
        {
            get
            {
                return "MyBandedGridView";
            }
        }
    }
}
