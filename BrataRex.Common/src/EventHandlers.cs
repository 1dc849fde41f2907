/*
 * Declares two callback delegate types and an interface whose one UpdateSettings method takes no
 * arguments.
 */
using System.Windows.Forms;

namespace BrataRex.Common
{
    public delegate void ClickObject(object sender, string id);

    public delegate void LCToolStripHandler(LCToolStripMenuItem sender);

    public interface IUpdateSettings
    {
        void UpdateSettings();
    }
}
