/*
 * Docked panel that shows a script file in a rich text box with simple syntax colouring.
 * LoadScript reads the file, and SyntaxHighlighting then rebuilds the whole text line by line
 * through ParseLine. ParseLine inserts each piece at the caret with its own colour and font. The
 * line-number control marks a debug line through HighlightLine.
 */
using System;
using DevExpress.XtraBars.Docking;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;

namespace Lanbevel.ComLog
{
    public class ScriptDockPanel : DockPanel
    {
        #region Variables

        private System.ComponentModel.IContainer components;

        public System.Windows.Forms.RichTextBox rtbScript;

        public LineNumbers.LineNumbers_For_RichTextBox lineNumbers;

        private System.Windows.Forms.ImageList imageList;

        private BindingList<string> _script = new BindingList<string>();

        #endregion Variables

        public ScriptDockPanel()
        {
            InitializeComponent();
        }

        public void Init()
        {
        }

        /// <summary>
        /// Reads the whole file into the box before colouring. Colouring replaces that plain text,
        /// so any formatting set earlier is lost.
        /// </summary>
        public void LoadScript(string filename)
        {
            using (var reader = new StreamReader(filename))
            {
                rtbScript.Clear();
                rtbScript.Text = reader.ReadToEnd();
            }

            SyntaxHighlighting();
            HighlightLine(6);
        }

        public void HighlightLine(int lineNr)
        {
            lineNumbers.DebugLine = lineNr;

            var charidx = rtbScript.GetFirstCharIndexFromLine(lineNr);
            var charpos = rtbScript.GetPositionFromCharIndex(charidx);
        }

        /// <summary>
        /// Splits only on newline, so a carriage return stays at the end of each line. Every line,
        /// including the last, is written back followed by a newline.
        /// </summary>
        public void SyntaxHighlighting()
        {
            System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(@"\n");

            var lines = rx.Split(rtbScript.Text);
            rtbScript.Clear();

            foreach (var line in lines)
            {
                ParseLine(line);
            }
        }

        private void ParseLine(string line)
        {
            // Lines whose first non-blank text is # or // are written whole in green italic, with
            // no keyword colouring.
            if (line.TrimStart().StartsWith("#") || line.TrimStart().StartsWith("//"))
            {
                rtbScript.SelectionColor = System.Drawing.Color.Green;
                rtbScript.SelectionFont = new System.Drawing.Font("Courier New", 10, System.Drawing.FontStyle.Italic);
                rtbScript.SelectedText = line + "\n";

                return;
            }


            // The capturing group keeps the separators in the result. For example, send("AB");
            // splits into send, (, "AB", ), ; and an empty string.
            System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(@"([ \t{}():;])");
            //keep the split string in the output list.

            var words = rx.Split(line);

            foreach (var word in words)
            {

                rtbScript.SelectionColor = System.Drawing.Color.Black;
                rtbScript.SelectionFont = new System.Drawing.Font("Courier New", 10, System.Drawing.FontStyle.Bold);

                var regularWords = new string[] { "send", "sleep", "break", "loop" };
                foreach (var regularWord in regularWords)
                {
                    if (regularWord == word)
                    {
                        rtbScript.SelectionColor = System.Drawing.Color.Blue;
                        rtbScript.SelectionFont = new System.Drawing.Font("Courier New", 10, System.Drawing.FontStyle.Bold);
                        break;
                    }
                }

                // This check runs after the blue one, so break, which is in both lists, ends up
                // red.
                var redWords = new string[] { "break", "stop" };
                foreach (var redWord in redWords)
                {
                    if (redWord == word)
                    {
                        rtbScript.SelectionColor = System.Drawing.Color.Red;
                        rtbScript.SelectionFont = new System.Drawing.Font("Courier New", 10, System.Drawing.FontStyle.Bold);
                        break;
                    }
                }

                // Only a piece that both starts and ends with a quote is magenta. A quoted text
                // containing a space is split first and stays black.
                if (word.StartsWith("\"") && word.EndsWith("\""))
                {
                    rtbScript.SelectionColor = System.Drawing.Color.Magenta;
                    rtbScript.SelectionFont = new System.Drawing.Font("Courier New", 10, System.Drawing.FontStyle.Regular);
                }

                // Text assigned to SelectedText is inserted at the caret with the current
                // selection colour and font, and the caret then moves past it. This lets the
                // pieces build the line in order.
                rtbScript.SelectedText = word;

            }

            rtbScript.SelectedText = "\n";
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    // Disposes the image list created in InitializeComponent.
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptDockPanel));
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "double_arrow_right.png");
            this.ResumeLayout(false);

        }
    }
}
