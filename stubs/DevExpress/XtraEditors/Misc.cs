// Stand-in for DevExpress XtraEditors.ViewInfo, .Drawing, .DXErrorProvider, DevExpress.Accessibility
// and Utils.Frames/Utils.Drawing (not served): the types custom editors name when they register;
// the editors here draw through their WinForms controls.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.ViewInfo
{
    public class TextEditViewInfo { }
    public class ButtonEditViewInfo : TextEditViewInfo { }
}

namespace DevExpress.XtraEditors.Drawing
{
    public class BaseEditPainter { }
    public class TextEditPainter : BaseEditPainter { }
    public class ButtonEditPainter : TextEditPainter { }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    /// <summary>Shows an error icon beside a control.</summary>
    public class DXErrorProvider : ErrorProvider { }
}

namespace DevExpress.Accessibility
{
    public class PopupEditAccessible { }
}

namespace DevExpress.Utils.Drawing
{
    public enum ProgressAnimationMode { Default, Cycle, PingPong }
}

namespace DevExpress.Utils.Frames
{
    /// <summary>A framed note with an arrow image before its text.</summary>
    public class NotePanel : Panel
    {
        Image arrowImage;
        public NotePanel() { SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true); BackColor = SystemColors.Info; }
        public Image ArrowImage { get => arrowImage; set { arrowImage = value; Invalidate(); } }
        public new BorderStyles BorderStyle { get; set; }
        protected override void OnTextChanged(System.EventArgs e) { base.OnTextChanged(e); Invalidate(); }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int x = 4;
            if (arrowImage != null) { e.Graphics.DrawImage(arrowImage, x, (Height - arrowImage.Height) / 2); x += arrowImage.Width + 4; }
            if (BorderStyle != BorderStyles.NoBorder) ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(x, 0, Width - x - 4, Height), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }
    }
}
