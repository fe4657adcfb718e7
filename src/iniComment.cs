using System;
using System.Drawing;
using System.Windows.Forms;
namespace LANNOTRA
{
    /// <summary>The profile slot's comment, kept in the profile, and writing the slot to the module.</summary>
    public class iniComment : IOCtrl
    {
        TextBox txtComment;

        public iniComment(CIO io) : base(io, true)
        {
            Place(new Label(), "lbComment", "Comment", 0, 3, 70);
            txtComment = Place(new TextBox(), "txtComment", OffLineIO.GetSlot(io.slotLocate).Comment, 75, 0, 265);
            txtComment.TextChanged += new EventHandler(txtComment_TextChanged);
            Size = new Size(340, 25);
        }

        void txtComment_TextChanged(object sender, EventArgs e)
        {
            OffLineIO.GetSlot(io.slotLocate).Comment = txtComment.Text;
            OffLineIO.Save();
        }

        /// <summary>
        /// Sends each stored command of the slot to the module (its first character, the address,
        /// its data) and reports how many were taken; stops when the module does not answer.
        /// </summary>
        public void ToRemote()
        {
            int taken = 0;
            int refused = 0;
            CmdDebug debug = new CmdDebug("ToRemote");
            foreach (String[] cmd in OffLineIO.GetSlot(io.slotLocate).Cmds)
            {
                short stat = io.Send((char)Protocol.HexOf(cmd[1], 0, 2) + io.Address + cmd[1].Substring(2), ref debug);
                if (stat < 0)
                {
                    return;
                }
                taken += stat == 0 ? 1 : 0;
                refused += stat;
            }
            EventCenter.Config(1, "Write to I/O module", taken + " commands taken, " + refused + " refused");
        }
    }
}
