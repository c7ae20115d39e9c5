// Stand-in for the pcsc-sharp library and the PC/SC readers (a device): a connection to the card in a reader.
namespace PCSC.Iso7816;

/// <summary>
/// Connects to the card in the named reader and sends it command APDUs. Connecting fails with
/// <see cref="PCSCException"/> when the reader is not attached or holds no card.
/// </summary>
public class IsoReader : IDisposable
{
    private readonly ISCardContext _context;
    private readonly bool _releaseContextOnDispose;
    private readonly MifareClassicCard _card;

    public IsoReader(ISCardContext context, string readerName, SCardShareMode mode, SCardProtocol protocol,
        bool releaseContextOnDispose = true)
    {
        _context = context;
        _releaseContextOnDispose = releaseContextOnDispose;

        if (!context.GetReaders().Contains(readerName))
            throw new PCSCException($"The specified reader name is not recognized: {readerName}");

        byte[][] blocks = StandInSettings.CardBlocks();
        if (blocks == null)
            throw new PCSCException($"The operation requires a smart card, but no smart card is currently in the device: {readerName}");

        _card = new MifareClassicCard(blocks);
    }

    public Response Transmit(CommandApdu command)
    {
        byte[] data = command.Case == IsoCase.Case3Short ? command.Data ?? Array.Empty<byte>() : Array.Empty<byte>();
        int le = command.Case == IsoCase.Case2Short ? command.Le : 0;

        var (responseData, sw1, sw2) = _card.Answer(command.CLA, command.Instruction, command.P1, command.P2, data, le);
        return new Response(responseData, sw1, sw2);
    }

    public void Dispose()
    {
        if (_releaseContextOnDispose)
            _context.Dispose();
    }
}
