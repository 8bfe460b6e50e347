// Stand-in for DevExpress WPF editors (DevExpress.Xpf.Editors, not served): the edit settings that 041's
// print preview declares (plain settings objects); the editors 034 uses (TextEdit, PasswordBoxEdit,
// ComboBoxEdit over their WPF controls, raising Validate when the value changes and keeping the error,
// which shows at the editor; a typed text that Validate refuses does not become the value; CheckEdit); the
// validation types and DXErrorProvider's ErrorType.
using System.Windows;

namespace DevExpress.Xpf.Editors.Settings
{
    public abstract class BaseEditSettings : FrameworkContentElement
    {
    }

    public class SpinEditSettings : BaseEditSettings
    {
        public bool IsFloatValue { get; set; } = true;

        public decimal? MinValue { get; set; }

        public decimal? MaxValue { get; set; }
    }

    public abstract class BaseProgressBarStyleSettings : FrameworkContentElement
    {
    }

    public class ProgressBarStyleSettings : BaseProgressBarStyleSettings
    {
    }

    public class ProgressBarMarqueeStyleSettings : BaseProgressBarStyleSettings
    {
    }

    public class ProgressBarEditSettings : BaseEditSettings
    {
        public BaseProgressBarStyleSettings StyleSettings { get; set; } = new ProgressBarStyleSettings();
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public enum ErrorType { None, Default, Information, Warning, Critical, User1, User2, User3, User4, User5, User6, User7, User8, User9 }
}

namespace DevExpress.Xpf.Editors.Validation
{
    public enum InvalidValueBehavior { AllowLeaveEditor, WaitForValidValue }

    /// <summary>The error an editor's last validation left.</summary>
    public class BaseValidationError
    {
        public BaseValidationError(object errorContent, DevExpress.XtraEditors.DXErrorProvider.ErrorType errorType)
        {
            ErrorContent = errorContent;
            ErrorType = errorType;
        }

        public object ErrorContent { get; }

        public DevExpress.XtraEditors.DXErrorProvider.ErrorType ErrorType { get; }
    }
}

namespace DevExpress.Xpf.Editors
{
    using System;
    using System.Collections;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using DevExpress.Xpf.Editors.Validation;
    using DevExpress.XtraEditors.DXErrorProvider;

    public class ValidationEventArgs : RoutedEventArgs
    {
        public ValidationEventArgs(RoutedEvent routedEvent, object source, object value)
            : base(routedEvent, source)
        {
            Value = value;
        }

        public object Value { get; }

        public bool IsValid { get; set; } = true;

        public object ErrorContent { get; set; }

        public ErrorType ErrorType { get; set; } = ErrorType.Default;

        public void SetError(object errorContent, ErrorType errorType)
        {
            IsValid = false;
            ErrorContent = errorContent;
            ErrorType = errorType;
        }
    }

    public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);

    /// <summary>An editor around an inner WPF control (EditCore); its value is validated when it changes, a refused one shows a red frame and its error as tooltip.</summary>
    public abstract class BaseEdit : Control
    {
        public static readonly DependencyProperty EditValueProperty =
            DependencyProperty.Register(nameof(EditValue), typeof(object), typeof(BaseEdit), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((BaseEdit)d).OnEditValueChanged(e.NewValue)));
        public static readonly RoutedEvent ValidateEvent =
            EventManager.RegisterRoutedEvent("Validate", RoutingStrategy.Direct, typeof(ValidationEventHandler), typeof(BaseEdit));

        private readonly Border errorFrame = new Border { BorderBrush = System.Windows.Media.Brushes.Red, BorderThickness = new Thickness(1), IsHitTestVisible = false, Visibility = Visibility.Collapsed };
        private FrameworkElement editCore;

        public event ValidationEventHandler Validate
        {
            add { AddHandler(ValidateEvent, value); }
            remove { RemoveHandler(ValidateEvent, value); }
        }

        public object EditValue
        {
            get { return GetValue(EditValueProperty); }
            set { SetValue(EditValueProperty, value); }
        }

        public FrameworkElement EditCore
        {
            get
            {
                if (editCore == null)
                {
                    editCore = CreateEditCore();
                    AddVisualChild(editCore);
                    AddVisualChild(errorFrame);
                }
                return editCore;
            }
        }

        public virtual string DisplayText
        {
            get { return Convert.ToString(EditValue); }
        }

        /// <summary>
        /// In this stub this is only stored and never read, so a refused value never holds the
        /// focus in the editor; in DevExpress, WaitForValidValue keeps the focus in the editor
        /// until its value is valid.
        /// </summary>
        public InvalidValueBehavior InvalidValueBehavior { get; set; } = InvalidValueBehavior.WaitForValidValue;

