/*
 * Builds the panel for the host watchdog. The constructor reads whether the watchdog is enabled
 * and its timeout, which the module keeps in tenths of a second and the panel shows in seconds.
 * useEnable follows the module's state as read or as last accepted, not the check box. So ticking
 * the box alone does not start the host OK that UpdateWDT sends on each call before reading the
 * status.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
namespace LANNOTRA
{
    /// <summary>
    /// The host watchdog: enable and timeout, the module's status and Reset. While it is on, the
    /// host OK keeps the module from timing out.
    /// </summary>
    public class WDTCtrl : IOCtrl
    {
        CheckBox ckWDT;
        TextBox txtTimeout;
        Label lbStatus;
        bool useEnable;

        public WDTCtrl(CIO io, bool offline) : base(io, offline)
        {
            ckWDT = Place(new CheckBox(), "ckWDT", "Enable Host WDT", 0, 0, 140);
            Place(new Label(), "lbTimeout", "Timeout (s)", 0, 29, 80);
            txtTimeout = Place(new TextBox(), "txtTimeout", String.Empty, 85, 26, 55);
            Place(new Button(), "btnWDTSet", "Set", 145, 26, 60).Click += new EventHandler(btnWDTSet_Click);
            lbStatus = Place(new Label(), "lbWDTStatus", String.Empty, 0, 55, 140);
            Place(new Button(), "btnWDTReset", "Reset", 145, 52, 60).Click += new EventHandler(btnWDTReset_Click);
            Location = new Point(10, 10);
            Size = new Size(210, 80);
            int timeout = 0;
            CmdDebug debug = new CmdDebug("GetWDT");
            if (!offline && Protocol.GetWDT(io, ref debug, ref useEnable, ref timeout) == 0)
            {
                ckWDT.Checked = useEnable;
                // A timeout of 35 tenths shows as 3.5.
                txtTimeout.Text = (timeout / 10.0).ToString("0.0", CultureInfo.InvariantCulture);
            }
        }

        void btnWDTSet_Click(object sender, EventArgs e)
        {
            CmdDebug debug = new CmdDebug("SetWDT");
            // Seconds go back to tenths, rounded: 3.5 gives 35 and 0.26 gives 3. Text that is not
            // a number throws FormatException.
            int timeout = (int)Math.Round(double.Parse(txtTimeout.Text, CultureInfo.InvariantCulture) * 10);
            if (Refused(Protocol.SetWDT(io, ref debug, ckWDT.Checked, timeout), debug) == 0)
            {
                useEnable = ckWDT.Checked;
            }
        }

        void btnWDTReset_Click(object sender, EventArgs e)
        {
            CmdDebug debug = new CmdDebug("ResetWDT");
            Refused(Protocol.ResetWDT(io, ref debug), debug);
        }

        /// <summary>Sends the host OK while the watchdog is on, then shows the status (~AA0 bit 2: timed out).</summary>
        public void UpdateWDT()
        {
            int status = 0;
            CmdDebug debug = new CmdDebug("UpdateWDT");
            if (offline)
            {
                return;
            }
            if (useEnable)
            {
                // The result of HostOK is not checked, and it goes out before the status is read.
                Protocol.HostOK(io);
            }
            if (Protocol.GetWDTStatus(io, ref debug, ref status) == 0)
            {
                // A status of 0x04 or 0x06 shows a timeout; 0x02 shows OK.
                lbStatus.Text = (status & 0x04) != 0 ? "WDT timed out" : "WDT OK";
            }
        }
    }
}
