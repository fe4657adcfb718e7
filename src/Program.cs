using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace LANNOTRA
{
    /// <summary>
    /// The start:
    ///   LANNOTRA.exe PORT ADDRESS [--debug] [--log] [--autoconfig]     online
    ///   LANNOTRA.exe --offline PROFILE SLOT [--debug]                   offline profile slot
    ///   LANNOTRA.exe PORT ADDRESS --remote PROFILE SLOT [--debug]       profile slot written to a module
    /// PORT is host:port (TCP) or a serial port name; ADDRESS the module's address in hex.
    /// </summary>
    public static class Program
    {
        const String usage = "usage: LANNOTRA PORT ADDRESS [--debug] [--log] [--autoconfig]\n" +
            "       LANNOTRA --offline PROFILE SLOT [--debug]\n" +
            "       LANNOTRA PORT ADDRESS --remote PROFILE SLOT [--debug]";

        [STAThread]
        static int Main(String[] args)
        {
            CIO io = Start(args);
            if (io == null)
            {
                return 1;
            }
            Run(new frmAI_VC(io, io.isOffline));
            return 0;
        }

        /// <summary>
        /// Runs the window until it is closed. The window polls from its Activated handler with
        /// DoEvents, and under Mono a close inside that loop loses the quit message that would end
        /// Application.Run, so the loop here ends when the window is gone.
        /// </summary>
        public static void Run(Form form)
        {
            Application.ThreadException -= Raised;
            Application.ThreadException += Raised;
            form.Show();
            while (!form.IsDisposed)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// The link and the module the arguments name, or null after printing why there is none.
        /// </summary>
        public static CIO Start(String[] args)
        {
            List<String> list = new List<String>(args);
            CIO io = new CIO();
            io.ifDebug = (short)(list.Remove("--debug") ? 1 : 0);
            Utility.LogProtocol = list.Remove("--log");
            bool autoConfig = list.Remove("--autoconfig");
            CmdDebug debug = new CmdDebug("Start");
            byte cc = 0;
            EventCenter.OpenedEvent -= Opened;
            EventCenter.OpenedEvent += Opened;
            try
            {
                if (list.Count == 3 && list[0] == "--offline")
                {
                    return FromSlot(io, list[1], list[2]);
                }
                if (list.Count != 2 && (list.Count != 5 || list[2] != "--remote"))
                {
                    Console.WriteLine(usage);
                    return null;
                }
                io.netAddress = Convert.ToInt32(list[1], 16);
                io.Open(list[0]);
                if (list.Count == 5)
                {
                    io.isRemote = true;
                    return FromSlot(io, list[3], list[4]);
                }
                String id = String.Empty;
                String firmware = String.Empty;
                // A module with checksum on answers only a command that carries one.
                if (Protocol.GetName(io, ref debug, ref id) != 0)
                {
                    io.checksum = true;
                    if (Protocol.GetName(io, ref debug, ref id) != 0)
                    {
                        Console.WriteLine("No module answers at address " + list[1] + " on " + list[0]);
                        return null;
                    }
                }
                Protocol.GetFirmware(io, ref debug, ref firmware);
                Protocol.GetConfig(io, ref debug, ref io.TT, ref cc, ref io.FF);
                Protocol.GetProtocol(io, ref debug, ref io.useProtocol);
                io.module = IOModule.Create(id, firmware);
                if (io.module == null)
                {
                    Console.WriteLine("Module " + id + " is not in the model table");
                    return null;
                }
                io.module.autoConfig = autoConfig;
                return io;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Cannot open " + list[0] + ": " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// An exception in one of the window's event handlers goes to the window's own exception
        /// path, which shows it; the window stays open.
        /// </summary>
        static void Raised(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            EventCenter.Raise(e.Exception.Message, e.Exception.GetType().Name);
        }

        static void Opened(String id, IntPtr handle)
        {
            Console.WriteLine(id + " opened");
        }

        static CIO FromSlot(CIO io, String profile, String slotText)
        {
            CmdDebug debug = new CmdDebug("Start");
            byte cc = 0;
            int slot = -1;
            if (!OffLineIO.Load(profile))
            {
                Console.WriteLine("No profile " + profile);
                return null;
            }
            if (!int.TryParse(slotText, out slot) || OffLineIO.GetSlot(slot) == null)
            {
                Console.WriteLine("Profile " + profile + " has no slot " + slotText);
                return null;
            }
            OffLineIO.Slot stored = OffLineIO.GetSlot(slot);
            io.slotLocate = slot;
            io.isOffline = true;
            if (!io.isRemote)
            {
                io.netAddress = Convert.ToInt32(stored.Address, 16);
            }
            io.module = IOModule.Create(stored.ID, stored.Firmware);
            if (io.module == null)
            {
                Console.WriteLine("Module " + stored.ID + " is not in the model table");
                return null;
            }
            Protocol.GetConfig(io, ref debug, ref io.TT, ref cc, ref io.FF);
            Protocol.GetProtocol(io, ref debug, ref io.remoteProtocol);
            io.useProtocol = io.remoteProtocol;
            return io;
        }
    }
}
