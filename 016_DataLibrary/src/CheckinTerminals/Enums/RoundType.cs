namespace DataLibrary.CheckinTerminals.Enums;

/// <summary>
/// All sits after the concrete round kinds. Adding a new kind before it shifts All's underlying
/// number.
/// </summary>
public enum RoundType
{
    NineHoles,
    EighteenHoles,
    DrivingRange,
    All
}
