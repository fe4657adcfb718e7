using System;
using System.Reflection;
namespace LANNOTRA
{
    /// <summary>
    /// Number and text helpers shared by the form and the controls.
    /// </summary>
    public static class Utility
    {
        public static String assemName = "Utility";
        public static String assemVer = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        /// <summary>While true, CIO keeps the last command and reply of each command name.</summary>
        public static bool LogProtocol;

        public static String Hex(int value, int digits)
        {
            return value.ToString("X" + digits);
        }

        /// <summary>
        /// The hex digits of the text read as one number, e.g. "B309" gives 0xB309; 0 when there
        /// are none.
        /// </summary>
        public static int ToFirmware(String text)
        {
            String digits = String.Empty;
            foreach (char c in text ?? String.Empty)
            {
                if (Uri.IsHexDigit(c) && digits.Length < 7)
                {
                    digits += c;
                }
            }
            return digits.Length == 0 ? 0 : Convert.ToInt32(digits, 16);
        }
    }
}
