// Stand-in for DevExpress XtraGrid (not served), the view events that IPStationConfig (part 066) handles:
// ShownEditor (a cell editor was placed on the grid) and LostFocus (its grid lost the focus).
using System;
using System.Windows.Forms;

namespace DevExpress.XtraGrid.Views.Base
{
    public abstract partial class BaseView
    {
        public event EventHandler ShownEditor
        {
            add { Host.ControlAdded += (s, e) => { if (e.Control is DevExpress.XtraEditors.BaseEdit) value(this, EventArgs.Empty); }; }
            remove { }
        }

        public event EventHandler LostFocus
        {
            add { Host.LostFocus += (s, e) => value(this, e); }
            remove { }
        }
    }
}
