using System.Management;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace SmartcardLibrary.SetupAPI
{
    public static class ComPortHelper
    {
        // A serial port's Plug and Play name ends with its port, e.g.
        // "Silicon Labs CP210x USB to UART Bridge (COM3)".
        private static readonly Regex PortInName = new Regex(@"\((COM\d+)\)\s*$", RegexOptions.IgnoreCase);

        /// <summary>
        /// the serial ports of the machine from WMI (Win32_PnPEntity); an empty list on other
        /// systems or when WMI is not available
        /// </summary>
        public static List<ComPortInfo> GetAvailablePorts()
        {
            List<ComPortInfo> ports = new List<ComPortInfo>();
            if (!OperatingSystem.IsWindows())
                return ports;

            try
            {
                using (var searcher = new ManagementObjectSearcher("root\\CIMV2",
                    "SELECT Name FROM Win32_PnPEntity WHERE Name LIKE '%(COM%'"))
                {
                    foreach (ManagementObject device in searcher.Get().Cast<ManagementObject>())
                    {
                        string name = device["Name"]?.ToString() ?? string.Empty;
                        Match match = PortInName.Match(name);
                        if (!match.Success)
                            continue;

                        ports.Add(new ComPortInfo
                        {
                            Port = match.Groups[1].Value,
                            IsSiliconDevice = name.Contains("CP210x", StringComparison.OrdinalIgnoreCase)
                        });
                    }
                }
            }
            catch (ManagementException)
            {
            }
            catch (COMException)
            {
            }

            return ports;
        }
    }
}
