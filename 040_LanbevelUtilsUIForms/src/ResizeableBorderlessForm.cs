/*
 * Lets a borderless form be resized from its edges and dragged from anywhere by answering
 * WM_NCHITTEST itself. If the held modifier keys exactly match ResizeModifier and AllowResize is
 * set, a cursor within ResizeRegionWidth pixels of an edge reports that border or corner.
 * Otherwise, if they match MoveModifier and AllowMove is set, the whole form reports itself as
 * caption so Windows drags it. The two modifier setters reject equal values, since the resize test
 * runs first and would hide the move test.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using DevExpress.UserSkins;
using DevExpress.XtraEditors;

namespace Lanbevel.Utils.UI.Forms
{
    public partial class ResizeableBorderlessForm : XtraForm
    {
        #region Constants

        /// <summary>
        /// Hit-test codes written to m.Result to tell Windows which part of the window the cursor
        /// is over; WMNCHITTEST is the message intercepted.
        /// </summary>
        private const int HTCAPTION = 0x2;
        private const int HTLEFT = 0xA;
        private const int HTRIGHT = 0xB;
        private const int HTTOP = 0xC;
        private const int HTTOPLEFT = 0xD;
        private const int HTTOPRIGHT = 0xE;
        private const int HTBOTTOM = 0xF;
        private const int HTBOTTOMLEFT = 0x10;
        private const int HTBOTTOMRIGHT = 0x11;
        private const int WMNCHITTEST = 0x84;

        #endregion

        #region Fields

        /// <summary>
        /// Band width in pixels, measured inward from each client edge.
        /// </summary>
        private int resizeRegionWidth = 5;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the width of the resize region.
        /// </summary>
        [Description("Gets or sets the width of the resize region.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int ResizeRegionWidth
        {
            get { return resizeRegionWidth; }
            // Negative values clamp to 0; with 0 no client point falls in a band, so no edge
            // resizes.
            set { resizeRegionWidth = value >= 0 ? value : 0; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to allow resizeing
        /// </summary>
        [Description("Gets or sets a value indicating whether to allow resizeing")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool AllowResize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to allow moving
        /// </summary>
        [Description("Gets or sets a value indicating whether to allow moving")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool AllowMove { get; set; }

        /// <summary>
        /// Backing field for MoveModifier, starting at None.
        /// </summary>
        MoveResizeModifierKeys moveModifier;
        /// <summary>
        /// Gets or sets the move modifier key
        /// </summary>
        [Description("Gets or sets the move modifier key")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(MoveResizeModifierKeys.None)]
        public MoveResizeModifierKeys MoveModifier
        {
            get { return moveModifier; }
            set 
            {
                // Equal modifiers would make both tests match the same keys, and the resize test
                // in WndProc would always win.
                if (ResizeModifier == value)
                {
                    throw new ArgumentException("Value equals ResizeModifier");
                }
                moveModifier = value;
            }
        }

        MoveResizeModifierKeys resizeModifier;
        /// <summary>
        /// Gets or sets the resize modifier.
        /// </summary>
        [Description("Gets or sets the resize modifier.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(MoveResizeModifierKeys.None)]
        public MoveResizeModifierKeys ResizeModifier
        {
            get { return resizeModifier; }
            set 
            {
                // Same rule as MoveModifier, checked from the other side.
                if (MoveModifier == value)
                {
                    throw new ArgumentException("Value equals MoveModifier");
                }
                resizeModifier = value;
            }
        }

        #endregion

        #region Constructor

        public ResizeableBorderlessForm()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WMNCHITTEST)
            {
                // The enum values equal the Keys bits for Shift, Control and Alt, so the int
                // comparison works. A match must be exact: holding Ctrl+Shift does not match Ctrl
                // alone.
                if (((int)ModifierKeys == (int)ResizeModifier) && AllowResize)
                {
                    // Resize
                    Point pt = new Point(unchecked((int)m.LParam.ToInt64()));
                    // LParam packs the screen x and y into its low and high 16-bit words, which
                    // Point(int) splits; the point is then made client-relative to compare with
                    // Width and Height.
                    pt = this.PointToClient(pt);
                    // Corners are tested before plain edges so a point in two bands gets the
                    // corner code. Example with Width 200 and band 5: (198, 2) gives X > 195 and Y
                    // < 5, so HTTOPRIGHT. Points outside every band fall through to default
                    // handling.
                    if (pt.X < ResizeRegionWidth && pt.Y < ResizeRegionWidth)
                    {
                        m.Result = (IntPtr)HTTOPLEFT;
                    }
                    else if (pt.X > this.Width - ResizeRegionWidth && pt.Y < ResizeRegionWidth)
                    {
                        m.Result = (IntPtr)HTTOPRIGHT;
                    }
                    else if (pt.Y < ResizeRegionWidth)
                        m.Result = (IntPtr)HTTOP;
                    else if (pt.X < ResizeRegionWidth && pt.Y > this.Height - ResizeRegionWidth)
                    {
                        m.Result = (IntPtr)HTBOTTOMLEFT;
                    }
                    else if (pt.X > this.Width - ResizeRegionWidth && pt.Y > this.Height - ResizeRegionWidth)
                    {
                        m.Result = (IntPtr)HTBOTTOMRIGHT;
                    }
                    else if (pt.Y > this.Height - ResizeRegionWidth)
                        m.Result = (IntPtr)HTBOTTOM;
                    else if (pt.X < ResizeRegionWidth)
                        m.Result = (IntPtr)HTLEFT;
                    else if (pt.X > this.Width - ResizeRegionWidth)
                        m.Result = (IntPtr)HTRIGHT;
                    else
                        base.WndProc(ref m);
                }
                else if (((int)ModifierKeys == (int)MoveModifier) && AllowMove)
                {
                    // Move to anywhere
                    m.Result = (IntPtr)HTCAPTION;
                }
                else
                {
                    // Neither modifier match applies, so default hit-testing keeps normal
                    // behaviour.
                    base.WndProc(ref m);
                }
            }
            else
            {
                // Every other message passes through unchanged.
                base.WndProc(ref m);
            }
        }

        #endregion
    }

    #region Enumerations

    /// <summary>
    /// Modifier keys that can be used for the move or resize function.
    /// </summary>
    [Flags]
    public enum MoveResizeModifierKeys
    {
        /// <summary>
        /// No modifier key.
        /// </summary>
        None = 0x0,
        /// <summary>
        /// The Alt modifier key.
        /// </summary>
        Alt = 0x40000,
        /// <summary>
        /// The Ctrl modifier key.
        /// </summary>
        Ctrl = 0x20000,
        /// <summary>
        /// The Shift modifier key.
        /// </summary>
        Shift = 0x10000
    };

    #endregion
}
