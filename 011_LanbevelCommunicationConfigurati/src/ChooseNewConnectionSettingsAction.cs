/*
 * Modal dialog with three buttons. Merge and Overwrite close it with DialogResult.OK after storing
 * their choice in ActionResult, and Cancel closes it with Abort.
 */
using System.Windows.Forms;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.Configuration.Editor
{
    /// <summary>
    /// Asks how imported connection settings are applied: merged into the current connections or
    /// replacing them. Closing it otherwise returns Abort (no import).
    /// </summary>
    public class ChooseNewConnectionSettingsAction : Form
    {
        public enum ActioResults
        {
            Merge,
            Overwrite
        }

        public ChooseNewConnectionSettingsAction()
        {
            Text = MultiLang.Text("ChooseNewConnectionSettingsAction.Text");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new System.Drawing.Size(330, 50);
            DialogResult = DialogResult.Abort;
            AddButton(ActioResults.Merge, MultiLang.Text("ChooseNewConnectionSettingsAction.Merge"), 10);
            AddButton(ActioResults.Overwrite, MultiLang.Text("ChooseNewConnectionSettingsAction.Overwrite"), 115);
            // The buttons sit at left 10, 115 and 220: each is 100 wide with a gap of 5.
            var cancel = new Button { Text = MultiLang.Text("ChooseNewConnectionSettingsAction.Cancel"), DialogResult = DialogResult.Abort, Bounds = new System.Drawing.Rectangle(220, 12, 100, 26) };
            Controls.Add(cancel);
            // CancelButton makes the Esc key click Cancel, which also returns Abort.
            CancelButton = cancel;
        }

        /// <summary>
        /// This is Merge, the enum's first value, until a choice button is clicked, so it only
        /// means something when ShowDialog returned OK.
        /// </summary>
        public ActioResults ActionResult { get; private set; }

        private void AddButton(ActioResults result, string text, int left)
        {
            var button = new Button { Text = text, DialogResult = DialogResult.OK, Bounds = new System.Drawing.Rectangle(left, 12, 100, 26) };
            // The Click handler stores the choice before ShowDialog returns; the button's own
            // DialogResult closes the form.
            button.Click += (s, e) => ActionResult = result;
            Controls.Add(button);
        }
    }
}
