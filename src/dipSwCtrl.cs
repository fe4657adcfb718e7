using System;
using System.Drawing;
using System.Windows.Forms;
namespace LANNOTRA
{
    /// <summary>
    /// The module's DIP switches ($AAW), drawn on in the given colour. Switch 1 on: hardware
    /// configuration; switches 2-7 the address; 8-9 the data format; 10-12 the type code, an
    /// index into typeCodes.
    /// </summary>
    public class dipSwCtrl : IOCtrl
    {
        static byte[] typeCodes = { 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x1A };
        Label[] lbSwitch;
        Color onColor;
        int lastBits = -1;

        public dipSwCtrl(CIO io, bool offline, int height, int count, Color color) : base(io, offline)
        {
            onColor = color;
            lbSwitch = new Label[count];
            int step = (height - 30) / count;
            Place(new Label(), "lbDipSwitch", "DIP switch", 0, 0, 90);
            for (int i = 0; i < count; i++)
            {
                lbSwitch[i] = Place(new Label(), "lbDip" + i, (i + 1) + " OFF", 0, 25 + i * step, 90);
                lbSwitch[i].Height = step - 2;
                lbSwitch[i].BackColor = Color.Gray;
            }
            Size = new Size(90, height);
        }

        /// <summary>
        /// Fills dip (1 on, 0 off, switch 1 first), decodes address, hardware configuration,
        /// format and type code from it, and sets changed when the switches differ from the last read.
        /// </summary>
        public void UpdateDipSwich(byte[] dip, ref int address, ref bool hardwareConfig, ref int format, ref int typeCode, ref bool changed)
        {
            int bits = 0;
            CmdDebug debug = new CmdDebug("UpdateDipSwitch");
            if (offline || Protocol.GetDipSwitch(io, ref debug, ref bits) != 0)
            {
                return;
            }
            for (int i = 0; i < lbSwitch.Length; i++)
            {
                dip[i] = (byte)(bits >> i & 1);
                lbSwitch[i].Text = (i + 1) + (dip[i] == 1 ? " ON" : " OFF");
                lbSwitch[i].BackColor = dip[i] == 1 ? onColor : Color.Gray;
            }
            hardwareConfig = dip[0] == 1;
            address = bits >> 1 & 0x3F;
            format = bits >> 7 & 0x03;
            typeCode = typeCodes[bits >> 9 & 0x07];
            changed = bits != lastBits;
            lastBits = bits;
        }
    }
}
