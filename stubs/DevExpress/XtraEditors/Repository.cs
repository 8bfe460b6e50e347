// Stand-in for DevExpress XtraEditors.Repository and .Registrator (not served): the settings of an
// editor, shared by a standalone editor and the cells of a grid; the registry maps an editor name
// to its editor and settings classes.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Registrator;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemCollection : Collection<RepositoryItem>
    {
        public void AddRange(RepositoryItem[] items) { foreach (var i in items) Add(i); }
    }

    /// <summary>Settings and events of an editor. The events are raised by the editors that use these settings.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        readonly List<BaseEdit> owners = new List<BaseEdit>();
        int updateCount;
        bool readOnly;

        static RepositoryItem() { EditorRegistrationInfo.RegisterStandard(); }

        public virtual string EditorTypeName => "BaseEdit";
        public string Name { get; set; }
        public object Tag { get; set; }
        public bool ReadOnly { get => readOnly; set { readOnly = value; OnPropertiesChanged(); } }
        public bool AutoHeight { get; set; } = true;
        public bool AllowFocused { get; set; } = true;
        public BorderStyles BorderStyle { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceFocused { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);

        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        public event ConvertEditValueEventHandler FormatEditValue;
        public event CustomDisplayTextEventHandler CustomDisplayText;
        public event EventHandler Click;

        internal void RaiseEditValueChanged(object sender) => EditValueChanged?.Invoke(sender, EventArgs.Empty);
        internal bool RaiseEditValueChanging(object sender, ChangingEventArgs e) { EditValueChanging?.Invoke(sender, e); return !e.Cancel; }
        internal void RaiseClick(object sender) => Click?.Invoke(sender, EventArgs.Empty);

        internal void AddOwner(BaseEdit edit) { if (!owners.Contains(edit)) owners.Add(edit); }
        internal void RemoveOwner(BaseEdit edit) => owners.Remove(edit);

        public void BeginUpdate() => updateCount++;
        public void EndUpdate() { if (--updateCount <= 0) { updateCount = 0; OnPropertiesChanged(); } }
        public void BeginInit() => BeginUpdate();
        public void EndInit() => EndUpdate();

        /// <summary>Tells the editors using these settings to show them again.</summary>
        protected internal virtual void OnPropertiesChanged()
        {
            if (updateCount > 0) return;
            foreach (var o in owners.ToArray()) o.ApplyProperties();
        }

        /// <summary>Copies the settings (not the events) of another item.</summary>
        public virtual void Assign(RepositoryItem item)
        {
            if (item == null) return;
            BeginUpdate();
            readOnly = item.readOnly; AutoHeight = item.AutoHeight; AllowFocused = item.AllowFocused; BorderStyle = item.BorderStyle;
            Appearance.Assign(item.Appearance); AppearanceFocused.Assign(item.AppearanceFocused); AppearanceDisabled.Assign(item.AppearanceDisabled);
            DisplayFormat.FormatType = item.DisplayFormat.FormatType; DisplayFormat.FormatString = item.DisplayFormat.FormatString; DisplayFormat.Format = item.DisplayFormat.Format;
            EditFormat.FormatType = item.EditFormat.FormatType; EditFormat.FormatString = item.EditFormat.FormatString; EditFormat.Format = item.EditFormat.Format;
            EndUpdate();
        }

        /// <summary>The text shown for a value with the given format.</summary>
        public virtual string GetDisplayText(FormatInfo format, object editValue)
        {
            string text = (format ?? DisplayFormat).GetDisplayText(editValue);
            if (FormatEditValue != null)
            {
                var c = new ConvertEditValueEventArgs(editValue); FormatEditValue(this, c);
                if (c.Handled) text = c.Value?.ToString() ?? "";
            }
            if (CustomDisplayText != null)
            {
                var e = new CustomDisplayTextEventArgs(editValue, text); CustomDisplayText(this, e); text = e.DisplayText;
            }
            return text;
        }
        public string GetDisplayText(object editValue) => GetDisplayText(DisplayFormat, editValue);

        /// <summary>Makes an editor of this item's kind that uses these settings (a grid's cell editor).</summary>
        public virtual BaseEdit CreateEditor()
        {
            // Only the names added in RegisterStandard are found. LookUpEdit and RadioGroup are
            // not among them in this stub, so their items get null here and fall back to a
            // TextEdit. DevExpress registers its own editors for both.
            var info = EditorRegistrationInfo.Default.Editors[EditorTypeName];
            var edit = (BaseEdit)Activator.CreateInstance(info?.EditorType ?? typeof(TextEdit));
            edit.SetProperties(this);
            return edit;
        }

        protected override void Dispose(bool disposing) { owners.Clear(); base.Dispose(disposing); }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        int maxLength; char passwordChar; CharacterCasing casing;
        public RepositoryItemTextEdit() { Mask.Changed += (s, e) => OnPropertiesChanged(); }
        public override string EditorTypeName => "TextEdit";
        public MaskProperties Mask { get; } = new MaskProperties();
        public int MaxLength { get => maxLength; set { maxLength = value; OnPropertiesChanged(); } }
        public char PasswordChar { get => passwordChar; set { passwordChar = value; OnPropertiesChanged(); } }
        public CharacterCasing CharacterCasing { get => casing; set { casing = value; OnPropertiesChanged(); } }
        public bool ValidateOnEnterKey { get; set; }
        public DefaultBoolean AllowNullInput { get; set; } = DefaultBoolean.Default;
        public event SpinEventHandler Spin;
        internal bool RaiseSpin(object sender, bool up) { var e = new SpinEventArgs(up); Spin?.Invoke(sender, e); return e.Handled; }
        public EditValueChangedFiringMode EditValueChangedFiringMode { get; set; }

    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        public override string EditorTypeName => "MemoEdit";
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        TextEditStyles textEditStyle;
        public RepositoryItemButtonEdit()
        {
            Buttons.CollectionChanged += (s, e) => OnPropertiesChanged();
            if (DefaultButtonKind.HasValue) Buttons.Add(new EditorButton(DefaultButtonKind.Value));
        }
        protected virtual ButtonPredefines? DefaultButtonKind => ButtonPredefines.Ellipsis;
        public override string EditorTypeName => "ButtonEdit";
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle { get => textEditStyle; set { textEditStyle = value; OnPropertiesChanged(); } }
        public event ButtonPressedEventHandler ButtonClick;
        internal void RaiseButtonClick(object sender, EditorButton b) => ButtonClick?.Invoke(sender, new ButtonPressedEventArgs(b));
    }

    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        protected override ButtonPredefines? DefaultButtonKind => ButtonPredefines.Combo;
        public override string EditorTypeName => "PopupBaseEdit";
        public bool PopupSizeable { get; set; } = true;
        public Size PopupFormSize { get; set; }
        public Size PopupFormMinSize { get; set; }
        public event CancelEventHandler QueryPopUp;
        public event EventHandler Popup;
        public event CloseUpEventHandler CloseUp;
        public event ClosedEventHandler Closed;
        internal bool RaiseQueryPopUp(object sender) { var e = new CancelEventArgs(); QueryPopUp?.Invoke(sender, e); return !e.Cancel; }
        internal void RaisePopup(object sender) => Popup?.Invoke(sender, EventArgs.Empty);
        internal void RaiseCloseUp(object sender, CloseUpEventArgs e) => CloseUp?.Invoke(sender, e);
        internal void RaiseClosed(object sender, ClosedEventArgs e) => Closed?.Invoke(sender, e);
    }

    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        public RepositoryItemComboBox() { Items.CollectionChanged += (s, e) => OnPropertiesChanged(); }
        public override string EditorTypeName => "ComboBoxEdit";
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
        public bool Sorted { get; set; }
        public int DropDownRows { get; set; } = 7;
        public event EventHandler SelectedIndexChanged;
        internal void RaiseSelectedIndexChanged(object sender) { SelectedIndexChanged?.Invoke(sender, EventArgs.Empty); }
    }

    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        public RepositoryItemImageComboBox() { Items.CollectionChanged += (s, e) => OnPropertiesChanged(); }
        public override string EditorTypeName => "ImageComboBoxEdit";
        public new ImageComboBoxItemCollection Items { get; } = new ImageComboBoxItemCollection();
        public object SmallImages { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }
        /// <summary>The description of the item whose value is shown.</summary>
        public override string GetDisplayText(FormatInfo format, object editValue)
        {
            var i = Items.GetItem(editValue);
            return i != null ? i.Description : base.GetDisplayText(format, editValue);
        }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        string caption = ""; CheckStyles checkStyle;
        public override string EditorTypeName => "CheckEdit";
        public string Caption { get => caption; set { caption = value ?? ""; OnPropertiesChanged(); } }
        public CheckStyles CheckStyle { get => checkStyle; set { checkStyle = value; OnPropertiesChanged(); } }
        public int RadioGroupIndex { get; set; } = -1;
        public bool AllowGrayed { get; set; }
        public Image PictureChecked { get; set; }
        public Image PictureUnchecked { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }
        public bool AutoWidth { get; set; }
        public event EventHandler CheckedChanged;
        public event EventHandler CheckStateChanged;
        internal void RaiseCheckedChanged(object sender) { CheckedChanged?.Invoke(sender, EventArgs.Empty); CheckStateChanged?.Invoke(sender, EventArgs.Empty); }
        /// <summary>Check boxes show no text in a cell.</summary>
        public override string GetDisplayText(FormatInfo format, object editValue) => "";
    }

    public class RepositoryItemBaseSpinEdit : RepositoryItemButtonEdit
    {
        protected override ButtonPredefines? DefaultButtonKind => null;
        public override string EditorTypeName => "BaseSpinEdit";
    }

    public class RepositoryItemSpinEdit : RepositoryItemBaseSpinEdit
    {
        decimal minValue, maxValue, increment = 1; bool isFloatValue = true;
        public override string EditorTypeName => "SpinEdit";
        public decimal MinValue { get => minValue; set { minValue = value; OnPropertiesChanged(); } }
        public decimal MaxValue { get => maxValue; set { maxValue = value; OnPropertiesChanged(); } }
        public decimal Increment { get => increment; set { increment = value; OnPropertiesChanged(); } }
        public bool IsFloatValue { get => isFloatValue; set { isFloatValue = value; OnPropertiesChanged(); } }
    }

    public class RepositoryItemTimeEdit : RepositoryItemBaseSpinEdit
    {
        public override string EditorTypeName => "TimeEdit";
        public override string GetDisplayText(FormatInfo format, object editValue)
        {
            if (editValue is DateTime d && (format ?? DisplayFormat).FormatType == FormatType.None)
                return d.ToString(string.IsNullOrEmpty(Mask.EditMask) ? "T" : Mask.EditMask);
            return base.GetDisplayText(format, editValue);
        }
    }

    public class RepositoryItemDateEdit : RepositoryItemPopupBase
    {
        public override string EditorTypeName => "DateEdit";
        public RepositoryItemTimeEdit CalendarTimeProperties { get; } = new RepositoryItemTimeEdit();
        public DateTime MinValue { get; set; }
        public DateTime MaxValue { get; set; }
        public override string GetDisplayText(FormatInfo format, object editValue)
        {
            if (editValue is DateTime d && (format ?? DisplayFormat).FormatType == FormatType.None)
                return d.ToString(string.IsNullOrEmpty(Mask.EditMask) ? "d" : Mask.EditMask);
            return base.GetDisplayText(format, editValue);
        }
    }

    public class RepositoryItemPopupContainerEdit : RepositoryItemPopupBase
    {
        public override string EditorTypeName => "PopupContainerEdit";
        public PopupContainerControl PopupControl { get; set; }
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        int minimum, maximum = 100, step = 10;
        public override string EditorTypeName => "ProgressBarControl";
        public int Minimum { get => minimum; set { minimum = value; OnPropertiesChanged(); } }
        public int Maximum { get => maximum; set { maximum = value; OnPropertiesChanged(); } }
        public int Step { get => step; set { step = value; OnPropertiesChanged(); } }
        public bool ShowTitle { get; set; }
        public bool PercentView { get; set; } = true;
        public ProgressViewStyle ProgressViewStyle { get; set; }
        public Color StartColor { get; set; }
        public Color EndColor { get; set; }
        /// <summary>The title shown on the bar: the percentage or the position.</summary>
        public override string GetDisplayText(FormatInfo format, object editValue)
        {
            if (editValue == null || editValue is DBNull) return "";
            double v; try { v = Convert.ToDouble(editValue); } catch { return base.GetDisplayText(format, editValue); }
            if (!PercentView) return ((int)v).ToString();
            return maximum == minimum ? "0%" : ((int)Math.Round((v - minimum) * 100.0 / (maximum - minimum))) + "%";
        }
    }

    public class RepositoryItemMarqueeProgressBar : RepositoryItem
    {
        bool stopped; int speed = 100;
        public override string EditorTypeName => "MarqueeProgressBarControl";
        public bool Stopped { get => stopped; set { stopped = value; OnPropertiesChanged(); } }
        public int MarqueeAnimationSpeed { get => speed; set { speed = value; OnPropertiesChanged(); } }
        public bool ShowTitle { get; set; }
        public DevExpress.Utils.Drawing.ProgressAnimationMode ProgressAnimationMode { get; set; }
        public ProgressViewStyle ProgressViewStyle { get; set; }
        public Color StartColor { get; set; }
        public Color EndColor { get; set; }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        public override string EditorTypeName => "PictureEdit";
        public PictureSizeMode SizeMode { get; set; }
        public override string GetDisplayText(FormatInfo format, object editValue) => "";
    }

    public class RepositoryItemColorEdit : RepositoryItemPopupBase
    {
        public override string EditorTypeName => "ColorEdit";
        /// <summary>Colours show by name (or as R, G, B).</summary>
        public override string GetDisplayText(FormatInfo format, object editValue)
            => editValue is Color c ? (c.IsNamedColor ? c.Name : c.R + ", " + c.G + ", " + c.B) : base.GetDisplayText(format, editValue);
    }

    public class RepositoryItemLookUpEdit : RepositoryItemPopupBase
    {
        public override string EditorTypeName => "LookUpEdit";
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        public override string EditorTypeName => "RadioGroup";
    }

    public enum PictureSizeMode { Clip, Stretch, Zoom, Squeeze, StretchHorizontal, StretchVertical }

    public class RepositoryItemTrackBar : RepositoryItem
    {
        int minimum, maximum = 10, tickFrequency = 1, largeChange = 5;
        public override string EditorTypeName => "TrackBarControl";
        public int Minimum { get => minimum; set { minimum = value; OnPropertiesChanged(); } }
        public int Maximum { get => maximum; set { maximum = value; OnPropertiesChanged(); } }
        public int TickFrequency { get => tickFrequency; set { tickFrequency = value; OnPropertiesChanged(); } }
        public int LargeChange { get => largeChange; set { largeChange = value; OnPropertiesChanged(); } }
        public TickStyle TickStyle { get; set; } = TickStyle.BottomRight;
    }
}

