/*
 * Subclasses ToolStrip and MenuStrip; the container constructor adds the strip to a designer
 * IContainer.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace LEDShowCX.UserComponets
{
    public class ToolStripEx : ToolStrip
    {
        public ToolStripEx()
        {
        }

        public ToolStripEx(IContainer container)
        {
            container.Add(this);
        }
    }

    public class MenuStripEx : MenuStrip
    {
    }
}
