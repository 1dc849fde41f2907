// A window with the toolbar in the colours of ToolStripSettings. The button "Float" moves the toolbar
// into its own tool window, then hides and shows that window; "Green" gives it other gradient colours.
// Run with the argument "debug" to turn the debug console on: each button then writes a line to it.
using System;
using System.Drawing;
using System.Windows.Forms;
using BrataRex.Common;
using BrataRex.Common.DebugInformation;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        DebugSettingProperties.Default.Debug = Array.IndexOf(args, "debug") >= 0;

        Form main = new Form { Text = "Toolbar example", ClientSize = new Size(420, 160) };
        // Mono gives a control back its first size when its Dock changes (OpenInForm docks the
        // toolbar to Fill); with this width the floating toolbar fills its window.
        ToolStripMenu bar = new ToolStripMenu { Text = "Toolbar", Width = main.ClientSize.Width };
        LCToolStripMenuItem file = new LCToolStripMenuItem { Text = "File" };
        file.DropDownItems.Add("Exit", null, (s, e) => main.Close());
        bar.Items.Add(file);
        bar.Items.Add("Green", null, (s, e) =>
        {
            bar.UpdateSettings(Color.Honeydew, Color.DarkSeaGreen, Color.PaleGreen);
            MelneniaDebug.WriteLine("Green: new gradient colours");
        });
        Button floatButton = new Button { Text = "Float", Location = new Point(12, 60), AutoSize = true };
        floatButton.Click += (s, e) =>
        {
            bar.OpenInForm(main);
            MelneniaDebug.WriteLine("Float: the toolbar window is " + (bar.Parent.Visible ? "shown" : "hidden"));
        };
        main.Controls.Add(floatButton);
        main.Controls.Add(bar);
        main.Shown += (s, e) => MelneniaDebug.WriteLine("Debug is on");
        Application.Run(main);
    }
}