namespace DevExpress.XtraEditors.Registrator
{
    /// <summary>Names an editor, its control class and its settings class.</summary>
    public class EditorClassInfo
    {
        /// <summary>
        /// This stub keeps only the name and the editor and settings types, and drops viewInfoType,
        /// painter, designTimeVisible and image. DevExpress keeps them on the class info.
        /// </summary>
        public EditorClassInfo(string name, Type editorType, Type propertiesType, Type viewInfoType, DevExpress.XtraEditors.Drawing.BaseEditPainter painter, bool designTimeVisible, Image image)
        { Name = name; EditorType = editorType; PropertiesType = propertiesType; }
        /// <summary>
        /// accessibleType is dropped in this stub as well, unlike DevExpress.
        /// </summary>
        public EditorClassInfo(string name, Type editorType, Type propertiesType, Type viewInfoType, DevExpress.XtraEditors.Drawing.BaseEditPainter painter, bool designTimeVisible, Image image, Type accessibleType)
            : this(name, editorType, propertiesType, viewInfoType, painter, designTimeVisible, image) { }
        public string Name { get; }
        public Type EditorType { get; }
        public Type PropertiesType { get; }
        public Repository.RepositoryItem CreateRepositoryItem() => (Repository.RepositoryItem)Activator.CreateInstance(PropertiesType);
    }

