/*
 * Builds one row for the LED: a combo choosing whether it shows the module's value or a value from
 * the host, and a text box with a Send button. The combo's index i is written as mode i + 1, so
 * Module writes 1 and Host writes 2.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace LANNOTRA
{
    /// <summary>The LED: showing the module's value or the host's, and the value the host sends.</summary>
    public class LEDCtrl : IOCtrl
    {
        ComboBox cboLED;
        TextBox txtLED;

        public LEDCtrl(CIO io, bool offline) : base(io, offline)
        {
            Place(new Label(), "lbLED", "LED", 0, 3, 40);
            cboLED = Place(new ComboBox(), "cboLED", String.Empty, 45, 0, 120);
            cboLED.Items.AddRange(new String[] { "Module", "Host" });
            txtLED = Place(new TextBox(), "txtLED", String.Empty, 170, 0, 80);
            Place(new Button(), "btnLED", "Send", 255, 0, 60).Click += new EventHandler(btnLED_Click);
            Size = new Size(320, 25);
            int mode = 0;
            CmdDebug debug = new CmdDebug("GetLED");
            if (!offline && Protocol.GetLED(io, ref debug, ref mode) == 0)
            {
                // Mode 2 selects Host and any other mode read selects Module. The handler is
                // attached only afterwards, so this does not write the mode back.
                cboLED.SelectedIndex = mode == 2 ? 1 : 0;
            }
            cboLED.SelectedIndexChanged += new EventHandler(cboLED_SelectedIndexChanged);
        }

        void cboLED_SelectedIndexChanged(object sender, EventArgs e)
        {
            CmdDebug debug = new CmdDebug("SetLED");
            Refused(Protocol.SetLED(io, ref debug, cboLED.SelectedIndex + 1), debug);
        }

        void btnLED_Click(object sender, EventArgs e)
        {
            CmdDebug debug = new CmdDebug("SendLED");
            // The box text goes to SendLED as typed, with no check here.
            Refused(Protocol.SendLED(io, ref debug, txtLED.Text), debug);
        }
    }
}
