namespace TerminalService.Enums
{
    /// <summary>
    /// MIFARE Classic key used for authentication (the key type byte of GENERAL AUTHENTICATE).
    /// </summary>
    public enum KeyType : byte
    {
        KeyA = 0x60,
        KeyB = 0x61
    }
}
