/*
 * A menu item type that adds nothing to ToolStripMenuItem and behaves exactly like its base.
 */
using System.Windows.Forms;

namespace BrataRex.Common
{
    public class LCToolStripMenuItem : ToolStripMenuItem
    {
    }
}
