using System;
using System.Windows.Forms;

namespace Lanbevel.Utils.UI.Controls.IPAddressControl
{
    public class ValueChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Edit field for an IPv4 address ("a.b.c.d", as Text); raises ValueChangedEvent when the text
    /// changes. Only digits and dots can be typed.
    /// </summary>
    public class IPAddressControl : TextBox
    {
        public event EventHandler<ValueChangedEventArgs> ValueChangedEvent;

        /// <summary>Whether Tab moves between the four parts (kept as a setting).</summary>
        public bool AllowInternalTab { get; set; }

        public bool AutoHeight { get; set; }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            e.Handled = !char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.';
            base.OnKeyPress(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ValueChangedEvent?.Invoke(this, new ValueChangedEventArgs());
        }
    }
}
