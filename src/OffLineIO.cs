using System;
using System.Collections.Generic;
using System.IO;
namespace LANNOTRA
{
    /// <summary>
    /// A profile of module slots kept in a text file: "[n]" opens slot n, followed by ID, Firmware,
    /// Address, Comment and the stored commands NAME=CCdata, CC the command's first character in
    /// hex (25 is %). A stored command is sent as that character + address + data.
    /// </summary>
    public static class OffLineIO
    {
        public class Slot
        {
            public String ID = String.Empty;
            public String Firmware = String.Empty;
            public String Address = "01";
            public String Comment = String.Empty;
            public List<String[]> Cmds = new List<String[]>();
        }

        static String profilePath;
        static SortedDictionary<int, Slot> slots = new SortedDictionary<int, Slot>();

        /// <summary>Reads the profile; false when there is no such file.</summary>
        public static bool Load(String path)
        {
            if (!File.Exists(path))
            {
                return false;
            }
            profilePath = path;
            slots.Clear();
            Slot slot = null;
            foreach (String text in File.ReadAllLines(path))
            {
                String line = text.Trim();
                int equal = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    slot = new Slot();
                    slots[int.Parse(line.Substring(1, line.Length - 2))] = slot;
                }
                else if (slot != null && equal > 0)
                {
                    String name = line.Substring(0, equal);
                    String value = line.Substring(equal + 1);
                    switch (name)
                    {
                        case "ID": slot.ID = value; break;
                        case "Firmware": slot.Firmware = value; break;
                        case "Address": slot.Address = value; break;
                        case "Comment": slot.Comment = value; break;
                        default: slot.Cmds.Add(new String[] { name, value }); break;
                    }
                }
            }
            return true;
        }

        public static void Save()
        {
            List<String> lines = new List<String>();
            foreach (KeyValuePair<int, Slot> pair in slots)
            {
                Slot slot = pair.Value;
                lines.Add("[" + pair.Key + "]");
                lines.Add("ID=" + slot.ID);
                lines.Add("Firmware=" + slot.Firmware);
                lines.Add("Address=" + slot.Address);
                lines.Add("Comment=" + slot.Comment);
                foreach (String[] cmd in slot.Cmds)
                {
                    lines.Add(cmd[0] + "=" + cmd[1]);
                }
                lines.Add(String.Empty);
            }
            File.WriteAllLines(profilePath, lines);
        }

        /// <summary>The slot, or null when the profile has none by that number.</summary>
        public static Slot GetSlot(int slot)
        {
            Slot found = null;
            slots.TryGetValue(slot, out found);
            return found;
        }

        /// <summary>The stored command "CCdata" and its index in the slot; index -1 and "" when absent.</summary>
        public static String GetCmd(int slot, String name, ref int index)
        {
            List<String[]> cmds = GetSlot(slot).Cmds;
            index = cmds.FindIndex(delegate (String[] cmd) { return cmd[0] == name; });
            return index < 0 ? String.Empty : cmds[index][1];
        }

        /// <summary>
        /// Stores code + data as command NAME at index (-1 appends and sets index), then saves. A
        /// MODULE_CONFIG sets the slot's address, and as on the module its type code puts every
        /// channel at that code, or with FF keeps each channel's code in a CH_TYPE entry.
        /// </summary>
        public static void SetCmd(CIO io, int netAddress, int slot, ref int index, String code, String name, String data)
        {
            Slot s = GetSlot(slot);
            if (name == "MODULE_CONFIG")
            {
                s.Address = data.Substring(0, 2);
                int tt = Protocol.HexOf(data, 2, 2);
                CmdDebug debug = new CmdDebug("SetCmd");
                for (int ch = 0; ch < io.module.aiCh; ch++)
                {
                    int chIndex = -1;
                    GetCmd(slot, "CH_TYPE_" + ch, ref chIndex);
                    int chCode = tt != 0xFF ? tt : ChTypeCode(slot, ch);
                    if ((chIndex >= 0 || tt == 0xFF) && chCode != 0xFF)
                    {
                        AIProtocol.SetChTypeCode(io, ref debug, ch, (byte)chCode);
                    }
                }
            }
            if (index < 0)
            {
                s.Cmds.Add(new String[] { name, code + data });
                index = s.Cmds.Count - 1;
            }
            else
            {
                s.Cmds[index] = new String[] { name, code + data };
            }
            Save();
        }

        /// <summary>The type code of channel ch in the slot: its CH_TYPE entry, else the MODULE_CONFIG code (FF without one).</summary>
        public static int ChTypeCode(int slot, int ch)
        {
            int index = -1;
            String cmd = GetCmd(slot, "CH_TYPE_" + ch, ref index);
            if (index >= 0)
            {
                return AIProtocol.TypeCodeOf(cmd);
            }
            cmd = GetCmd(slot, "MODULE_CONFIG", ref index);
            return index < 0 ? 0xFF : Protocol.HexOf(cmd, 4, 2);
        }

        public static void ChangeSingle_DifferentConfigCmd(CIO io, bool singleEnded)
        {
            CmdDebug debug = new CmdDebug("ChangeSingle_DifferentConfigCmd");
            AIProtocol.Set17ZSingleEnded(io, ref debug, (byte)(singleEnded ? 1 : 0));
        }
    }
}