        public BaseValidationError ValidationError { get; private set; }

        public bool DoValidate()
        {
            return DoValidate(EditValue);
        }

        /// <summary>Raises Validate for a value; a refused value leaves its error in ValidationError, shown at the editor.</summary>
        protected bool DoValidate(object value)
        {
            var args = new ValidationEventArgs(ValidateEvent, this, value);
            RaiseEvent(args);
            ValidationError = args.IsValid ? null : new BaseValidationError(args.ErrorContent, args.ErrorType);
            errorFrame.Visibility = args.IsValid ? Visibility.Collapsed : Visibility.Visible;
            // In this stub each validation overwrites the editor's ToolTip with the error content,
            // or with null when the value is accepted, so any ToolTip set on the editor is lost;
            // it marks the error with a red frame. DevExpress shows the error through its own
            // error icon and tooltip and leaves ToolTip alone.
            ToolTip = ValidationError?.ErrorContent;
            return args.IsValid;
        }

        public void SelectAll()
        {
            (EditCore as TextBox)?.SelectAll();
            (EditCore as PasswordBox)?.SelectAll();
        }

        protected abstract FrameworkElement CreateEditCore();

        protected virtual void OnEditValueChanged(object newValue)
        {
            DoValidate();
        }

        protected override int VisualChildrenCount
        {
            get { return 2; }
        }

        protected override System.Windows.Media.Visual GetVisualChild(int index)
        {
            var core = EditCore;
            return index == 0 ? core : errorFrame;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            EditCore.Measure(constraint);
            return EditCore.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            EditCore.Arrange(new Rect(arrangeBounds));
            errorFrame.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        protected override void OnGotKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (e.NewFocus == this)
            {
                EditCore.Focus();
            }
        }
    }

    public class TextEditBase : BaseEdit
    {
        public string Text
        {
            get { return Convert.ToString(EditValue); }
            set { EditValue = value; }
        }

        protected override FrameworkElement CreateEditCore()
        {
            var textBox = new TextBox();
            var binding = textBox.SetBinding(TextBox.TextProperty, new Binding(nameof(EditValue)) { Source = this, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.Explicit });
            // the typed text becomes EditValue (and so reaches EditValue's own binding) only if Validate accepts it
            textBox.TextChanged += (s, e) =>
            {
                if (DoValidate(textBox.Text))
                {
                    binding.UpdateSource();
                }
            };
            return textBox;
        }
    }

    public class TextEdit : TextEditBase
    {
    }

    /// <summary>A password editor: EditValue and Password are the typed password.</summary>
    public class PasswordBoxEdit : TextEditBase
    {
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register(nameof(Password), typeof(string), typeof(PasswordBoxEdit), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((PasswordBoxEdit)d).EditValue = e.NewValue));

        public string Password
        {
            get { return (string)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value); }
        }

        public override string DisplayText
        {
            get { return Password ?? string.Empty; }
        }

        protected override FrameworkElement CreateEditCore()
        {
            var passwordBox = new PasswordBox();
            passwordBox.PasswordChanged += (s, e) => Password = passwordBox.Password;
            return passwordBox;
        }

        protected override void OnEditValueChanged(object newValue)
        {
            var password = newValue as string;
            if (Password != password)
            {
                Password = password;
            }
            if (EditCore is PasswordBox passwordBox && passwordBox.Password != (password ?? string.Empty))
            {
                passwordBox.Password = password ?? string.Empty;
            }
            base.OnEditValueChanged(newValue);
        }
    }

    /// <summary>A combo box: EditValue is the selected item (or the typed text when IsTextEditable).</summary>
    public class ComboBoxEdit : TextEditBase
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(ComboBoxEdit));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string DisplayMember { get; set; }

        public bool IsTextEditable { get; set; } = true;

        protected override FrameworkElement CreateEditCore()
        {
            // IsTextEditable and DisplayMember are read only here, when the inner ComboBox is
            // first made, so later changes to them have no effect in this stub; in DevExpress both
            // are dependency properties and take effect when set.
            var comboBox = new ComboBox { IsEditable = IsTextEditable, DisplayMemberPath = DisplayMember };
            comboBox.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(ItemsSource)) { Source = this });
            comboBox.SetBinding(IsTextEditable ? ComboBox.TextProperty : Selector.SelectedItemProperty, new Binding(nameof(EditValue)) { Source = this, Mode = BindingMode.TwoWay });
            return comboBox;
        }
    }

    /// <summary>A check box editor.</summary>
    public class CheckEdit : ToggleButton
    {
    }
}
