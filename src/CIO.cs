using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text;
namespace LANNOTRA
{
    /// <summary>
    /// The link to one module and what is known of it. The link is TCP for "host:port" (a serial
    /// device server, or the module stand-in) and a serial port at 9600 8N1 otherwise.
    /// </summary>
    public class CIO
    {
        public IOModule module;
        public bool isRemote;
        public bool isOffline;
        /// <summary>The profile slot being edited; -1 online.</summary>
        public int slotLocate = -1;
        /// <summary>The module's protocol setting read at start: 0 ASCII, 1 Modbus RTU, 3 Modbus ASCII.</summary>
        public short useProtocol;
        public short remoteProtocol;
        public short ifDebug;
        /// <summary>The configuration being edited: type code and format byte.</summary>
        public byte TT;
        public byte FF;
        /// <summary>0 serial, 1 TCP.</summary>
        public short useInterface;
        public short usePort;
        public int netAddress;
        /// <summary>Whether commands and replies carry a checksum (FF bit 6 of the module).</summary>
        public bool checksum;
        Stream stream;
        Dictionary<String, CmdDebug> serviceCmd = new Dictionary<String, CmdDebug>();

        public void Open(String port)
        {
            int colon = port.LastIndexOf(':');
            if (colon > 0)
            {
                useInterface = 1;
                usePort = unchecked((short)int.Parse(port.Substring(colon + 1)));
                stream = new TcpClient(port.Substring(0, colon), int.Parse(port.Substring(colon + 1))).GetStream();
            }
            else
            {
                SerialPort serial = new SerialPort(port, 9600, Parity.None, 8, StopBits.One);
                serial.Open();
                usePort = short.Parse("0" + System.Text.RegularExpressions.Regex.Replace(port, @"\D", String.Empty));
                stream = serial.BaseStream;
            }
            stream.ReadTimeout = 500;
        }

        public String Address
        {
            get { return Utility.Hex(netAddress, 2); }
        }

        /// <summary>Low byte of the sum of the characters, in two hex digits.</summary>
        public static String Checksum(String text)
        {
            int sum = 0;
            foreach (char c in text)
            {
                sum += c;
            }
            return Utility.Hex(sum & 0xFF, 2);
        }

        /// <summary>Writes a command that gets no reply, such as the host OK "~**".</summary>
        public void Write(String cmd)
        {
            byte[] data = Encoding.ASCII.GetBytes((checksum ? cmd + Checksum(cmd) : cmd) + "\r");
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Sends the command and waits for the reply, which lands in debug without its checksum.
        /// Returns 0 for "!" or ">", 1 for "?" and -1 when nothing valid comes back; -1 at once
        /// without a link (offline).
        /// </summary>
        public short Send(String cmd, ref CmdDebug debug)
        {
            if (stream == null)
            {
                return -1;
            }
            debug.command = cmd;
            debug.reply = String.Empty;
            Write(cmd);
            StringBuilder reply = new StringBuilder();
            try
            {
                for (int b = stream.ReadByte(); b != '\r' && b >= 0; b = stream.ReadByte())
                {
                    reply.Append((char)b);
                }
            }
            catch (IOException)
            {
                reply.Length = 0;
            }
            String text = reply.ToString();
            if (checksum && text.Length > 2 && Checksum(text.Substring(0, text.Length - 2)) == text.Substring(text.Length - 2))
            {
                text = text.Substring(0, text.Length - 2);
            }
            else if (checksum)
            {
                text = String.Empty;
            }
            debug.reply = text;
            if (Utility.LogProtocol)
            {
                serviceCmd[debug.name] = debug;
            }
            short stat = (short)(text == String.Empty ? -1 : "!>".IndexOf(text[0]) >= 0 ? 0 : text[0] == '?' ? 1 : -1);
            if (stat < 0)
            {
                EventCenter.Config(2, debug.name, cmd + " ==> no reply");
                return stat;
            }
            if (stat == 0 && cmd[0] == '%')
            {
                // A new configuration takes effect at once: the new address and checksum.
                netAddress = Convert.ToInt32(cmd.Substring(3, 2), 16);
                checksum = (Convert.ToInt32(cmd.Substring(9, 2), 16) & 0x40) != 0;
            }
            EventCenter.Config(0, debug.name, cmd + " ==> " + text);
            return stat;
        }

        /// <summary>Writes the last command and reply of each command name as CSV.</summary>
        public void SaveServiceCmd(String path, String file, String id)
        {
            Directory.CreateDirectory(path);
            List<String> lines = new List<String>();
            lines.Add("ID,Name,Command,Reply");
            foreach (CmdDebug debug in serviceCmd.Values)
            {
                lines.Add(id + "," + debug.name + "," + debug.command + "," + debug.reply);
            }
            File.WriteAllLines(Path.Combine(path, file), lines);
        }
    }
}
