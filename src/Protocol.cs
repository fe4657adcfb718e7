using System;
using System.Globalization;
namespace LANNOTRA
{
    /// <summary>
    /// The module's general commands, one method a command. AA is the module's address in two hex
    /// digits; data is the reply after "!AA" or ">". For a profile slot (slotLocate 0 or more) the
    /// commands kept in the profile are read from and written to the slot instead.
    /// </summary>
    public static class Protocol
    {
        public static String assemName = "Protocol";
        public static String assemVer = Utility.assemVer;

        /// <summary>Sends prefix + AA + body to the module.</summary>
        public static short Ask(CIO io, ref CmdDebug debug, String prefix, String body, ref String data)
        {
            short stat = io.Send(prefix + io.Address + body, ref debug);
            data = stat == 0 ? debug.reply.Substring(Math.Min(debug.reply[0] == '>' ? 1 : 3, debug.reply.Length)) : String.Empty;
            return stat;
        }

        /// <summary>Sends prefix + AA + body when only the status matters.</summary>
        public static short Ask(CIO io, ref CmdDebug debug, String prefix, String body)
        {
            String data = String.Empty;
            return Ask(io, ref debug, prefix, body, ref data);
        }

        /// <summary>Sends prefix + AA + body and reads the first digits of the data as one hex value.</summary>
        public static short AskHex(CIO io, ref CmdDebug debug, String prefix, String body, int digits, ref int value)
        {
            String data = String.Empty;
            short stat = Ask(io, ref debug, prefix, body, ref data);
            if (stat == 0)
            {
                value = HexOf(data, 0, digits);
            }
            return stat;
        }

        /// <summary>
        /// Online as Ask; for a slot the data of the stored command NAME, past its code and skip
        /// characters, and -1 when the slot has no such command.
        /// </summary>
        public static short Read(CIO io, ref CmdDebug debug, String name, int skip, String prefix, String body, ref String data)
        {
            if (io.slotLocate < 0)
            {
                return Ask(io, ref debug, prefix, body, ref data);
            }
            int index = -1;
            String cmd = OffLineIO.GetCmd(io.slotLocate, name, ref index);
            data = index < 0 ? String.Empty : cmd.Substring(2 + skip);
            return (short)(index < 0 ? -1 : 0);
        }

        /// <summary>Online as Ask; for a slot stores prefix + body as the command NAME.</summary>
        public static short Change(CIO io, ref CmdDebug debug, String name, String prefix, String body)
        {
            if (io.slotLocate < 0)
            {
                return Ask(io, ref debug, prefix, body);
            }
            int index = -1;
            OffLineIO.GetCmd(io.slotLocate, name, ref index);
            OffLineIO.SetCmd(io, io.netAddress, io.slotLocate, ref index, Utility.Hex(prefix[0], 2), name, body);
            return 0;
        }

        public static int HexOf(String data, int start, int length)
        {
            return Convert.ToInt32(data.Substring(start, length), 16);
        }

        /// <summary>A value as the module writes it: sign, two integer digits, three decimals.</summary>
        public static String Value(double value)
        {
            return value.ToString("+00.000;-00.000", CultureInfo.InvariantCulture);
        }

        public static short GetName(CIO io, ref CmdDebug debug, ref String name)
        {
            return Ask(io, ref debug, "$", "M", ref name);
        }

        public static short GetFirmware(CIO io, ref CmdDebug debug, ref String firmware)
        {
            return Ask(io, ref debug, "$", "F", ref firmware);
        }

        /// <summary>$AA2: type code, communication byte (baud and parity) and format byte.</summary>
        public static short GetConfig(CIO io, ref CmdDebug debug, ref byte tt, ref byte cc, ref byte ff)
        {
            String data = String.Empty;
            short stat = Read(io, ref debug, "MODULE_CONFIG", 2, "$", "2", ref data);
            if (stat == 0)
            {
                tt = (byte)HexOf(data, 0, 2);
                cc = (byte)HexOf(data, 2, 2);
                ff = (byte)HexOf(data, 4, 2);
            }
            if (stat == 0 && io.slotLocate >= 0)
            {
                // A slot answers as the module does: the code its channels share, FF while they differ.
                tt = (byte)OffLineIO.ChTypeCode(io.slotLocate, 0);
                for (int ch = 1; ch < io.module.aiCh; ch++)
                {
                    tt = OffLineIO.ChTypeCode(io.slotLocate, ch) == tt ? tt : (byte)0xFF;
                }
            }
            return stat;
        }

        /// <summary>%AANNTTCCFF: NN the new address.</summary>
        public static short SetConfig(CIO io, ref CmdDebug debug, int address, byte tt, byte cc, byte ff)
        {
            return Change(io, ref debug, "MODULE_CONFIG", "%", Utility.Hex(address, 2) + Utility.Hex(tt, 2) + Utility.Hex(cc, 2) + Utility.Hex(ff, 2));
        }

