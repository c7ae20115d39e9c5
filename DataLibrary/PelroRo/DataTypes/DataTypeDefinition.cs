/*
 * Read-only description of a data type, held by DataTypeRegistry for both built-in and user-added
 * codes.
 */
namespace DataLibrary.Pelroro.DataTypes;

public class DataTypeDefinition
{
    public string Kuerzel { get; }
    public string Beschreibung { get; }
    public bool IsDynamisch { get; }
    public bool ClientSearchable { get; }
    public DateTime? ErstelltAm { get; init; }

    /// <summary>
    /// Initialize properties
    /// </summary>
    /// <param name="kuerzel"></param>
    /// <param name="beschreibung"></param>
    /// <param name="clientSearchable"></param>
    /// <param name="isDynamisch"></param>
    public DataTypeDefinition(string kuerzel, string beschreibung, bool clientSearchable, bool isDynamisch = false)
    {
        Kuerzel = kuerzel;
        Beschreibung = beschreibung;
        IsDynamisch = isDynamisch;
        ClientSearchable = clientSearchable;
        // Only dynamic types get the current time; the init accessor lets the loader replace it
        // with the stored time.
        ErstelltAm = !isDynamisch ? null : DateTime.Now;
    }
}
