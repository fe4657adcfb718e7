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

        /// <summary>Stores code + data as command NAME at index (-1 appends and sets index), then saves.</summary>
        public static void SetCmd(CIO io, int netAddress, int slot, ref int index, String code, String name, String data)
        {
            Slot s = GetSlot(slot);
            s.Address = Utility.Hex(netAddress, 2);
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

        public static void ChangeSingle_DifferentConfigCmd(CIO io, bool singleEnded)
        {
            CmdDebug debug = new CmdDebug("ChangeSingle_DifferentConfigCmd");
            AIProtocol.Set17ZSingleEnded(io, ref debug, (byte)(singleEnded ? 1 : 0));
        }
    }
}
