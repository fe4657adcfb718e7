/*
 * Shows the high and low latch of every digital input as two rows of check boxes, one column per
 * input, with one Clear button for both rows. UpdateDILatch reads two bit masks and sets every box
 * from them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace LANNOTRA
{
    /// <summary>The high and low latch of each DI, and Clear.</summary>
    public class DILatchCtrl : IOCtrl
    {
        CheckBox[] ckHigh;
        CheckBox[] ckLow;

        public DILatchCtrl(CIO io, bool offline) : base(io, offline)
        {
            int count = io.module.diCh;
            ckHigh = new CheckBox[count];
            ckLow = new CheckBox[count];
            Place(new Label(), "lbLatchHigh", "High latch", 0, 3, 80);
            Place(new Label(), "lbLatchLow", "Low latch", 0, 29, 80);
            for (int i = 0; i < count; i++)
            {
                ckHigh[i] = Place(new CheckBox(), "ckLatchHigh" + i, "DI" + i, 85 + i * 70, 0, 65);
                ckLow[i] = Place(new CheckBox(), "ckLatchLow" + i, "DI" + i, 85 + i * 70, 26, 65);
                // With AutoCheck off a click does not toggle a box; only UpdateDILatch changes
                // them.
                ckHigh[i].AutoCheck = ckLow[i].AutoCheck = false;
            }
            // Clear sits right of the last column: with 4 inputs it starts at x 365 and ends at
            // 435, inside the width of 440 set next.
            Place(new Button(), "btnLatchClear", "Clear", 85 + count * 70, 12, 70).Click += new EventHandler(btnLatchClear_Click);
            Size = new Size(160 + count * 70, 52);
        }

        void btnLatchClear_Click(object sender, EventArgs e)
        {
            CmdDebug debug = new CmdDebug("ClearDILatch");
            Refused(Protocol.ClearDILatch(io, ref debug), debug);
        }

        public void UpdateDILatch()
        {
            int high = 0;
            int low = 0;
            CmdDebug debug = new CmdDebug("UpdateDILatch");
            // Short-circuiting stops at the first failure. Offline, nothing is sent. If either
            // mask cannot be read, no box changes, so one row is never updated without the other.
            if (offline || Protocol.GetDILatch(io, ref debug, 1, ref high) != 0 || Protocol.GetDILatch(io, ref debug, 0, ref low) != 0)
            {
                return;
            }
            for (int i = 0; i < ckHigh.Length; i++)
            {
                // Bit i of each mask is input i: a high mask of 0x05 checks DI0 and DI2.
                ckHigh[i].Checked = (high >> i & 1) != 0;
                ckLow[i].Checked = (low >> i & 1) != 0;
            }
        }
    }
}