    public class EditorClassInfoCollection : Collection<EditorClassInfo>
    {
        public EditorClassInfo this[string name] { get { foreach (var i in this) if (i.Name == name) return i; return null; } }
        /// <summary>A later registration of a name replaces the earlier one.</summary>
        protected override void InsertItem(int index, EditorClassInfo item)
        {
            var old = this[item.Name];
            if (old != null) { Remove(old); index = Count; }
            base.InsertItem(index, item);
        }
    }

    public class EditorRegistrationInfo
    {
        static EditorRegistrationInfo def;
        public static EditorRegistrationInfo Default { get { RegisterStandard(); return def; } }
        public EditorClassInfoCollection Editors { get; } = new EditorClassInfoCollection();

        internal static void RegisterStandard()
        {
            if (def != null) return;
            def = new EditorRegistrationInfo();
            void Add(string n, Type e, Type p) => def.Editors.Add(new EditorClassInfo(n, e, p, null, null, true, null));
            Add("BaseEdit", typeof(TextEdit), typeof(Repository.RepositoryItem));
            Add("TextEdit", typeof(TextEdit), typeof(Repository.RepositoryItemTextEdit));
            Add("MemoEdit", typeof(MemoEdit), typeof(Repository.RepositoryItemMemoEdit));
            Add("ButtonEdit", typeof(ButtonEdit), typeof(Repository.RepositoryItemButtonEdit));
            Add("PopupBaseEdit", typeof(PopupBaseEdit), typeof(Repository.RepositoryItemPopupBase));
            Add("ComboBoxEdit", typeof(ComboBoxEdit), typeof(Repository.RepositoryItemComboBox));
            Add("ImageComboBoxEdit", typeof(ImageComboBoxEdit), typeof(Repository.RepositoryItemImageComboBox));
            Add("CheckEdit", typeof(CheckEdit), typeof(Repository.RepositoryItemCheckEdit));
            Add("BaseSpinEdit", typeof(SpinEdit), typeof(Repository.RepositoryItemBaseSpinEdit));
            Add("SpinEdit", typeof(SpinEdit), typeof(Repository.RepositoryItemSpinEdit));
            Add("TimeEdit", typeof(TimeEdit), typeof(Repository.RepositoryItemTimeEdit));
            Add("DateEdit", typeof(DateEdit), typeof(Repository.RepositoryItemDateEdit));
            Add("PopupContainerEdit", typeof(PopupContainerEdit), typeof(Repository.RepositoryItemPopupContainerEdit));
            Add("ColorEdit", typeof(ColorEdit), typeof(Repository.RepositoryItemColorEdit));
            Add("ProgressBarControl", typeof(ProgressBarControl), typeof(Repository.RepositoryItemProgressBar));
            Add("MarqueeProgressBarControl", typeof(MarqueeProgressBarControl), typeof(Repository.RepositoryItemMarqueeProgressBar));
            Add("PictureEdit", typeof(PictureEdit), typeof(Repository.RepositoryItemPictureEdit));
            Add("TrackBarControl", typeof(TrackBarControl), typeof(Repository.RepositoryItemTrackBar));
        }
    }

    /// <summary>Names the static method that registers a custom editor.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class UserRepositoryItemAttribute : Attribute
    {
        /// <summary>
        /// The method name passed here is not stored in this stub, unlike DevExpress, whose
        /// attribute keeps it.
        /// </summary>
        public UserRepositoryItemAttribute(string registerMethodName) { }
    }
}
