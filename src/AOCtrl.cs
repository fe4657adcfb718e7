/*
 * Builds the analog output page as one row per channel. Each row has a value box whose Output
 * button writes that value, and a read-only box that UpdateAO fills with what the module reports.
 * When multiTypeCode is set, the row also has a combo of the supported type codes. Online, the
 * constructor reads each channel's code into codes and selects it before attaching the change
 * handler, so that first selection writes nothing back. After that, codes follows only accepted
 * writes, and UpdateAO hands the array to its caller.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
namespace LANNOTRA
{
    /// <summary>
    /// The AO page: a row per AO channel with the value to output, what the channel outputs, and on
    /// multi-code models its type code.
    /// </summary>
    public class AOCtrl : IOCtrl
    {
        /// <summary>
        /// Indexed by the type code itself: code 3 is listed with -10 V ~ +10 V after its hex code,
        /// while a supported code of 6 or more gets the hex code alone.
        /// </summary>
        static String[] aoRange = { "0 mA ~ +20 mA", "+4 mA ~ +20 mA", "0 V ~ +10 V", "-10 V ~ +10 V", "0 V ~ +5 V", "-5 V ~ +5 V" };
        byte[] supportCodes;
        /// <summary>
        /// One code per channel, 0 until a read succeeds or a write is accepted; it stays all zero
        /// when multiTypeCode is false.
        /// </summary>
        byte[] codes;
        TextBox[] txtAO;
        TextBox[] txtRead;
        ComboBox[] cboCode;

        public AOCtrl(CIO io, bool offline, bool multiTypeCode, byte[] supportCodes) : base(io, offline)
        {
            this.supportCodes = supportCodes;
            int count = io.module.aoCh;
            codes = new byte[count];
            txtAO = new TextBox[count];
            txtRead = new TextBox[count];
            cboCode = new ComboBox[count];
            // One debug record serves the reads of every channel.
            CmdDebug debug = new CmdDebug("GetAOTypeCode");
            for (int ch = 0; ch < count; ch++)
            {
                int y = ch * 26;
                Place(new Label(), "lbAO" + ch, "CH " + ch, 0, y + 3, 45);
                txtAO[ch] = Place(new TextBox(), "txtAO" + ch, "0", 45, y, 80);
                Button output = Place(new Button(), "btnAO" + ch, "Output", 130, y, 65);
                output.Tag = ch;
                output.Click += new EventHandler(btnAO_Click);
                txtRead[ch] = Place(new TextBox(), "txtAORead" + ch, String.Empty, 200, y, 80);
                txtRead[ch].ReadOnly = true;
                if (multiTypeCode)
                {
                    cboCode[ch] = Place(new ComboBox(), "cboAOType" + ch, String.Empty, 285, y, 170);
                    foreach (byte code in supportCodes)
                    {
                        cboCode[ch].Items.Add("[" + Utility.Hex(code, 2) + "] " + (code < aoRange.Length ? aoRange[code] : String.Empty));
                    }
                    // ref codes[ch] lets the read fill the array slot directly; offline or on
                    // failure the combo is left with no selection.
                    if (!offline && AIProtocol.GetAOTypeCode(io, ref debug, ch, ref codes[ch]) == 0)
                    {
                        // A code that is not in supportCodes gives -1 here, which leaves the combo
                        // unselected.
                        cboCode[ch].SelectedIndex = Array.IndexOf(supportCodes, codes[ch]);
                    }
                    cboCode[ch].SelectedIndexChanged += new EventHandler(cboCode_SelectedIndexChanged);
                }
            }
            Location = new Point(5, 5);
            Size = new Size(460, count * 26);
        }

        void btnAO_Click(object sender, EventArgs e)
        {
            int ch = (int)((Button)sender).Tag;
            CmdDebug debug = new CmdDebug("SetAO");
            // The channel comes from the Tag set in the constructor. The text is parsed with the
            // invariant culture, so 2.5 is read as two and a half, and text that is not a number
            // throws FormatException out of this handler.
            Refused(AIProtocol.SetAO(io, ref debug, ch, double.Parse(txtAO[ch].Text, CultureInfo.InvariantCulture)), debug);
        }

        void cboCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each combo sits at its channel's index in cboCode, so its position is the channel.
            int ch = Array.IndexOf(cboCode, sender);
            CmdDebug debug = new CmdDebug("SetAOTypeCode");
            // codes changes only when Refused gives 0; after a refused write it keeps the previous
            // code.
            if (Refused(AIProtocol.SetAOTypeCode(io, ref debug, ch, supportCodes[cboCode[ch].SelectedIndex]), debug) == 0)
            {
                codes[ch] = supportCodes[cboCode[ch].SelectedIndex];
            }
        }

        /// <summary>Shows what each channel outputs ($AA6Ci) and returns the channel codes.</summary>
        public byte[] UpdateAO()
        {
            CmdDebug debug = new CmdDebug("UpdateAO");
            // Offline, no channel is read, yet the cached codes are still returned.
            for (int ch = 0; ch < txtRead.Length && !offline; ch++)
            {
                String value = String.Empty;
                if (AIProtocol.GetAO(io, ref debug, ch, ref value) == 0)
                {
                    txtRead[ch].Text = value;
                }
            }
            return codes;
        }
    }
}
