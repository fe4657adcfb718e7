using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
namespace LANNOTRA
{
    /// <summary>
    /// The AI page: a row per AI channel with the value the module reports and, on multi-code
    /// models, the channel's type code.
    /// </summary>
    public class AICtrl : IOCtrl
    {
        bool multi;
        byte[] supportCodes;
        byte[] codes;
        TextBox[] txtValue;
        ComboBox[] cboCode;

        public AICtrl(CIO io, bool offline, bool multi, byte[] supportCodes, byte[] useCodes) : base(io, offline)
        {
            this.multi = multi;
            Location = new Point(5, 5);
            UpdateUI(false, supportCodes);
        }

        /// <summary>Builds a row per channel, ten to a column, and reads the channel codes.</summary>
        public void UpdateUI(bool singleEnded, byte[] supportCodes)
        {
            this.supportCodes = supportCodes;
            int count = io.module.aiCh;
            Controls.Clear();
            codes = new byte[count];
            txtValue = new TextBox[count];
            cboCode = new ComboBox[count];
            for (short ch = 0; ch < count; ch++)
            {
                int x = ch / 10 * 320;
                int y = ch % 10 * 26;
                Place(new Label(), "lbAI" + ch, "CH " + ch, x, y + 3, 45);
                txtValue[ch] = Place(new TextBox(), "txtAI" + ch, String.Empty, x + 45, y, 90);
                txtValue[ch].ReadOnly = true;
                if (multi)
                {
                    cboCode[ch] = Place(new ComboBox(), "cboAIType" + ch, String.Empty, x + 140, y, 170);
                    foreach (byte code in supportCodes)
                    {
                        cboCode[ch].Items.Add("[" + Utility.Hex(code, 2) + "] " + Var.gsRangeCode[code]);
                    }
                    cboCode[ch].SelectedIndexChanged += new EventHandler(cboCode_SelectedIndexChanged);
                    GetChTypeCode(ch);
                }
            }
            Size = new Size((count + 9) / 10 * 320, Math.Min((int)count, 10) * 26);
        }

        /// <summary>Reads the code of one channel.</summary>
        public short GetChTypeCode(short ch)
        {
            CmdDebug debug = new CmdDebug("GetChTypeCode");
            short stat = AIProtocol.GetChTypeCode(io, ref debug, ch, ref codes[ch]);
            ShowCode(ch);
            return stat;
        }

        void ShowCode(short ch)
        {
            loading = true;
            cboCode[ch].SelectedIndex = Array.IndexOf(supportCodes, codes[ch]);
            loading = false;
        }

        void cboCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox combo = (ComboBox)sender;
            short ch = (short)Array.IndexOf(cboCode, combo);
            if (!loading && combo.SelectedIndex >= 0)
            {
                CmdDebug debug = new CmdDebug("SetChTypeCode");
                if (Refused(AIProtocol.SetChTypeCode(io, ref debug, ch, supportCodes[combo.SelectedIndex]), debug) == 0)
                {
                    GetChTypeCode(ch);
                }
            }
        }

        /// <summary>
        /// Shows the values of #AA (none for a slot) and returns the channel codes; a model with
        /// one module-wide code has it on every channel.
        /// </summary>
        public byte[] UpdateAI()
        {
            String data = String.Empty;
            CmdDebug debug = new CmdDebug("UpdateAI");
            if (!offline && AIProtocol.ReadAllAI(io, ref debug, ref data) == 0)
            {
                // Engineering and % of FSR values each start with a sign; hex values are 4 digits.
                MatchCollection values = Regex.Matches(data, data.IndexOfAny(new char[] { '+', '-' }) >= 0 ? "[+-][^+-]*" : "[0-9A-Fa-f]{4}");
                for (int ch = 0; ch < Math.Min(values.Count, txtValue.Length); ch++)
                {
                    txtValue[ch].Text = values[ch].Value;
                }
            }
            if (!multi)
            {
                for (int ch = 0; ch < codes.Length; ch++)
                {
                    codes[ch] = io.TT;
                }
            }
            return codes;
        }

        /// <summary>
        /// ZT models: in hardware configuration every channel has the DIP type code and cannot be
        /// changed; when the switches changed, or when asked, the codes are read again.
        /// </summary>
        public void UpdateZTDipswitchConfig(bool reload, int address, bool hardwareConfig, int typeCode, bool changed)
        {
            for (short ch = 0; ch < codes.Length && multi; ch++)
            {
                cboCode[ch].Enabled = !hardwareConfig;
                if (hardwareConfig)
                {
                    codes[ch] = (byte)typeCode;
                    ShowCode(ch);
                }
                else if (changed || reload)
                {
                    GetChTypeCode(ch);
                }
            }
        }
    }
}
