// Stand-in for DevExpress Utils (not served): appearance settings, format info, image collections
// and the tooltip controller, built on System.Windows.Forms.ToolTip and ImageList.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum VertAlignment { Default, Top, Center, Bottom }
    public enum WordWrap { Default, Wrap, NoWrap }
    public enum FormatType { None, Numeric, DateTime, Custom }
    public enum ToolTipLocation { Default, Fixed, BottomLeft, BottomCenter, BottomRight, TopLeft, TopCenter, TopRight, LeftTop, LeftCenter, LeftBottom, RightTop, RightCenter, RightBottom }
    public enum ToolTipType { Default, Standard, SuperTip }
    public enum ToolTipIconSize { Small, Large }
    public enum ToolTipIconType { None, Application, Asterisk, Error, Exclamation, Hand, Information, Question, Warning, WindLogo }
    public enum EditorShowMode { Default, MouseDown, MouseUp, Click, MouseDownFocused }
    public enum Locations { Default, Left, Top, Right, Bottom }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseBorderColor { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
        public VertAlignment VAlignment { get; set; }
        public WordWrap WordWrap { get; set; }
        public StringTrimming Trimming { get; set; }
    }

    /// <summary>Colours, font and text layout of an element; owners read them when they paint.</summary>
    public class AppearanceObject
    {
        Font font;
        Color backColor, foreColor;
        public static Font DefaultFont { get; set; } = Control.DefaultFont;
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
        public event EventHandler Changed;
        public Font Font { get => font ?? DefaultFont; set { font = value; Options.UseFont = value != null; Changed?.Invoke(this, EventArgs.Empty); } }
        public Color BackColor { get => backColor; set { backColor = value; Options.UseBackColor = !value.IsEmpty; Changed?.Invoke(this, EventArgs.Empty); } }
        public Color BackColor2 { get; set; }
        public Color ForeColor { get => foreColor; set { foreColor = value; Options.UseForeColor = !value.IsEmpty; Changed?.Invoke(this, EventArgs.Empty); } }
        public Color BorderColor { get; set; }
        public LinearGradientMode GradientMode { get; set; }
        public Image Image { get; set; }

        public virtual void Assign(AppearanceObject source)
        {
            font = source.font; backColor = source.backColor; foreColor = source.foreColor;
            BackColor2 = source.BackColor2; BorderColor = source.BorderColor; GradientMode = source.GradientMode;
            TextOptions.HAlignment = source.TextOptions.HAlignment; TextOptions.VAlignment = source.TextOptions.VAlignment; TextOptions.WordWrap = source.TextOptions.WordWrap;
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Fills a rectangle with the back colour(s) of this appearance.</summary>
        public void FillRectangle(Graphics g, Rectangle r)
        {
            if (backColor.IsEmpty || r.Width <= 0 || r.Height <= 0) return;
            if (BackColor2.IsEmpty) { using (var b = new SolidBrush(backColor)) g.FillRectangle(b, r); }
            else { using (var b = new LinearGradientBrush(r, backColor, BackColor2, GradientMode)) g.FillRectangle(b, r); }
        }
    }

    public class SerializableAppearanceObject : AppearanceObject { }

    /// <summary>Formats a value with FormatString according to FormatType.</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = "";
        public IFormatProvider Format { get; set; }

        public virtual string GetDisplayText(object val)
        {
            if (val == null || val is DBNull) return "";
            if (FormatType != FormatType.None && !string.IsNullOrEmpty(FormatString))
            {
                if (Format is ICustomFormatter cf) return cf.Format(FormatString, val, Format);
                return FormatString.Contains("{") ? string.Format(FormatString, val) : (val is IFormattable f ? f.ToString(FormatString, null) : val.ToString());
            }
            return val.ToString();
        }
    }

    public class ToolTipControlInfo
    {
        public ToolTipControlInfo() { }
        public ToolTipControlInfo(object obj, string text) { Object = obj; Text = text; }
        public ToolTipControlInfo(object obj, string text, string title) : this(obj, text) { Title = title; }
        public ToolTipControlInfo(object obj, string text, string title, ToolTipIconType iconType) : this(obj, text, title) { IconType = iconType; }
        public object Object { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
        public SuperToolTip SuperTip { get; set; }
        public ToolTipIconType IconType { get; set; }
        public ToolTipType ToolTipType { get; set; }
        public ToolTipLocation ToolTipLocation { get; set; }
        public int Interval { get; set; }
    }

    public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
    {
        public ToolTipControllerGetActiveObjectInfoEventArgs(Control control, object viewInfo, ToolTipControlInfo info, Point position)
        { SelectedControl = control; ViewInfo = viewInfo; Info = info; ControlMousePosition = position; }
        public Control SelectedControl { get; }
        public object ViewInfo { get; }
        public ToolTipControlInfo Info { get; set; }
        public Point ControlMousePosition { get; }
    }
    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

    public class ToolTipControllerShowEventArgs : EventArgs
    {
        public string ToolTip { get; set; }
        public string Title { get; set; }
        public ToolTipIconType IconType { get; set; }
        public ToolTipLocation ToolTipLocation { get; set; }
        public SuperToolTip SuperTip { get; set; }
        public bool ShowBeak { get; set; }
        public bool Rounded { get; set; }
        public ToolTipType ToolTipType { get; set; }
        public DefaultBoolean AllowHtmlText { get; set; }
        public Control SelectedControl { get; set; }
    }

    public class ToolTipControllerCalcSizeEventArgs : EventArgs
    {
        public ToolTipControllerCalcSizeEventArgs(Size size) { Size = size; }
        public Size Size { get; set; }
    }
    public delegate void ToolTipControllerCalcSizeEventHandler(object sender, ToolTipControllerCalcSizeEventArgs e);

    /// <summary>Shows hints for its client controls, asking GetActiveObjectInfo what to show under the mouse.</summary>
    public class ToolTipController : Component
    {
        readonly ToolTip tip = new ToolTip();
        Control hintControl;
        object activeObject;

        public ToolTipController() { }
        public ToolTipController(IContainer container) { container?.Add(this); }

        public static ToolTipController DefaultController { get; } = new ToolTipController();

        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;
        public event ToolTipControllerCalcSizeEventHandler CalcSize;

        public int AutoPopDelay { get => tip.AutoPopDelay; set => tip.AutoPopDelay = value; }
        public int InitialDelay { get => tip.InitialDelay; set => tip.InitialDelay = value; }
        public bool ShowBeak { get; set; }
        public bool Rounded { get; set; }
        public bool AllowHtmlText { get; set; }
        public ToolTipType ToolTipType { get; set; }
        /// <summary>Where ShowHint places a hint when no place is given.</summary>
        public ToolTipLocation ToolTipLocation { get; set; }
        public DefaultBoolean CloseOnClick { get; set; }
        public ToolTipIconSize IconSize { get; set; }
        public ToolTipIconType IconType { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        /// <summary>Starts tracking the mouse over a control so that its hints are shown.</summary>
        public void AddClientControl(Control control)
        {
            control.MouseMove += ClientMouseMove;
            control.MouseLeave += ClientMouseLeave;
        }

        public void RemoveClientControl(Control control)
        {
            control.MouseMove -= ClientMouseMove;
            control.MouseLeave -= ClientMouseLeave;
        }

        void ClientMouseLeave(object sender, EventArgs e) { activeObject = null; tip.Hide((Control)sender); }

        void ClientMouseMove(object sender, MouseEventArgs e)
        {
            var c = (Control)sender;
            var args = new ToolTipControllerGetActiveObjectInfoEventArgs(c, null, null, e.Location);
            GetActiveObjectInfo?.Invoke(this, args);
            var info = args.Info;
            if (info == null && c is IToolTipOwner owner && !string.IsNullOrEmpty(owner.ToolTipText))
                info = new ToolTipControlInfo(c, owner.ToolTipText, owner.ToolTipTitle);
            if (info == null) { if (activeObject != null) { activeObject = null; tip.Hide(c); } return; }
            if (Equals(info.Object, activeObject)) return;
            activeObject = info.Object;
            string text = info.SuperTip != null ? info.SuperTip.ToString() : info.Text;
            tip.ToolTipTitle = info.SuperTip == null ? info.Title ?? "" : "";
            tip.Show(text ?? "", c, e.X + 12, e.Y + 18, tip.AutoPopDelay);
        }

        Point Place(Control control, Size size, ToolTipLocation location)
        {
            switch (location)
            {
                case ToolTipLocation.TopLeft: return new Point(0, -size.Height);
                case ToolTipLocation.TopCenter: return new Point((control.Width - size.Width) / 2, -size.Height);
                case ToolTipLocation.TopRight: return new Point(control.Width - size.Width, -size.Height);
                case ToolTipLocation.RightCenter: return new Point(control.Width, (control.Height - size.Height) / 2);
                case ToolTipLocation.BottomRight: return new Point(control.Width - size.Width, control.Height);
                case ToolTipLocation.BottomCenter: return new Point((control.Width - size.Width) / 2, control.Height);
                default: return new Point(0, control.Height);
            }
        }

        void Show(string text, string title, Control control, Point? screenPoint, ToolTipLocation location)
        {
            HideHint();
            if (location == ToolTipLocation.Default) location = ToolTipLocation;
            text = text ?? "";
            var size = TextRenderer.MeasureText(text, Appearance.Font);
            size.Height += string.IsNullOrEmpty(title) ? 8 : 8 + TextRenderer.MeasureText(title, Appearance.Font).Height;
            var calc = new ToolTipControllerCalcSizeEventArgs(size);
            CalcSize?.Invoke(this, calc);
            if (control == null) control = Form.ActiveForm;
            if (control == null) return;
            hintControl = control;
            tip.ToolTipTitle = title ?? "";
            var p = screenPoint.HasValue ? control.PointToClient(screenPoint.Value) : Place(control, calc.Size, location);
            tip.Show(text, control, p, AutoPopDelay);
        }

        public void ShowHint(string toolTip) => Show(toolTip, null, null, Control.MousePosition, ToolTipLocation.Default);
        public void ShowHint(string toolTip, Point cursorPosition) => Show(toolTip, null, Form.ActiveForm, cursorPosition, ToolTipLocation.Default);
        public void ShowHint(string toolTip, string title) => Show(toolTip, title, null, Control.MousePosition, ToolTipLocation.Default);
        public void ShowHint(string toolTip, string title, Point cursorPosition) => Show(toolTip, title, Form.ActiveForm, cursorPosition, ToolTipLocation.Default);
        public void ShowHint(string toolTip, string title, ToolTipLocation location) => Show(toolTip, title, null, Control.MousePosition, location);
        public void ShowHint(string toolTip, string title, ToolTipLocation location, Point cursorPosition) => Show(toolTip, title, Form.ActiveForm, cursorPosition, location);
        public void ShowHint(string toolTip, string title, Control control, ToolTipLocation location) => Show(toolTip, title, control, null, location);
        public void ShowHint(string toolTip, ToolTipLocation location) => Show(toolTip, null, null, Control.MousePosition, location);
        public void ShowHint(ToolTipControllerShowEventArgs args, Control control)
            => Show(args.SuperTip != null ? args.SuperTip.ToString() : args.ToolTip, args.Title, control, null, args.ToolTipLocation);
        public void ShowHint(ToolTipControllerShowEventArgs args, Point cursorPosition)
            => Show(args.SuperTip != null ? args.SuperTip.ToString() : args.ToolTip, args.Title, Form.ActiveForm, cursorPosition, args.ToolTipLocation);
        public void ShowHint(ToolTipControlInfo info)
            => Show(info.SuperTip != null ? info.SuperTip.ToString() : info.Text, info.Title, null, Control.MousePosition, info.ToolTipLocation);

        public void HideHint()
        {
            if (hintControl != null && !hintControl.IsDisposed) tip.Hide(hintControl);
            hintControl = null;
        }

        protected override void Dispose(bool disposing) { if (disposing) tip.Dispose(); base.Dispose(disposing); }
    }

    /// <summary>Controls that carry their own hint text for a ToolTipController.</summary>
    public interface IToolTipOwner
    {
        string ToolTipText { get; }
        string ToolTipTitle { get; }
    }

    /// <summary>Gives the controls of a form one shared ToolTipController.</summary>
    public class DefaultToolTipController : Component
    {
        public DefaultToolTipController() { }
        public DefaultToolTipController(IContainer container) { container?.Add(this); }
        public ToolTipController DefaultController { get; } = new ToolTipController();
        public void SetAllowHtmlText(Control control, DefaultBoolean value) { }
    }

    public abstract class BaseToolTipItem
    {
        public string Text { get; set; }
        public int ImageIndex { get; set; } = -1;
        public ImageCollection Images { get; set; }
        public Image Image { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }
    public class ToolTipItem : BaseToolTipItem { }
    public class ToolTipTitleItem : ToolTipItem { }
    public class ToolTipSeparatorItem : BaseToolTipItem { }

    /// <summary>A hint made of title, text and separator items.</summary>
    public class SuperToolTip
    {
        public List<BaseToolTipItem> Items { get; } = new List<BaseToolTipItem>();
        public bool AllowHtmlText { get; set; }
        public int MaxWidth { get; set; }
        public override string ToString()
        {
            var parts = new List<string>();
            foreach (var i in Items) parts.Add(i is ToolTipSeparatorItem ? "" : i.Text);
            return string.Join(Environment.NewLine, parts);
        }
    }

    /// <summary>Images saved by the designer; here a holder of an image list.</summary>
    [Serializable]
    public class ImageCollectionStreamer
    {
        public ImageCollectionStreamer() { }
        public List<Image> Images { get; } = new List<Image>();
    }

    /// <summary>A list of images shown by index.</summary>
    public class ImageCollection : Component, ISupportInitialize
    {
        readonly ImageList list = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
        public ImageCollection() { }
        public ImageCollection(IContainer container) { container?.Add(this); }
        public ImageList.ImageCollection Images => list.Images;
        public ImageList ImageList => list;
        public Color TransparentColor { get => list.TransparentColor; set => list.TransparentColor = value; }
        public ImageCollectionStreamer ImageStream
        {
            get { var s = new ImageCollectionStreamer(); foreach (Image i in list.Images) s.Images.Add(i); return s; }
            set { list.Images.Clear(); if (value != null) foreach (var i in value.Images) list.Images.Add(i); }
        }
        public void BeginInit() { }
        public void EndInit() { }
        protected override void Dispose(bool disposing) { if (disposing) list.Dispose(); base.Dispose(disposing); }
    }

    /// <summary>A key combination of a menu item.</summary>
    public class KeyShortcut
    {
        public KeyShortcut(Keys key) { Key = key; }
        public static readonly KeyShortcut Empty = new KeyShortcut(Keys.None);
        public Keys Key { get; }
        public override string ToString() => Key == Keys.None ? "" : new KeysConverter().ConvertToString(Key);
    }

    public class DXMouseEventArgs : MouseEventArgs
    {
        public DXMouseEventArgs(MouseButtons buttons, int clicks, int x, int y, int delta) : base(buttons, clicks, x, y, delta) { }
        public bool Handled { get; set; }
        public static DXMouseEventArgs GetMouseArgs(MouseEventArgs e)
            => e as DXMouseEventArgs ?? new DXMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta);
    }
}

namespace DevExpress.Utils.Localization { internal static class NamespaceMarker { } }

namespace DevExpress.Utils.ViewInfo { internal static class NamespaceMarker { } }
