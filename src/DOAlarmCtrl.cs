using System;
using System.Drawing;
using System.Windows.Forms;
namespace LANNOTRA
{
    /// <summary>A check box per DO showing its state, marked while the alarm holds it; a click sets the DO.</summary>
    public class DOAlarmCtrl : IOCtrl
    {
        CheckBox[] ckDO;

        public DOAlarmCtrl(CIO io, bool offline, short doCount) : base(io, offline)
        {
            ckDO = new CheckBox[doCount];
            for (int i = 0; i < doCount; i++)
            {
                ckDO[i] = Place(new CheckBox(), "ckDO" + i, "DO" + i, i * 95, 0, 90);
                ckDO[i].Click += new EventHandler(ckDO_Click);
            }
            Size = new Size(Math.Max(doCount * 95, 95), 25);
        }

        /// <summary>Writes every DO as the boxes show them; the module refuses while the alarm drives them.</summary>
        void ckDO_Click(object sender, EventArgs e)
        {
            int doValue = 0;
            for (int i = 0; i < ckDO.Length; i++)
            {
                doValue |= ckDO[i].Checked ? 1 << i : 0;
            }
            CmdDebug debug = new CmdDebug("SetDO");
            Refused(Protocol.SetDO(io, ref debug, doValue), debug);
        }

        /// <summary>Shows the DO read with @AA; a DO whose alarm entry is not 0 is marked "alarm".</summary>
        public void UpdateAlarmDO(short[] alarm)
        {
            int doValue = 0;
            int diValue = 0;
            CmdDebug debug = new CmdDebug("UpdateAlarmDO");
            if (offline || Protocol.GetDIO(io, ref debug, ref doValue, ref diValue) != 0)
            {
                return;
            }
            for (int i = 0; i < ckDO.Length; i++)
            {
                bool held = i < alarm.Length && alarm[i] != 0;
                ckDO[i].Checked = (doValue >> i & 1) != 0;
                ckDO[i].Text = "DO" + i + (held ? " alarm" : String.Empty);
                ckDO[i].ForeColor = held ? Color.Red : SystemColors.ControlText;
            }
        }
    }
}
