// Stand-in for the pcsc-sharp library and the PC/SC readers (a device): an ISO 7816-4 command APDU.
namespace PCSC.Iso7816;

/// <summary>
/// A command to the card: CLA INS P1 P2, then the data (case 3) or the expected length Le
/// (case 2), as the ISO case says.
/// </summary>
public class CommandApdu
{
    public CommandApdu(IsoCase isoCase, SCardProtocol protocol)
    {
        Case = isoCase;
        Protocol = protocol;
    }

    public IsoCase Case { get; }

    public SCardProtocol Protocol { get; }

    public byte CLA { get; set; }

    public byte Instruction { get; set; }

    public byte P1 { get; set; }

    public byte P2 { get; set; }

    public byte[] Data { get; set; }

    public int Le { get; set; }
}
