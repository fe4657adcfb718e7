using System;
using System.Drawing;
using System.Windows.Forms;
namespace LANNOTRA
{
    /// <summary>Each DI channel, on or off.</summary>
    public class DICtrl : IOCtrl
    {
        CheckBox[] ckDI;

        public DICtrl(CIO io, bool offline) : base(io, offline)
        {
            ckDI = new CheckBox[io.module.diCh];
            for (int i = 0; i < ckDI.Length; i++)
            {
                ckDI[i] = Place(new CheckBox(), "ckDI" + i, "DI" + i, i * 70, 0, 65);
                ckDI[i].AutoCheck = false;
            }
            Size = new Size(Math.Max(ckDI.Length * 70, 70), 25);
        }

        /// <summary>Reads @AA and shows the DI; alarm gets the DO bits, latch the DI bits, counter how many DI are on.</summary>
        public void UpdateAlarmDIO(ref short alarm, ref short latch, ref short counter)
        {
            int doValue = 0;
            int diValue = 0;
            CmdDebug debug = new CmdDebug("UpdateAlarmDIO");
            if (offline || Protocol.GetDIO(io, ref debug, ref doValue, ref diValue) != 0)
            {
                return;
            }
            alarm = (short)doValue;
            latch = (short)diValue;
            counter = 0;
            for (int i = 0; i < ckDI.Length; i++)
            {
                ckDI[i].Checked = (diValue >> i & 1) != 0;
                counter += (short)(diValue >> i & 1);
            }
        }
    }
}
