/*
 * A window showing one fixed text: the constructor puts info into a read-only, multiline box that
 * fills a 400 by 200 client area, and uses caption as the window title.
 */
using System.Windows.Forms;

namespace BrataRex.Common.DebugInformation
{
    /// <summary>
    /// Shows one piece of debug information under its caption.
    /// </summary>
    public class InfoForm : Form
    {
        public InfoForm(string caption, string info)
        {
            this.Text = caption;
            this.ClientSize = new System.Drawing.Size(400, 200);
            TextBox textBox = new TextBox();
            textBox.Multiline = true;
            textBox.ReadOnly = true;
            textBox.Dock = DockStyle.Fill;
            textBox.Text = info;
            this.Controls.Add(textBox);
        }
    }
}
