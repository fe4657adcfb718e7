using System;
namespace LANNOTRA
{
    /// <summary>
    /// The analog commands, one method a command, as in Protocol. Channel numbers go out in hex.
    /// </summary>
    public static class AIProtocol
    {
        /// <summary>#AA: every AI value in the configured format, one after another.</summary>
        public static short ReadAllAI(CIO io, ref CmdDebug debug, ref String data)
        {
            return Protocol.Ask(io, ref debug, "#", String.Empty, ref data);
        }

        /// <summary>$AA8Ci: the type code of channel i (OffLineIO.ChTypeCode in a slot).</summary>
        public static short GetChTypeCode(CIO io, ref CmdDebug debug, int ch, ref byte code)
        {
            if (io.slotLocate >= 0)
            {
                code = (byte)OffLineIO.ChTypeCode(io.slotLocate, ch);
                return 0;
            }
            return AskTypeCode(io, ref debug, "8C" + Utility.Hex(ch, 1), ref code);
        }

        public static short SetChTypeCode(CIO io, ref CmdDebug debug, int ch, byte code)
        {
            return Protocol.Change(io, ref debug, "CH_TYPE_" + ch, "$", "7" + TypeCodeBody(ch, code));
        }

        /// <summary>$AA + body, answered "CiRrr": rr is the type code.</summary>
        static short AskTypeCode(CIO io, ref CmdDebug debug, String body, ref byte code)
        {
            String data = String.Empty;
            short stat = Protocol.Ask(io, ref debug, "$", body, ref data);
            if (stat == 0)
            {
                code = TypeCodeOf(data);
            }
            return stat;
        }

        /// <summary>The type code rr of "CiRrr", a reply or a stored command.</summary>
        public static byte TypeCodeOf(String data)
        {
            return (byte)Protocol.HexOf(data, data.IndexOf('R') + 1, 2);
        }

        /// <summary>"CiRrr": channel i at type code rr.</summary>
        static String TypeCodeBody(int ch, byte code)
        {
            return "C" + Utility.Hex(ch, 1) + "R" + Utility.Hex(code, 2);
        }

        /// <summary>$AAS: 1 single-ended, 0 differential (SINGLE_ENDED in a slot).</summary>
        public static short Get17ZSingleEnded(CIO io, ref CmdDebug debug, ref byte mode)
        {
            String data = String.Empty;
            short stat = Protocol.Read(io, ref debug, "SINGLE_ENDED", 1, "$", "S", ref data);
            if (stat == 0)
            {
                mode = (byte)Protocol.HexOf(data, 0, 1);
            }
            return stat;
        }

        public static short Set17ZSingleEnded(CIO io, ref CmdDebug debug, byte mode)
        {
            return Protocol.Change(io, ref debug, "SINGLE_ENDED", "$", "S" + mode);
        }

        /// <summary>Alarm mode 0 disabled (@AADA), 1 momentary (@AAEAM), 2 latch (@AAEAL).</summary>
        public static short SetAlarmMode(CIO io, ref CmdDebug debug, int mode)
        {
            return Protocol.Ask(io, ref debug, "@", mode == 0 ? "DA" : mode == 1 ? "EAM" : "EAL");
        }

        public static short ClearAlarmLatch(CIO io, ref CmdDebug debug)
        {
            return Protocol.Ask(io, ref debug, "@", "CA");
        }

        /// <summary>@AAHI / @AALO: the high or low alarm limit.</summary>
        public static short SetAlarmLimit(CIO io, ref CmdDebug debug, bool high, double value)
        {
            return Protocol.Ask(io, ref debug, "@", (high ? "HI" : "LO") + Protocol.Value(value));
        }

        /// <summary>@AARH / @AARL: the high or low alarm limit.</summary>
        public static short GetAlarmLimit(CIO io, ref CmdDebug debug, bool high, ref String value)
        {
            return Protocol.Ask(io, ref debug, "@", high ? "RH" : "RL", ref value);
        }

        /// <summary>@AADI: the alarm mode and the DO bits the alarm drives.</summary>
        public static short GetAlarmDO(CIO io, ref CmdDebug debug, ref int mode, ref int doValue)
        {
            String data = String.Empty;
            short stat = Protocol.Ask(io, ref debug, "@", "DI", ref data);
            if (stat == 0)
            {
                mode = Protocol.HexOf(data, 0, 1);
                doValue = Protocol.HexOf(data, 1, 2);
            }
            return stat;
        }

        /// <summary>#AACi+dd.ddd: outputs the value on AO channel i.</summary>
        public static short SetAO(CIO io, ref CmdDebug debug, int ch, double value)
        {
            return Protocol.Ask(io, ref debug, "#", "C" + Utility.Hex(ch, 1) + Protocol.Value(value));
        }

        /// <summary>$AA6Ci: the value AO channel i outputs.</summary>
        public static short GetAO(CIO io, ref CmdDebug debug, int ch, ref String value)
        {
            return Protocol.Ask(io, ref debug, "$", "6C" + Utility.Hex(ch, 1), ref value);
        }

        public static short GetAOTypeCode(CIO io, ref CmdDebug debug, int ch, ref byte code)
        {
            return AskTypeCode(io, ref debug, "TC" + Utility.Hex(ch, 1), ref code);
        }

        public static short SetAOTypeCode(CIO io, ref CmdDebug debug, int ch, byte code)
        {
            return Protocol.Ask(io, ref debug, "$", "T" + TypeCodeBody(ch, code));
        }
    }
}
