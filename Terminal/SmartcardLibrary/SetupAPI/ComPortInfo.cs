namespace SmartcardLibrary.SetupAPI
{
    /// <summary>
    /// A serial port of the machine, e.g. "COM3".
    /// </summary>
    public class ComPortInfo
    {
        public string Port { get; set; }

        /// <summary>
        /// true when the port is a Silicon Labs CP210x USB to UART bridge
        /// </summary>
        public bool IsSiliconDevice { get; set; }
    }
}
