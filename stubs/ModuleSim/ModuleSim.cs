// ModuleSim: a plain stand-in for one analog-input I/O module on an RS-485 bus, a device these
// machines lack. It is not the real module: it answers the project's ASCII protocol (see the
// README) from its own state on a loopback TCP port, so the program and its tests can run.
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ModuleSim
{
    /// <summary>
    /// Answers the module's ASCII command lines from in-memory fields rather than from hardware.
    /// Start binds a loopback TcpListener, Accept gives each client its own thread, and Serve
    /// gathers bytes up to each CR and passes the line to Answer. Answer and SetDI lock the
    /// instance, and Main locks it while applying standard-input lines, so those updates do not
    /// interleave. Answer checks the checksum when FF bit 0x40 is set, ignores lines for other
    /// addresses, brings the watchdog and alarm up to date and dispatches on the first character in
    /// Reply. Main builds one instance from its arguments and then applies standard-input lines
    /// that set AI values, DI states, DIP switches and the dsub value.
    /// </summary>
    public class Sim
    {
        static byte[] dipCodes = { 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x1A };
        public String ID;
        public String Firmware;
        public int address;
        /// <summary>INIT mode: baud rate, parity and checksum may change.</summary>
        public bool init;
        public int aiCount, diCount, doCount, aoCount;
        /// <summary>AI inputs as fractions of full scale, -1 to 1.</summary>
        public double[] ai = new double[20];
        public byte[] codes = new byte[20];
        public byte CC = 0x06;
        public byte FF;
        public int protocol, delay, doValue, di, latchHigh, latchLow, alarmMode, alarmDO, dip, dsub;
        public bool singleEnded;
        public int[] counters = new int[8];
        public double high, low;
        public bool wdtEnable, wdtTimedOut;
        /// <summary>Watchdog timeout in 0.1 s.</summary>
        public int wdtTimeout;
        DateTime lastHostOk = DateTime.Now;
        public int ledMode = 1;
        public String ledValue = String.Empty;
        public double[] ao = new double[4];
        public byte[] aoCodes = new byte[4];
        public int Port;
        TcpListener listener;

        public Sim(String id, String firmware, int aiCount, int diCount, int doCount, int aoCount, int address)
        {
            ID = id;
            Firmware = firmware;
            this.aiCount = aiCount;
            this.diCount = diCount;
            this.doCount = doCount;
            this.aoCount = aoCount;
            this.address = address;
            byte code = (byte)(id.EndsWith("C") || id.Contains("HL") ? 0x07 : id.Contains("A5") ? 0x1B : 0x08);
            for (int i = 0; i < codes.Length; i++)
            {
                codes[i] = code;
            }
        }

        /// <summary>Listens on 127.0.0.1:port (0 takes a free port, then in Port).</summary>
        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
        }

        void Serve(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            StringBuilder line = new StringBuilder();
            try
            {
                for (int b = stream.ReadByte(); b >= 0; b = stream.ReadByte())
                {
                    if (b != '\r')
                    {
                        line.Append((char)b);
                        continue;
                    }
                    String reply = Answer(line.ToString());
                    line.Length = 0;
                    if (reply != null)
                    {
                        byte[] data = Encoding.ASCII.GetBytes(reply + "\r");
                        stream.Write(data, 0, data.Length);
                    }
                }
            }
            catch (Exception)
            {
            }
            client.Close();
        }

        static String Sum(String text)
        {
            int sum = 0;
            foreach (char c in text)
            {
                sum += c;
            }
            return (sum & 0xFF).ToString("X2");
        }

        /// <summary>Switch 1 on a model with DIP switches (ZT): address, format and type code come from them.</summary>
        bool Hardware()
        {
            return ID.StartsWith("ZT") && (dip & 1) != 0;
        }

        int Address()
        {
            return Hardware() ? dip >> 1 & 0x3F : address;
        }

        int Format()
        {
            return Hardware() ? dip >> 7 & 3 : FF & 3;
        }

        byte Code(int ch)
        {
            return Hardware() ? dipCodes[dip >> 9 & 7] : codes[ch];
        }

        public int AICount()
        {
            return singleEnded && (ID.Contains("17Z") || ID.Contains("17D")) ? aiCount * 2 : aiCount;
        }

        /// <summary>The type code all channels share, or FF when they differ.</summary>
        byte TT()
        {
            for (int ch = 1; ch < AICount(); ch++)
            {
                if (Code(ch) != Code(0))
                {
                    return 0xFF;
                }
            }
            return Code(0);
        }

        /// <summary>The channel's input in its range's unit, from the range of its type code.</summary>
        public double Engineering(int ch)
        {
            double min = -1, max = 1;
            switch (Code(ch))
            {
                case 0x00: max = 15; break;
                case 0x01: max = 50; break;
                case 0x02: max = 100; break;
                case 0x03: case 0x0B: max = 500; break;
                case 0x05: max = 2.5; break;
                case 0x06: case 0x0D: max = 20; break;
                case 0x07: min = 4; max = 20; break;
                case 0x08: max = 10; break;
                case 0x09: max = 5; break;
                case 0x0C: max = 150; break;
                case 0x1A: min = 0; max = 20; break;
                case 0x1B: max = 150; break;
                case 0x1C: max = 50; break;
                case 0x1D: min = 0; max = 10; break;
            }
            return min < 0 ? ai[ch] * max : min + ai[ch] * (max - min);
        }

        static String Value(double value, String format)
        {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        String AIValue(int ch)
        {
            switch (Format())
            {
                case 0: return Value(Engineering(ch), "+00.000;-00.000");
                case 1: return Value(ai[ch] * 100, "+000.00;-000.00");
                default: return ((int)Math.Round(ai[ch] * 32767) & 0xFFFF).ToString("X4");
            }
        }

        /// <summary>Sets a DI; a rising edge counts and latches high, a falling one latches low.</summary>
        public void SetDI(int ch, bool on)
        {
            lock (this)
            {
                bool was = (di >> ch & 1) != 0;
                if (on && !was)
                {
                    counters[ch]++;
                    latchHigh |= 1 << ch;
                }
                if (!on && was)
                {
                    latchLow |= 1 << ch;
                }
                di = on ? di | 1 << ch : di & ~(1 << ch);
            }
        }

        /// <summary>The watchdog and the alarm, brought up to date.</summary>
        void Evaluate()
        {
            if (wdtEnable && !wdtTimedOut && (DateTime.Now - lastHostOk).TotalMilliseconds > wdtTimeout * 100)
            {
                wdtTimedOut = true;
                doValue = 0;
            }
            if (alarmMode == 0 || aiCount == 0)
            {
                return;
            }
            int now = (Engineering(0) < low ? 1 : 0) | (Engineering(0) > high ? 2 : 0);
            alarmDO = alarmMode == 1 ? now : alarmDO | now;
            doValue = doValue & ~3 | alarmDO;
        }

        /// <summary>The reply to one command line, without CR; null when the module stays silent.</summary>
        public String Answer(String line)
        {
            lock (this)
            {
                bool checksum = (FF & 0x40) != 0;
                if (checksum)
                {
                    if (line.Length < 3 || Sum(line.Substring(0, line.Length - 2)) != line.Substring(line.Length - 2))
                    {
                        return null;
                    }
                    line = line.Substring(0, line.Length - 2);
                }
                Evaluate();
                if (line == "~**")
                {
                    lastHostOk = DateTime.Now;
                    return null;
                }
                int to;
                if (line.Length < 3 || !int.TryParse(line.Substring(1, 2), NumberStyles.HexNumber, null, out to) || to != Address())
                {
                    return null;
                }
                String reply = Reply(line[0], line.Substring(3), "!" + line.Substring(1, 2));
                Evaluate();
                return checksum ? reply + Sum(reply) : reply;
            }
        }

        static int Hex(String text)
        {
            return Convert.ToInt32(text, 16);
        }

        String Reply(char kind, String body, String ok)
        {
            String refused = "?" + ok.Substring(1);
            int r = body.IndexOf('R');
            if (kind == '$')
            {
                if (body == "M") return ok + ID;
                if (body == "F") return ok + Firmware;
                if (body == "2") return ok + TT().ToString("X2") + CC.ToString("X2") + (FF & ~3 | Format()).ToString("X2");
                if (body == "P") return ok + "1" + protocol;
                if (body.StartsWith("P")) { protocol = Hex(body.Substring(1)); return ok; }
                if (body == "S") return ok + (singleEnded ? "1" : "0");
                if (body.StartsWith("S")) { singleEnded = body == "S1"; return ok; }
                if (body == "B") return ok + dsub;
                if (body.StartsWith("8C")) return ok + body.Substring(1) + "R" + Code(Hex(body.Substring(2))).ToString("X2");
                if (body.StartsWith("7C") && r > 2) { codes[Hex(body.Substring(2, r - 2))] = (byte)Hex(body.Substring(r + 1)); return ok; }
                if (body == "8") return ok + ledMode;
                if (body.StartsWith("8")) { ledMode = Hex(body.Substring(1)); return ok; }
                if (body.StartsWith("9")) { if (ledMode != 2) return refused; ledValue = body.Substring(1); return ok; }
                if (body.StartsWith("L")) return ok + (body == "L1" ? latchHigh : latchLow).ToString("X2");
                if (body == "C") { latchHigh = latchLow = 0; return ok; }
                if (body.StartsWith("6C")) return ok + Value(ao[Hex(body.Substring(2))], "+00.000;-00.000");
                if (body.StartsWith("TC") && r < 0) return ok + body.Substring(1) + "R" + aoCodes[Hex(body.Substring(2))].ToString("X2");
                if (body.StartsWith("TC")) { aoCodes[Hex(body.Substring(2, r - 2))] = (byte)Hex(body.Substring(r + 1)); return ok; }
                if (body == "W") return ok + dip.ToString("X3");
            }
            if (kind == '%' && body.Length == 8)
            {
                byte tt = (byte)Hex(body.Substring(2, 2)), cc = (byte)Hex(body.Substring(4, 2)), ff = (byte)Hex(body.Substring(6, 2));
                if (!init && (cc != CC || ((ff ^ FF) & 0x40) != 0))
                {
                    return refused;
                }
                for (int ch = 0; ch < codes.Length && tt != 0xFF; ch++)
                {
                    codes[ch] = tt;
                }
                address = Hex(body.Substring(0, 2));
                // The baud code is only stored here and echoed back by $2. Replies keep going over
                // the same TCP connection, unlike the module, where this code sets the serial
                // line's baud rate.
                CC = cc;
                FF = ff;
                return "!" + body.Substring(0, 2);
            }
            if (kind == '#' && body == String.Empty)
            {
                StringBuilder values = new StringBuilder(">");
                for (int ch = 0; ch < AICount(); ch++)
                {
                    values.Append(AIValue(ch));
                }
                return values.ToString();
            }
            if (kind == '#' && body.StartsWith("C"))
            {
                int sign = body.IndexOfAny(new char[] { '+', '-' });
                ao[Hex(body.Substring(1, sign - 1))] = double.Parse(body.Substring(sign), CultureInfo.InvariantCulture);
                return ">";
            }
            if (kind == '@')
            {
                if (body == String.Empty) return ok + doValue.ToString("X2") + di.ToString("X2");
                if (body == "DA") { alarmMode = alarmDO = 0; return ok; }
                if (body == "CA") { alarmDO = 0; return ok; }
                if (body == "DI") return ok + alarmMode + alarmDO.ToString("X2");
                if (body == "RH" || body == "RL") return ok + Value(body == "RH" ? high : low, "+00.000;-00.000");
                if (body.StartsWith("HI")) { high = double.Parse(body.Substring(2), CultureInfo.InvariantCulture); return ok; }
                if (body.StartsWith("LO")) { low = double.Parse(body.Substring(2), CultureInfo.InvariantCulture); return ok; }
                if (body == "EAM" || body == "EAL") { alarmMode = body == "EAM" ? 1 : 2; return ok; }
                if (body.StartsWith("REC")) return ok + counters[Hex(body.Substring(3))].ToString("00000");
                if (body.StartsWith("CEC")) { counters[Hex(body.Substring(3))] = 0; return ok; }
                if (body.Length == 2) { if (alarmMode != 0) return refused; doValue = Hex(body); return ok; }
            }
            if (kind == '~')
            {
                if (body == "RD") return ok + delay.ToString("X2");
                if (body.StartsWith("RD")) { delay = Hex(body.Substring(2)); return ok; }
                if (body == "0") return ok + (wdtTimedOut ? 4 : 0).ToString("X2");
                if (body == "1") { wdtTimedOut = false; lastHostOk = DateTime.Now; return ok; }
                if (body == "2") return ok + (wdtEnable ? "1" : "0") + wdtTimeout.ToString("X2");
                if (body.StartsWith("3") && body.Length == 4)
                {
                    wdtEnable = body[1] == '1';
                    wdtTimeout = Hex(body.Substring(2));
                    lastHostOk = DateTime.Now;
                    return ok;
                }
            }
            return refused;
        }

        /// <summary>ModuleSim PORT ID FIRMWARE AI DI DO AO [ADDRESS] [--init]; then lines on standard input set inputs.</summary>
        public static int Main(String[] args)
        {
            if (args.Length < 7)
            {
                Console.WriteLine("usage: ModuleSim PORT ID FIRMWARE AI DI DO AO [ADDRESS] [--init]");
                return 1;
            }
            Sim sim = new Sim(args[1], args[2], int.Parse(args[3]), int.Parse(args[4]), int.Parse(args[5]), int.Parse(args[6]),
                args.Length > 7 && args[7] != "--init" ? Hex(args[7]) : 1);
            sim.init = Array.IndexOf(args, "--init") >= 0;
            sim.Start(int.Parse(args[0]));
            Console.WriteLine("ModuleSim " + sim.ID + " at address " + sim.address.ToString("X2") + " on 127.0.0.1:" + sim.Port);
            for (String line = Console.ReadLine(); line != null; line = Console.ReadLine())
            {
                String[] item = line.Split(' ');
                if (item.Length < 2)
                {
                    continue;
                }
                lock (sim)
                {
                    switch (item[0])
                    {
                        case "ai": sim.ai[int.Parse(item[1])] = double.Parse(item[2], CultureInfo.InvariantCulture); break;
                        case "di": sim.SetDI(int.Parse(item[1]), item[2] == "1"); break;
                        case "dip": sim.dip = item[2] == "1" ? sim.dip | 1 << int.Parse(item[1]) : sim.dip & ~(1 << int.Parse(item[1])); break;
                        case "dsub": sim.dsub = int.Parse(item[1]); break;
                    }
                }
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
