// Stand-in for DevExpress LookAndFeel (not served): the skin and style settings are kept as plain
// properties; the controls keep the system look.
using System;
using System.ComponentModel;

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }
    public enum ActiveLookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, WindowsXP, Skin }

    /// <summary>Skin name and style of a control, falling back to the application default.</summary>
    public class UserLookAndFeel
    {
        string skinName = "DevExpress Style";
        LookAndFeelStyle style = LookAndFeelStyle.Skin;
        public UserLookAndFeel(object owner) { Owner = owner; }
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel(null) { UseDefaultLookAndFeel = false };
        public object Owner { get; }
        public bool UseDefaultLookAndFeel { get; set; } = true;
        public string SkinName { get => skinName; set => skinName = value; }
        public LookAndFeelStyle Style { get => style; set => style = value; }
        public UserLookAndFeel ActiveLookAndFeel => UseDefaultLookAndFeel && this != Default ? Default.ActiveLookAndFeel : this;
        public string ActiveSkinName => ActiveLookAndFeel.skinName;
        public ActiveLookAndFeelStyle ActiveStyle => (ActiveLookAndFeelStyle)Enum.Parse(typeof(ActiveLookAndFeelStyle), ActiveLookAndFeel.style.ToString());
        public void SetSkinStyle(string skin) { skinName = skin; style = LookAndFeelStyle.Skin; UseDefaultLookAndFeel = false; }
    }

    /// <summary>The application-wide look and feel, set on a form's designer surface.</summary>
    public class DefaultLookAndFeel : Component
    {
        public DefaultLookAndFeel() { }
        public DefaultLookAndFeel(IContainer container) { container?.Add(this); }
        public UserLookAndFeel LookAndFeel => UserLookAndFeel.Default;
    }

    public static class LookAndFeelHelper
    {
        /// <summary>The controls keep the system look, so there is nothing to paint again.</summary>
        public static void ForceDefaultLookAndFeelChanged() { }
    }
}

namespace DevExpress.LookAndFeel.Helpers
{
    public class FormUserLookAndFeel : UserLookAndFeel
    {
        public FormUserLookAndFeel(object owner) : base(owner) { }
    }
}
