// Stand-in for the third-party "LineNumbers_For_RichTextBox" control (a free WinForms control, not served
// as a package): a strip that paints the line numbers of its ParentRichTextBox and marks DebugLine (the
// script line being run). Only the members ComLog sets are here; the look settings are kept as properties.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace LineNumbers
{
    public class LineNumbers_For_RichTextBox : Control
    {
        public enum LineNumberDockSide { None, Left, Right, Height }

        private RichTextBox parentRichTextBox;
        private int debugLine;

        public LineNumbers_For_RichTextBox()
        {
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        public RichTextBox ParentRichTextBox
        {
            get { return this.parentRichTextBox; }
            set
            {
                this.parentRichTextBox = value;
                if (value != null)
                {
                    value.TextChanged += (s, e) => this.Invalidate();
                    value.VScroll += (s, e) => this.Invalidate();
                    value.Resize += (s, e) => this.Invalidate();
                }
                this.Invalidate();
            }
        }

        /// <summary>Line (1-based) marked as the one being run; 0 marks none.</summary>
        public int DebugLine
        {
            get { return this.debugLine; }
            set { this.debugLine = value; this.Invalidate(); }
        }

        /// <summary>
        /// These look settings are only stored. OnPaint reads Show_LineNrs alone, so gradients,
        /// grid, border and margin lines, hexadecimal or zero-padded numbers, alignment, offset,
        /// docking and auto-sizing change nothing here, unlike the published control, which draws
        /// and applies them.
        /// </summary>
        public bool _SeeThroughMode_ { get; set; }
        public bool AutoSizing { get; set; }
        public Color BackgroundGradient_AlphaColor { get; set; }
        public Color BackgroundGradient_BetaColor { get; set; }
        public LinearGradientMode BackgroundGradient_Direction { get; set; }
        public Color BorderLines_Color { get; set; }
        public DashStyle BorderLines_Style { get; set; }
        public float BorderLines_Thickness { get; set; }
        public LineNumberDockSide DockSide { get; set; }
        public Color GridLines_Color { get; set; }
        public DashStyle GridLines_Style { get; set; }
        public float GridLines_Thickness { get; set; }
        public ContentAlignment LineNrs_Alignment { get; set; }
        public bool LineNrs_AntiAlias { get; set; }
        public bool LineNrs_AsHexadecimal { get; set; }
        public bool LineNrs_ClippedByItemRectangle { get; set; }
        public bool LineNrs_LeadingZeroes { get; set; }
        public Size LineNrs_Offset { get; set; }
        public Color MarginLines_Color { get; set; }
        public LineNumberDockSide MarginLines_Side { get; set; }
        public DashStyle MarginLines_Style { get; set; }
        public float MarginLines_Thickness { get; set; }
        public bool Show_BackgroundGradient { get; set; }
        public bool Show_BorderLines { get; set; }
        public bool Show_GridLines { get; set; }
        public bool Show_LineNrs { get; set; }
        public bool Show_MarginLines { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (this.parentRichTextBox == null || !this.Show_LineNrs)
            {
                return;
            }
            int lines = System.Math.Max(1, this.parentRichTextBox.Lines.Length);
            int height = this.parentRichTextBox.Font.Height;
            int first = this.parentRichTextBox.GetLineFromCharIndex(this.parentRichTextBox.GetCharIndexFromPosition(new Point(1, 1)));
            using (Brush brush = new SolidBrush(this.ForeColor))
            {
                for (int i = first; i < lines; i++)
                {
                    int y = (i - first) * height;
                    if (y > this.Height)
                    {
                        break;
                    }
                    if (i + 1 == this.debugLine)
                    {
                        e.Graphics.FillRectangle(Brushes.Yellow, 0, y, this.Width, height);
                    }
                    e.Graphics.DrawString((i + 1).ToString(), this.Font, brush, 0, y);
                }
            }
        }
    }
}
