/*
 * Shows one row per digital input with its counter, read-only, and a Clear button whose Tag holds
 * the input's index. The display changes only when UpdateCnt reads the counters again, so after
 * Clear the old count stays until the next call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace LANNOTRA
{
    /// <summary>The counter of each DI, with a Clear for each.</summary>
    public class DICntCtrl : IOCtrl
    {
        TextBox[] txtCount;

        public DICntCtrl(CIO io, bool offline, bool highSpeed) : base(io, offline)
        {
            // The row count is io.module.diCh; with 0 inputs the panel has no rows and no height.
            txtCount = new TextBox[io.module.diCh];
            for (int i = 0; i < txtCount.Length; i++)
            {
                Place(new Label(), "lbCnt" + i, "Counter DI" + i, 0, i * 26 + 3, 90);
                txtCount[i] = Place(new TextBox(), "txtCnt" + i, "0", 95, i * 26, 80);
                txtCount[i].ReadOnly = true;
                Button clear = Place(new Button(), "btnCntClear" + i, "Clear", 180, i * 26, 60);
                clear.Tag = i;
                clear.Click += new EventHandler(btnCntClear_Click);
            }
            Size = new Size(245, txtCount.Length * 26);
        }

        void btnCntClear_Click(object sender, EventArgs e)
        {
            CmdDebug debug = new CmdDebug("ClearDICounter");
            // The result of Refused is not used, and the box is not reset here.
            Refused(Protocol.ClearDICounter(io, ref debug, (int)((Button)sender).Tag), debug);
        }

        public void UpdateCnt()
        {
            CmdDebug debug = new CmdDebug("UpdateCnt");
            for (int i = 0; i < txtCount.Length && !offline; i++)
            {
                int count = 0;
                // A failed read leaves that input's previous count on screen, and the loop goes on
                // to the next input.
                if (Protocol.GetDICounter(io, ref debug, i, ref count) == 0)
                {
                    txtCount[i].Text = count.ToString();
                }
            }
        }
    }
}
