using System;
using System.Drawing;
using System.Windows.Forms;
namespace LANNOTRA
{
    /// <summary>
    /// What the module's user controls share: the link, the offline flag, their version for the
    /// About page, and placing a child control.
    /// </summary>
    public class IOCtrl : UserControl
    {
        public String assemName;
        public String assemVer = Utility.assemVer;
        protected CIO io;
        /// <summary>A profile slot is edited: settings go to the slot and nothing is polled.</summary>
        protected bool offline;
        /// <summary>Set while the controls are filled from the module, so their handlers send nothing.</summary>
        protected bool loading;

        public IOCtrl(CIO io, bool offline)
        {
            assemName = GetType().Name;
            this.io = io;
            this.offline = offline;
        }

        protected T Place<T>(T control, String name, String text, int x, int y, int width) where T : Control
        {
            control.Name = name;
            control.Text = text;
            control.Location = new Point(x, y);
            control.Size = new Size(width, 23);
            ComboBox combo = control as ComboBox;
            if (combo != null)
            {
                combo.DropDownStyle = ComboBoxStyle.DropDownList;
            }
            Controls.Add(control);
            return control;
        }

        /// <summary>Grade 3 when the module refused the command; the status either way.</summary>
        protected short Refused(short stat, CmdDebug debug)
        {
            if (stat == 1)
            {
                EventCenter.Config(3, debug.name, debug.command + " ==> " + debug.reply);
            }
            return stat;
        }
    }
}
