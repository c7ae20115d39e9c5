// Stand-in for the Prism library (only the members this program calls).
namespace Prism.Dialogs;

/// <summary>How a dialog was closed.</summary>
public enum ButtonResult
{
    /// <summary>No result (closed without a choice).</summary>
    None = 0,
    /// <summary>OK.</summary>
    OK = 1,
    /// <summary>Cancel.</summary>
    Cancel = 2,
}
