// Stand-in for Norberio.DevComm, the maker's device-communication library. No device is attached
// here: the port and device names come from the environment variables STUB_COM_PORTS and
// STUB_USB_DEVICES, comma-separated, as written.
using System;

namespace Norberio.DevComm.CommMgr
{
    public enum CommPort
    {
        CommPort_SER,
        CommPort_USB,
    }

    public enum Protocol
    {
        Serial,
        USB_SILABS,
    }

    /// <summary>
    /// Lists the virtual COM ports and Silabs USB devices named in the environment.
    /// </summary>
    public class CommMgr
    {
        public string[] AvailableCOMPorts
        {
            get { return NamesIn("STUB_COM_PORTS"); }
        }

        public string[] FindSiUSBDevices()
        {
            return NamesIn("STUB_USB_DEVICES");
        }

        private static string[] NamesIn(string variable)
        {
            string names = Environment.GetEnvironmentVariable(variable);
            return string.IsNullOrEmpty(names) ? new string[0] : names.Split(',');
        }
    }
}
