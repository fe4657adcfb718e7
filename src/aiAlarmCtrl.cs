using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
namespace LANNOTRA
{
    /// <summary>
    /// The AI alarm: mode, high and low limits in the unit of the channel's type code, Set and
    /// Clear Latch. The module drives DO0 on a low alarm and DO1 on a high one. Its fields start 10
    /// px in, where the form lets the AI rows overlap it.
    /// </summary>
    public class aiAlarmCtrl : IOCtrl
    {
        ComboBox cboAlarmMode;
        TextBox txtHigh;
        TextBox txtLow;
        Label lbUnit;

        public aiAlarmCtrl(CIO io, bool offline, byte[] codes) : base(io, offline)
        {
            Place(new Label(), "lbAlarmMode", "Alarm", 10, 3, 80);
            cboAlarmMode = Place(new ComboBox(), "cboAlarmMode", String.Empty, 95, 0, 110);
            cboAlarmMode.Items.AddRange(new String[] { "Disabled", "Momentary", "Latch" });
            Place(new Label(), "lbHigh", "High limit", 10, 29, 80);
            txtHigh = Place(new TextBox(), "txtHigh", String.Empty, 95, 26, 110);
            Place(new Label(), "lbLow", "Low limit", 10, 55, 80);
            txtLow = Place(new TextBox(), "txtLow", String.Empty, 95, 52, 110);
            lbUnit = Place(new Label(), "lbUnit", codes.Length > 0 ? Var.gsRangeCode[codes[0]] : String.Empty, 10, 81, 195);
            Place(new Button(), "btnAlarmSet", "Set", 210, 0, 90).Click += new EventHandler(btnAlarmSet_Click);
            Place(new Button(), "btnClearLatch", "Clear Latch", 210, 26, 90).Click += new EventHandler(btnClearLatch_Click);
            // As high as the AI rows beside it (26 px each, moved 20 px down by the form), so that
            // what is placed below it clears them.
            Size = new Size(305, Math.Max(105, Math.Min((int)io.module.aiCh, 10) * 26 + 25));
            String high = String.Empty;
            String low = String.Empty;
            int mode = 0;
            int doValue = 0;
            CmdDebug debug = new CmdDebug("GetAlarm");
            if (!offline && AIProtocol.GetAlarmLimit(io, ref debug, true, ref high) == 0 && AIProtocol.GetAlarmLimit(io, ref debug, false, ref low) == 0
                && AIProtocol.GetAlarmDO(io, ref debug, ref mode, ref doValue) == 0)
            {
                txtHigh.Text = high;
                txtLow.Text = low;
                cboAlarmMode.SelectedIndex = Math.Min(mode, 2);
            }
        }

        void btnAlarmSet_Click(object sender, EventArgs e)
        {
            CmdDebug debug = new CmdDebug("SetAlarm");
            if (Refused(AIProtocol.SetAlarmLimit(io, ref debug, true, double.Parse(txtHigh.Text, CultureInfo.InvariantCulture)), debug) == 0
                && Refused(AIProtocol.SetAlarmLimit(io, ref debug, false, double.Parse(txtLow.Text, CultureInfo.InvariantCulture)), debug) == 0)
            {
                Refused(AIProtocol.SetAlarmMode(io, ref debug, Math.Max(cboAlarmMode.SelectedIndex, 0)), debug);
            }
        }

        void btnClearLatch_Click(object sender, EventArgs e)
        {
            CmdDebug debug = new CmdDebug("ClearAlarmLatch");
            Refused(AIProtocol.ClearAlarmLatch(io, ref debug), debug);
        }

        /// <summary>Shows the unit of the channel code and returns the alarm state of each DO (@AADI).</summary>
        public short[] UpdateUseTypeCode(byte[] codes)
        {
            short[] alarm = new short[io.module.doCh];
            int mode = 0;
            int doValue = 0;
            CmdDebug debug = new CmdDebug("UpdateUseTypeCode");
            lbUnit.Text = codes.Length > 0 ? Var.gsRangeCode[codes[0]] : String.Empty;
            if (!offline && AIProtocol.GetAlarmDO(io, ref debug, ref mode, ref doValue) == 0)
            {
                for (int i = 0; i < alarm.Length; i++)
                {
                    alarm[i] = (short)(doValue >> i & 1);
                }
            }
            return alarm;
        }
    }
}
