// Stand-in for DevExpress XtraEditors forms, buttons, labels and panels (not served): each is the
// matching WinForms control (Form, UserControl, Button, Label, Panel, SplitContainer, MessageBox)
// with the appearance settings applied to it.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.LookAndFeel.Helpers;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    static class AppearanceHelper
    {
        /// <summary>Puts the used settings of an appearance on a control, now and whenever they change.</summary>
        public static void Bind(Control c, AppearanceObject a)
        {
            a.Changed += (s, e) => Apply(c, a);
            c.HandleCreated += (s, e) => Apply(c, a);
        }
        public static void Apply(Control c, AppearanceObject a)
        {
            if (a.Options.UseFont) c.Font = a.Font;
            if (a.Options.UseForeColor && !a.ForeColor.IsEmpty) c.ForeColor = a.ForeColor;
            if (a.Options.UseBackColor && !a.BackColor.IsEmpty) c.BackColor = a.BackColor;
        }
        public static ContentAlignment Align(AppearanceObject a, ContentAlignment def)
        {
            if (!a.Options.UseTextOptions && a.TextOptions.HAlignment == HorzAlignment.Default && a.TextOptions.VAlignment == VertAlignment.Default) return def;
            int bit = (int)Math.Log((int)def, 2);
            int col = a.TextOptions.HAlignment == HorzAlignment.Center ? 1 : a.TextOptions.HAlignment == HorzAlignment.Far ? 2 : a.TextOptions.HAlignment == HorzAlignment.Near ? 0 : bit % 4;
            int row = a.TextOptions.VAlignment == VertAlignment.Top ? 0 : a.TextOptions.VAlignment == VertAlignment.Center ? 1 : a.TextOptions.VAlignment == VertAlignment.Bottom ? 2 : bit / 4;
            return (ContentAlignment)(1 << (row * 4 + col));
        }
    }

    public class XtraForm : Form
    {
        public XtraForm() { LookAndFeel = new FormUserLookAndFeel(this); AppearanceHelper.Bind(this, Appearance); }
        public FormUserLookAndFeel LookAndFeel { get; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        internal DialogResult? clickResult;
        /// <summary>While a SimpleButton's Click handlers run, the button's result, which they may change (None keeps the form open), as on .NET.</summary>
        public new DialogResult DialogResult { get => clickResult ?? base.DialogResult; set { if (clickResult.HasValue) clickResult = value; else base.DialogResult = value; } }
    }

    public class XtraUserControl : UserControl
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    /// <summary>A push button; ToolTip is shown through the default tooltip controller.</summary>
    public class SimpleButton : Button, IToolTipOwner
    {
        ToolTipController controller;
        object imageList;
        ImageLocation imageLocation;
        public SimpleButton() { UseVisualStyleBackColor = true; AppearanceHelper.Bind(this, Appearance); ToolTipController = null; }
        /// <summary>
        /// As in .NET, the Click handlers run before the form closes with the button's DialogResult
        /// (Mono's Form closes a modal form as soon as its DialogResult is set, before them).
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            var result = DialogResult;
            var form = FindForm();
            // a form shown again keeps its last result under Mono (.NET clears it when it shows the form)
            if (form != null && result != DialogResult.None) form.DialogResult = DialogResult.None;
            var xf = result != DialogResult.None ? form as XtraForm : null;
            if (xf != null) xf.clickResult = result;
            DialogResult = DialogResult.None;
            base.OnClick(e);
            DialogResult = result;
            if (xf != null) { result = xf.clickResult.Value; xf.clickResult = null; }
            if (form != null && result != DialogResult.None && form.DialogResult == DialogResult.None)
                form.DialogResult = result;
        }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        /// <summary>
        /// Only stored in this stub: the StyleController's appearance is never applied to the
        /// button, unlike DevExpress, where the button takes its appearance from its style
        /// controller.
        /// </summary>
        public object StyleController { get; set; }
        /// <summary>
        /// Only stored in this stub: the border of the button does not change with it, as it does
        /// in DevExpress.
        /// </summary>
        public BorderStyles ButtonStyle { get; set; }
        public bool AllowFocus { get => GetStyle(ControlStyles.Selectable); set => SetStyle(ControlStyles.Selectable, value); }
        public bool AutoWidthInLayoutControl { get; set; }
        public string ToolTip { get; set; }
        public string ToolTipTitle { get; set; }
        public ToolTipIconType ToolTipIconType { get; set; }
        public SuperToolTip SuperTip { get; set; }
        /// <summary>
        /// Only ToolTip or SuperTip gives the tooltip text in this stub, so ToolTipTitle and
        /// ToolTipIconType are never shown; DevExpress shows them as the tooltip's title and icon.
        /// </summary>
        string IToolTipOwner.ToolTipText => SuperTip != null ? SuperTip.ToString() : ToolTip;
        public ToolTipController ToolTipController
        {
            get => controller;
            set { (controller ?? ToolTipController.DefaultController).RemoveClientControl(this); controller = value; (value ?? ToolTipController.DefaultController).AddClientControl(this); }
        }
        /// <summary>An ImageCollection or ImageList holding the image shown by ImageIndex.</summary>
        public new object ImageList
        {
            get => imageList;
            set { imageList = value; base.ImageList = value is ImageCollection ic ? ic.ImageList : value as ImageList; }
        }
        public ImageLocation ImageLocation
        {
            get => imageLocation;
            set
            {
                imageLocation = value;
                switch (value)
                {
                    case ImageLocation.TopCenter: ImageAlign = ContentAlignment.TopCenter; TextImageRelation = TextImageRelation.ImageAboveText; break;
                    case ImageLocation.MiddleCenter: ImageAlign = ContentAlignment.MiddleCenter; TextImageRelation = TextImageRelation.Overlay; break;
                    case ImageLocation.MiddleRight: ImageAlign = ContentAlignment.MiddleRight; TextImageRelation = TextImageRelation.TextBeforeImage; break;
                    case ImageLocation.BottomCenter: ImageAlign = ContentAlignment.BottomCenter; TextImageRelation = TextImageRelation.TextAboveImage; break;
                    default: ImageAlign = ContentAlignment.MiddleLeft; TextImageRelation = TextImageRelation.ImageBeforeText; break;
                }
            }
        }
    }

    /// <summary>
    /// A split button: a mouse click on its arrow part (at the right) opens its DropDownControl (a popup
    /// menu or context menu) below itself; any other click raises Click.
    /// </summary>
    public class DropDownButton : SimpleButton
    {
        bool onArrow;
        public object DropDownControl { get; set; }
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            onArrow = mevent.X >= Width - 16;
            base.OnMouseUp(mevent);
            onArrow = false;
        }
        protected override void OnClick(EventArgs e)
        {
            if (onArrow) ShowDropDown();
            else base.OnClick(e);
        }
        void ShowDropDown()
        {
            var p = PointToScreen(new Point(0, Height));
            if (DropDownControl is IDXDropDownControl dx) dx.Show(null, this, new Point(0, Height));
            else if (DropDownControl is ContextMenuStrip cms) cms.Show(p);
        }
        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            int x = Width - 12, y = Height / 2 - 1;
            pevent.Graphics.FillPolygon(Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText, new[] { new Point(x, y), new Point(x + 6, y), new Point(x + 3, y + 3) });
        }
    }

    public class LabelControl : Label, IToolTipOwner
    {
        LabelAutoSizeMode autoSizeMode = LabelAutoSizeMode.Default;
        public LabelControl()
        {
            AutoSize = true;
            Appearance.Changed += (s, e) => ApplyAppearance();
            HandleCreated += (s, e) => ApplyAppearance();
            ToolTipController.DefaultController.AddClientControl(this);
        }
        void ApplyAppearance()
        {
            AppearanceHelper.Apply(this, Appearance);
            TextAlign = AppearanceHelper.Align(Appearance, ContentAlignment.TopLeft);
        }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public object StyleController { get; set; }
        /// <summary>
        /// Only stored in this stub: the label draws no border for it, unlike DevExpress, which
        /// draws the chosen border.
        /// </summary>
        public new BorderStyles BorderStyle { get; set; }
        public string ToolTip { get; set; }
        public string ToolTipTitle { get; set; }
        public SuperToolTip SuperTip { get; set; }
        string IToolTipOwner.ToolTipText => SuperTip != null ? SuperTip.ToString() : ToolTip;
        /// <summary>Vertical: the width stays and the text wraps; None: the size stays.</summary>
        public LabelAutoSizeMode AutoSizeMode
        {
            get => autoSizeMode;
            set { autoSizeMode = value; AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal; if (value == LabelAutoSizeMode.Vertical) FitHeight(); }
        }
        void FitHeight()
        {
            if (autoSizeMode != LabelAutoSizeMode.Vertical || Width <= 0) return;
            Height = TextRenderer.MeasureText(Text, Font, new Size(Width, int.MaxValue), TextFormatFlags.WordBreak).Height + Padding.Vertical;
        }
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); FitHeight(); }
        protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); FitHeight(); }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        BorderStyles borderStyle;
        public PanelControl() { AppearanceHelper.Bind(this, Appearance); base.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        /// <summary>
        /// Only stored in this stub: the panel does not change how it shows text for it, unlike
        /// DevExpress, which uses it to turn on HTML formatting in its text.
        /// </summary>
        public DefaultBoolean AllowHtmlText { get; set; }
        public new BorderStyles BorderStyle
        {
            get => borderStyle;
            set { borderStyle = value; base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : value == BorderStyles.Style3D ? System.Windows.Forms.BorderStyle.Fixed3D : System.Windows.Forms.BorderStyle.FixedSingle; }
        }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A panel with a caption bar (at the top, or where CaptionLocation says).</summary>
    public class GroupControl : PanelControl
    {
        Locations captionLocation;
        public GroupControl()
        {
            base.BorderStyle = BorderStyles.Simple;
            SetStyle(ControlStyles.ResizeRedraw, true);
            AppearanceCaption.Changed += (s, e) => { UpdatePadding(); Invalidate(); };
            UpdatePadding();
        }
        public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();
        public Locations CaptionLocation { get => captionLocation; set { captionLocation = value; UpdatePadding(); Invalidate(); } }
        int CaptionHeight => (AppearanceCaption.Options.UseFont ? AppearanceCaption.Font : Font).Height + 6;
        void UpdatePadding()
        {
            int h = CaptionHeight;
            Padding = captionLocation == Locations.Bottom ? new Padding(2, 2, 2, h + 2) : captionLocation == Locations.Left ? new Padding(h + 2, 2, 2, 2) : captionLocation == Locations.Right ? new Padding(2, 2, h + 2, 2) : new Padding(2, h + 2, 2, 2);
        }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); UpdatePadding(); }
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int h = CaptionHeight;
            var r = captionLocation == Locations.Bottom ? new Rectangle(0, Height - h, Width, h) : new Rectangle(0, 0, Width, h);
            using (var b = new SolidBrush(SystemColors.ControlLight)) e.Graphics.FillRectangle(b, r);
            TextRenderer.DrawText(e.Graphics, Text, AppearanceCaption.Options.UseFont ? AppearanceCaption.Font : Font, Rectangle.Inflate(r, -4, 0),
                Enabled ? ForeColor : SystemColors.GrayText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
        }
    }

    public enum SplitFixedPanel { None, Panel1, Panel2 }

    /// <summary>Two panels with a movable splitter.</summary>
    public class SplitContainerControl : SplitContainer, ISupportInitialize
    {
        SplitFixedPanel fixedPanel = SplitFixedPanel.Panel1;
        public SplitContainerControl() { base.FixedPanel = System.Windows.Forms.FixedPanel.Panel1; }
        /// <summary>
        /// Each read gives a new wrapper around the SplitContainer panel, so two reads of Panel1
        /// are not the same object and the wrapper is not a Control; in DevExpress, Panel1 is one
        /// lasting panel control.
        /// </summary>
        public new SplitGroupPanel Panel1 => new SplitGroupPanel(this, base.Panel1);
        public new SplitGroupPanel Panel2 => new SplitGroupPanel(this, base.Panel2);
        int position = -1;
        /// <summary>The splitter distance; kept until the control is big enough to take it.</summary>
        public int SplitterPosition { get => position >= 0 ? position : SplitterDistance; set { position = value; ApplyPosition(); } }
        void ApplyPosition()
        {
            int size = Orientation == Orientation.Vertical ? Width : Height;
            if (position < 0 || position < Panel1MinSize || position > size - Panel2MinSize - SplitterWidth) return;
            SplitterDistance = position; position = -1;
        }
        protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); ApplyPosition(); }
        /// <summary>True: the panels stand side by side.</summary>
        public bool Horizontal { get => Orientation == Orientation.Vertical; set => Orientation = value ? Orientation.Vertical : Orientation.Horizontal; }
        public new SplitFixedPanel FixedPanel { get => fixedPanel; set { fixedPanel = value; base.FixedPanel = (System.Windows.Forms.FixedPanel)value; } }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>One side of a SplitContainerControl.</summary>
    public class SplitGroupPanel
    {
        readonly SplitContainerControl owner;
        readonly SplitterPanel panel;
        internal SplitGroupPanel(SplitContainerControl owner, SplitterPanel panel) { this.owner = owner; this.panel = panel; }
        public Control.ControlCollection Controls => panel.Controls;
        public string Text { get => panel.Text; set => panel.Text = value; }
        bool IsFirst => ReferenceEquals(panel, ((SplitContainer)owner).Panel1);
        public int MinSize { get => IsFirst ? owner.Panel1MinSize : owner.Panel2MinSize; set { if (IsFirst) owner.Panel1MinSize = value; else owner.Panel2MinSize = value; } }
    }

    /// <summary>Keeps appearance settings shared by several editors.</summary>
    public class StyleController : Component
    {
        public StyleController() { }
        public StyleController(IContainer container) { container?.Add(this); }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
    }

    /// <summary>Message boxes: the system MessageBox.</summary>
    public static class XtraMessageBox
    {
        public static DialogResult Show(string text) => MessageBox.Show(text);
        public static DialogResult Show(string text, string caption) => MessageBox.Show(text, caption);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) => MessageBox.Show(text, caption, buttons);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(text, caption, buttons, icon);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) => MessageBox.Show(text, caption, buttons, icon, defaultButton);
        public static DialogResult Show(IWin32Window owner, string text) => MessageBox.Show(owner, text);
        public static DialogResult Show(IWin32Window owner, string text, string caption) => MessageBox.Show(owner, text, caption);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons) => MessageBox.Show(owner, text, caption, buttons);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(owner, text, caption, buttons, icon);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) => MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
        /// <summary>
        /// The look-and-feel argument is ignored in this stub, which always shows the system
        /// MessageBox; DevExpress uses it to draw a skinned message box.
        /// </summary>
        public static DialogResult Show(UserLookAndFeel lookAndFeel, string text) => MessageBox.Show(text);
        public static DialogResult Show(UserLookAndFeel lookAndFeel, string text, string caption) => MessageBox.Show(text, caption);
        public static DialogResult Show(UserLookAndFeel lookAndFeel, string text, string caption, MessageBoxButtons buttons) => MessageBox.Show(text, caption, buttons);
        public static DialogResult Show(UserLookAndFeel lookAndFeel, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(text, caption, buttons, icon);
        public static DialogResult Show(UserLookAndFeel lookAndFeel, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) => MessageBox.Show(text, caption, buttons, icon, defaultButton);
        public static DialogResult Show(UserLookAndFeel lookAndFeel, IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(owner, text, caption, buttons, icon);
        public static DialogResult Show(UserLookAndFeel lookAndFeel, IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) => MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
    }
}

namespace DevExpress.Utils.Menu
{
    /// <summary>A menu a DropDownButton can open (a popup menu of the bars).</summary>
    public interface IDXDropDownControl
    {
        void Show(object manager, Control control, Point pos);
    }
}
