using System;
namespace LANNOTRA
{
    /// <summary>
    /// One command as sent and the reply it got, under the name of the job that sent it.
    /// </summary>
    public class CmdDebug
    {
        public String name;
        public String command = String.Empty;
        public String reply = String.Empty;

        public CmdDebug(String name)
        {
            this.name = name;
        }
    }
}
