// Stand-in for the pcsc-sharp library and the PC/SC readers (a device): where the readers and the card come from.
namespace PCSC;

/// <summary>
/// The stand-in's settings, read on every call from environment variables:
/// PCSC_STANDIN_READERS lists the reader names separated by ';' (none when unset), and
/// PCSC_STANDIN_CARD names the card file (one 32-hex-digit line per block, block 0 first) whose
/// card sits in every listed reader (no card when unset or when the file does not exist).
/// </summary>
internal static class StandInSettings
{
    public const string READERS_VARIABLE = "PCSC_STANDIN_READERS";
    public const string CARD_VARIABLE = "PCSC_STANDIN_CARD";

    public static string[] Readers()
    {
        string readers = Environment.GetEnvironmentVariable(READERS_VARIABLE) ?? string.Empty;
        return readers.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    }

    /// <summary>The blocks of the card file, or null when there is no card.</summary>
    public static byte[][]? CardBlocks()
    {
        string? path = Environment.GetEnvironmentVariable(CARD_VARIABLE);
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
            return null;

        return File.ReadAllLines(path)
            .Select(line => line.Trim())
            .Where(line => line.Length > 0)
            .Select(Convert.FromHexString)
            .ToArray();
    }
}
