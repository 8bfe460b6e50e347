// Stand-in for DevExpress WPF editors (DevExpress.Xpf.Editors, not served): the edit settings that 041's
// print preview declares. Plain settings objects.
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
