// Stand-in for the pcsc-sharp library and the PC/SC readers (a device): the ISO 7816-4 command cases.
namespace PCSC.Iso7816;

/// <summary>ISO 7816-4 command APDU cases (short length fields).</summary>
public enum IsoCase
{
    /// <summary>No command data, response data expected (Le).</summary>
    Case2Short = 2,
    /// <summary>Command data (Lc and data), no response data.</summary>
    Case3Short = 3
}