        /// <summary>$AAP: 0 ASCII, 1 Modbus RTU, 3 Modbus ASCII.</summary>
        public static short GetProtocol(CIO io, ref CmdDebug debug, ref short protocol)
        {
            String data = String.Empty;
            short stat = Read(io, ref debug, "PROTOCOL", 0, "$", "P", ref data);
            if (stat == 0)
            {
                protocol = (short)HexOf(data, 1, 1);
            }
            return stat;
        }

        public static short SetProtocol(CIO io, ref CmdDebug debug, short protocol)
        {
            return Change(io, ref debug, "PROTOCOL", "$", "P" + protocol);
        }

        /// <summary>~AARD: the response delay in ms.</summary>
        public static short GetResponseDelay(CIO io, ref CmdDebug debug, ref int delay)
        {
            return AskHex(io, ref debug, "~", "RD", 2, ref delay);
        }

        public static short SetResponseDelay(CIO io, ref CmdDebug debug, int delay)
        {
            return Ask(io, ref debug, "~", "RD" + Utility.Hex(delay, 2));
        }

        /// <summary>$AAB: 1 when the D-Sub connector is off.</summary>
        public static short GetDSubConnector(CIO io, ref CmdDebug debug, ref byte status)
        {
            int value = 0;
            short stat = AskHex(io, ref debug, "$", "B", 1, ref value);
            status = (byte)value;
            return stat;
        }

        /// <summary>@AA: the DO and DI bits.</summary>
        public static short GetDIO(CIO io, ref CmdDebug debug, ref int doValue, ref int diValue)
        {
            String data = String.Empty;
            short stat = Ask(io, ref debug, "@", String.Empty, ref data);
            if (stat == 0)
            {
                doValue = HexOf(data, 0, 2);
                diValue = HexOf(data, 2, 2);
            }
            return stat;
        }

        public static short SetDO(CIO io, ref CmdDebug debug, int doValue)
        {
            return Ask(io, ref debug, "@", Utility.Hex(doValue, 2));
        }

        /// <summary>$AALs: the DI latched at level s (1 high, 0 low).</summary>
        public static short GetDILatch(CIO io, ref CmdDebug debug, int level, ref int latch)
        {
            return AskHex(io, ref debug, "$", "L" + level, 2, ref latch);
        }

        public static short ClearDILatch(CIO io, ref CmdDebug debug)
        {
            return Ask(io, ref debug, "$", "C");
        }

        /// <summary>@AARECi: the counter of DI channel i.</summary>
        public static short GetDICounter(CIO io, ref CmdDebug debug, int ch, ref int count)
        {
            String data = String.Empty;
            short stat = Ask(io, ref debug, "@", "REC" + Utility.Hex(ch, 1), ref data);
            if (stat == 0)
            {
                count = int.Parse(data);
            }
            return stat;
        }

        public static short ClearDICounter(CIO io, ref CmdDebug debug, int ch)
        {
            return Ask(io, ref debug, "@", "CEC" + Utility.Hex(ch, 1));
        }

        /// <summary>~AA2: the host watchdog's enable and timeout (0.1 s).</summary>
        public static short GetWDT(CIO io, ref CmdDebug debug, ref bool enable, ref int timeout)
        {
            String data = String.Empty;
            short stat = Ask(io, ref debug, "~", "2", ref data);
            if (stat == 0)
            {
                enable = data[0] == '1';
                timeout = HexOf(data, 1, 2);
            }
            return stat;
        }

        public static short SetWDT(CIO io, ref CmdDebug debug, bool enable, int timeout)
        {
            return Ask(io, ref debug, "~", "3" + (enable ? "1" : "0") + Utility.Hex(timeout, 2));
        }

        /// <summary>~AA0: the module status; bit 2 set when the host watchdog timed out.</summary>
        public static short GetWDTStatus(CIO io, ref CmdDebug debug, ref int status)
        {
            return AskHex(io, ref debug, "~", "0", 2, ref status);
        }

        public static short ResetWDT(CIO io, ref CmdDebug debug)
        {
            return Ask(io, ref debug, "~", "1");
        }

        /// <summary>~**: host OK to every module, no reply.</summary>
        public static void HostOK(CIO io)
        {
            io.Write("~**");
        }

        /// <summary>$AA8: 1 the LED shows the module's value, 2 the host's.</summary>
        public static short GetLED(CIO io, ref CmdDebug debug, ref int mode)
        {
            return AskHex(io, ref debug, "$", "8", 1, ref mode);
        }

        public static short SetLED(CIO io, ref CmdDebug debug, int mode)
        {
            return Ask(io, ref debug, "$", "8" + mode);
        }

        public static short SendLED(CIO io, ref CmdDebug debug, String value)
        {
            return Ask(io, ref debug, "$", "9" + value);
        }

        /// <summary>$AAW: the 12 DIP switch bits, switch 1 in bit 0.</summary>
        public static short GetDipSwitch(CIO io, ref CmdDebug debug, ref int bits)
        {
            return AskHex(io, ref debug, "$", "W", 3, ref bits);
        }
    }
}
