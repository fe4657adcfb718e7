/*
 * Holds where the program keeps log files: a log_report folder under its base directory.
 */
using System;
using System.IO;
namespace LANNOTRA
{
    public static class Document
    {
        /// <summary>log_report beside the program.</summary>
        public static String logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log_report");
    }
}
