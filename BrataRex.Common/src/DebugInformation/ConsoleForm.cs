/*
 * A resizable debug window whose read-only, multiline text box fills the client area and scrolls
 * vertically. The constructor builds this layout once, and AddInfoText only appends, so earlier
 * lines are kept.
 */
using System.Windows.Forms;

namespace BrataRex.Common.DebugInformation
{
    /// <summary>
    /// The debug console: each AddInfoText call appends one line.
    /// </summary>
    public class ConsoleForm : Form
    {
        private TextBox textBox = new TextBox();

        public ConsoleForm()
        {
            this.Text = "Debug";
            this.ClientSize = new System.Drawing.Size(500, 300);
            textBox.Multiline = true;
            textBox.ReadOnly = true;
            textBox.ScrollBars = ScrollBars.Vertical;
            textBox.Dock = DockStyle.Fill;
            this.Controls.Add(textBox);
        }

        public void AddInfoText(string text)
        {
            // The newline is added after the text, so each call ends its own line, and an empty
            // text still adds a blank line.
            textBox.AppendText(text + System.Environment.NewLine);
        }
    }
}
