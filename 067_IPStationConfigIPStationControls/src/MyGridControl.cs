using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace IPStationConfig.IPStation.Controls
{
    /// <summary>
    /// The station grid; its banded view is a MyBandedGridView (see MyBandedGridInfoRegistrator).
    /// </summary>
    public class MyGridControl : GridControl
    {
    }

    /// <summary>
    /// The banded view of the station grid.
    /// </summary>
    public class MyBandedGridView : BandedGridView
    {
        public MyBandedGridView()
            : base()
        {
        }

        public MyBandedGridView(GridControl grid)
            : base(grid)
        {
        }
    }
}
