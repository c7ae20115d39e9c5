using Ardalis.SmartEnum;

namespace BrilaLia.Base.Enumerations;

/// <summary>
/// Which records a clearing covers: all of them, the cleared ones or the ones not yet cleared.
/// </summary>
public sealed class ClearingType : SmartEnum<ClearingType>
{
    public static readonly ClearingType All = new("Alle", 0);
    public static readonly ClearingType Cleared = new("Abgerechnet", 1);
    public static readonly ClearingType NotCleared = new("Nicht abgerechnet", 2);

    private ClearingType(string name, int value) : base(name, value)
    {
    }
}
