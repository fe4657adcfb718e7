using System;
using System.Collections.Generic;
using System.IO;
namespace LANNOTRA
{
    public static class ModTable
    {
        /// <summary>
        /// Rewrites ModbusRegisterSupportModuleList.txt in log_report with the IDs of the modules
        /// whose command CSV (ID_FFFF.csv) is saved there, one a line, sorted.
        /// </summary>
        public static void UpdateModbusRegisterSupportModuleList()
        {
            SortedSet<String> ids = new SortedSet<String>();
            foreach (String file in Directory.GetFiles(Document.logPath, "*.csv"))
            {
                String name = Path.GetFileNameWithoutExtension(file);
                ids.Add(name.Substring(0, Math.Max(name.LastIndexOf('_'), 0)));
            }
            ids.Remove(String.Empty);
            File.WriteAllLines(Path.Combine(Document.logPath, "ModbusRegisterSupportModuleList.txt"), ids);
        }
    }
}
