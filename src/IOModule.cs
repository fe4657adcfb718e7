using System;
namespace LANNOTRA
{
    /// <summary>
    /// The module on the link: its name, firmware and channel counts from the model table.
    /// </summary>
    public class IOModule
    {
        public static String assemName = "IOModule";
        public static String assemVer = Utility.assemVer;
        /// <summary>ID, then the AI, AO, DI and DO channel counts.</summary>
        static String[] modelTable = {
            "7017 8 0 0 0", "7017R 8 0 0 0", "7017C 8 0 0 0", "7017F 8 0 0 0", "7017A5 8 0 0 0",
            "87017R 8 0 0 0", "7017Z 10 0 0 0", "87017Z 10 0 0 0", "7017D 8 0 0 0", "87017D 8 0 0 0",
            "ZT-2017 8 0 0 0", "ZT-2017C 8 0 0 0", "7017HL 8 0 0 0", "tAD5 5 0 0 0", "tAD5C 5 0 0 0",
            "tAD8 8 0 0 0", "tAD8C 8 0 0 0", "7012 1 0 1 2", "7012D 1 0 1 2", "7002 8 0 4 3",
            "2002 8 0 4 3", "87002 8 0 4 4", "tAD4P2C2 4 0 2 2", "XV306 6 0 4 4", "XV307 0 2 4 4",
            "XV308 8 0 4 4", "XV310 4 2 4 4" };
        public String ID;
        public String Firmware;
        public short aiCh;
        public short aoCh;
        public short diCh;
        public short doCh;
        public bool hasDIActive;
        public bool autoConfig;
        public bool ru87K;

        /// <summary>The module for this ID from the model table, or null when the ID is not in it.</summary>
        public static IOModule Create(String id, String firmware)
        {
            foreach (String row in modelTable)
            {
                String[] item = row.Split(' ');
                if (item[0] == id)
                {
                    IOModule module = new IOModule();
                    module.ID = id;
                    module.Firmware = firmware;
                    module.aiCh = short.Parse(item[1]);
                    module.aoCh = short.Parse(item[2]);
                    module.diCh = short.Parse(item[3]);
                    module.doCh = short.Parse(item[4]);
                    return module;
                }
            }
            return null;
        }
    }
}
