// Stand-in for the pcsc-sharp library and the PC/SC readers (a device): the card's answer to a command APDU.
namespace PCSC.Iso7816;

/// <summary>The card's answer: response data (may be empty) and the status word SW1 SW2.</summary>
public class Response
{
    private readonly byte[] _data;

    internal Response(byte[] data, byte sw1, byte sw2)
    {
        _data = data;
        SW1 = sw1;
        SW2 = sw2;
    }

    public byte SW1 { get; }

    public byte SW2 { get; }

    public bool HasData => _data.Length > 0;

    public byte[] GetData()
    {
        return _data.ToArray();
    }
}
