using System;
namespace LANNOTRA
{
    /// <summary>
    /// Texts shown by the form: data formats, input ranges by type code, and messages.
    /// </summary>
    public static class Var
    {
        /// <summary>By FF bits 0-1: 0 engineering, 1 % of FSR, 2 2's complement hex.</summary>
        public static String[] formatString = { "Engineering", "% of FSR", "2's complement" };
        public static String[] gsRangeCode = RangeTable(new String[] {
            "00", "-15 mV ~ +15 mV", "01", "-50 mV ~ +50 mV", "02", "-100 mV ~ +100 mV",
            "03", "-500 mV ~ +500 mV", "04", "-1 V ~ +1 V", "05", "-2.5 V ~ +2.5 V",
            "06", "-20 mA ~ +20 mA", "07", "+4 mA ~ +20 mA", "08", "-10 V ~ +10 V",
            "09", "-5 V ~ +5 V", "0A", "-1 V ~ +1 V", "0B", "-500 mV ~ +500 mV",
            "0C", "-150 mV ~ +150 mV", "0D", "-20 mA ~ +20 mA", "1A", "0 mA ~ +20 mA",
            "1B", "-150 V ~ +150 V", "1C", "-50 V ~ +50 V", "1D", "0 V ~ +10 V",
            "FF", "per-channel codes" });
        /// <summary>True-RMS models read the same codes as RMS ranges.</summary>
        public static String[] gRMSRangeCode = RangeTable(new String[] {
            "08", "0 ~ 10 V rms", "09", "0 ~ 5 V rms", "0A", "0 ~ 1 V rms",
            "0B", "0 ~ 500 mV rms", "0C", "0 ~ 150 mV rms" });

        public static String communicationConfigInfo = "The module does not answer. Check the port, address, baud rate and checksum, then start again.";
        public static String communicationConfigError = "The module refused the setting.";
        public static String possibleInitConfigInfo = "Baud rate and checksum can only be changed in INIT mode: wire INIT to GND, power the module again and retry.";

        /// <summary>256 entries by type code, "" where the code has no range.</summary>
        static String[] RangeTable(String[] pairs)
        {
            String[] table = new String[256];
            for (int i = 0; i < table.Length; i++)
            {
                table[i] = String.Empty;
            }
            for (int i = 0; i < pairs.Length; i += 2)
            {
                table[Convert.ToInt32(pairs[i], 16)] = pairs[i + 1];
            }
            return table;
        }
    }
}
