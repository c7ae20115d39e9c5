namespace TerminalService.Enums
{
    /// <summary>
    /// Where LOAD KEY stores the key in the reader (P1 of LOAD KEY).
    /// </summary>
    public enum KeyStructure : byte
    {
        VolatileMemory = 0x00,
        NonVolatileMemory = 0x20
    }
}
