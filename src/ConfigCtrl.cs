using System;
using System.Drawing;
using System.Windows.Forms;
namespace LANNOTRA
{
    /// <summary>
    /// The module's communication settings on the Configuration page: address, baud rate,
    /// checksum, and parity, response delay and protocol where the module has them.
    /// </summary>
    public class ConfigCtrl : IOCtrl
    {
        static String[] baudRates = { "1200", "2400", "4800", "9600", "19200", "38400", "57600", "115200" };
        TextBox txtAddress;
        ComboBox cboBaud;
        ComboBox cboParity;
        CheckBox ckChecksum;
        TextBox txtDelay;
        ComboBox cboProtocol;
        bool supportModuleTypeCode;
        /// <summary>The communication byte as on the module: bits 5-0 baud code (3 is 1200), 7-6 parity.</summary>
        byte useCC;
        int useDelay;
        short useProtocolSetting;

        public ConfigCtrl(CIO io, bool offline, bool supportParity, bool supportDelay, bool supportModbusEngineer, bool supportModuleTypeCode) : base(io, offline)
        {
            this.supportModuleTypeCode = supportModuleTypeCode;
            // Online in auto-configuration mode the settings are shown read-only, as the form's own.
            Enabled = offline || !io.module.autoConfig;
            Location = new Point(270, 8);
            Size = new Size(260, 175);
            int y = 0;
            txtAddress = Row("Address (hex)", new TextBox(), "txtAddress", ref y);
            cboBaud = Row("Baud Rate", new ComboBox(), "cboBaud", ref y);
            cboBaud.Items.AddRange(baudRates);
            if (supportParity)
            {
                cboParity = Row("Parity", new ComboBox(), "cboParity", ref y);
                cboParity.Items.AddRange(new String[] { "N81", "N82", "E81", "O81" });
            }
            ckChecksum = Row("Checksum", new CheckBox(), "ckChecksum", ref y);
            ckChecksum.Text = "Enable";
            if (supportDelay && !offline)
            {
                txtDelay = Row("Response Delay (ms)", new TextBox(), "txtDelay", ref y);
            }
            if (supportModbusEngineer)
            {
                cboProtocol = Row("Protocol", new ComboBox(), "cboProtocol", ref y);
                cboProtocol.Items.AddRange(new String[] { "ASCII", "Modbus RTU", "Modbus ASCII" });
                cboProtocol.SelectedIndexChanged += new EventHandler(cboProtocol_SelectedIndexChanged);
            }
        }

        T Row<T>(String label, T field, String name, ref int y) where T : Control
        {
            Place(new Label(), "lb" + name.Substring(3), label, 0, y + 3, 125);
            Place(field, name, String.Empty, 130, y, 125);
            y += 28;
            return field;
        }

        /// <summary>Protocol index 2 is Modbus ASCII, protocol 3 on the module.</summary>
        void cboProtocol_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                EventCenter.ProtocolChanged(cboProtocol.SelectedIndex);
            }
        }

        /// <summary>Reads the configuration into the fields, io.TT and io.FF.</summary>
        public short GetConfig(ref byte tt, ref byte ff)
        {
            CmdDebug debug = new CmdDebug("GetConfig");
            short stat = Protocol.GetConfig(io, ref debug, ref tt, ref useCC, ref ff);
            if (stat != 0)
            {
                return stat;
            }
            loading = true;
            io.TT = tt;
            io.FF = ff;
            txtAddress.Text = io.slotLocate < 0 ? Utility.Hex(io.netAddress, 2) : OffLineIO.GetSlot(io.slotLocate).Address;
            cboBaud.SelectedIndex = Math.Max(0, Math.Min((useCC & 0x3F) - 3, baudRates.Length - 1));
            if (cboParity != null)
            {
                cboParity.SelectedIndex = useCC >> 6;
            }
            ckChecksum.Checked = (ff & 0x40) != 0;
            if (txtDelay != null && Protocol.GetResponseDelay(io, ref debug, ref useDelay) == 0)
            {
                txtDelay.Text = useDelay.ToString();
            }
            if (cboProtocol != null && Protocol.GetProtocol(io, ref debug, ref useProtocolSetting) == 0)
            {
                cboProtocol.SelectedIndex = Math.Min((int)useProtocolSetting, 2);
            }
            loading = false;
            return stat;
        }

        public void SetFFBit(int bit, byte value)
        {
            io.FF = (byte)(value != 0 ? io.FF | (1 << bit) : io.FF & ~(1 << bit));
        }

        /// <summary>
        /// Writes address, type code (when the module has one module-wide code), baud rate,
        /// parity, checksum and io.FF, then the response delay and protocol. A refusal raises grade
        /// 5 when the baud rate, parity or checksum was to change (INIT mode only), else grade 3.
        /// </summary>
        public short UpdateModuleConfig(byte typeCode)
        {
            CmdDebug debug = new CmdDebug("UpdateModuleConfig");
            byte tt = supportModuleTypeCode ? typeCode : io.TT;
            byte ff = 0;
            if (!supportModuleTypeCode)
            {
                // Without a module-wide code, the type code the module reports now: FF while its channels differ.
                Protocol.GetConfig(io, ref debug, ref tt, ref useCC, ref ff);
            }
            byte cc = (byte)((cboParity != null ? cboParity.SelectedIndex << 6 : useCC & 0xC0) | (cboBaud.SelectedIndex + 3));
            bool wasChecksum = io.checksum;
            SetFFBit(6, (byte)(ckChecksum.Checked ? 1 : 0));
            short stat = Protocol.SetConfig(io, ref debug, Convert.ToInt32(txtAddress.Text, 16), tt, cc, io.FF);
            if (stat == 1)
            {
                EventCenter.Config(cc != useCC || ckChecksum.Checked != wasChecksum ? 5 : 3, debug.name, debug.command + " ==> " + debug.reply);
            }
            if (stat != 0)
            {
                return stat;
            }
            io.TT = tt;
            useCC = cc;
            if (txtDelay != null && int.Parse(txtDelay.Text) != useDelay)
            {
                useDelay = int.Parse(txtDelay.Text);
                stat = Refused(Protocol.SetResponseDelay(io, ref debug, useDelay), debug);
            }
            short protocol = (short)(cboProtocol == null ? useProtocolSetting : cboProtocol.SelectedIndex == 2 ? 3 : cboProtocol.SelectedIndex);
            if (stat == 0 && cboProtocol != null && (offline || protocol != useProtocolSetting))
            {
                useProtocolSetting = protocol;
                stat = Refused(Protocol.SetProtocol(io, ref debug, protocol), debug);
            }
            return stat;
        }

        /// <summary>
        /// ZT models: switch 1 on means hardware configuration, and the fields are then read-only.
        /// True when switch 1 is off (software configuration).
        /// </summary>
        public bool UpdateZTSoftwareConfig(byte[] dip)
        {
            bool software = dip[0] == 0;
            foreach (Control control in Controls)
            {
                control.Enabled = software;
            }
            return software;
        }
    }
}
