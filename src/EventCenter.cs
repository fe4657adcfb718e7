using System;
namespace LANNOTRA
{
    /// <summary>
    /// Events between the link, the controls, the form and the start. Config grades: 0 each
    /// command, 1 a result the user must see, 2 link lost, 3 module refused a setting, 4 status
    /// text, 5 refused change of baud rate or checksum (needs INIT mode).
    /// </summary>
    public static class EventCenter
    {
        public delegate void ConfigEventHandler(int grade, String title, String message);
        public delegate void ExceptionHandler(String exceptionSource, String msg);
        public delegate void ProtocolChangedHandler(int protocol);
        public delegate void OpenedHandler(String id, IntPtr handle);

        public static event ConfigEventHandler doConfigEvent;
        public static event ExceptionHandler ExceptionEvent;
        public static event ProtocolChangedHandler ProtocolChangedEvent;
        public static event OpenedHandler OpenedEvent;

        public static void Raise(String source, String msg)
        {
            if (ExceptionEvent != null)
            {
                ExceptionEvent(source, msg);
            }
        }

        public static void Config(int grade, String title, String message)
        {
            if (doConfigEvent != null)
            {
                doConfigEvent(grade, title, message);
            }
        }

        public static void ProtocolChanged(int protocol)
        {
            if (ProtocolChangedEvent != null)
            {
                ProtocolChangedEvent(protocol);
            }
        }

        public static void ActivatedEvent(String id, IntPtr handle)
        {
            if (OpenedEvent != null)
            {
                OpenedEvent(id, handle);
            }
        }
    }
}
