// Stand-in for the pcsc-sharp library and the PC/SC readers (a device): a MIFARE Classic 1K card in a contactless reader.
namespace PCSC;

/// <summary>
/// Answers the reader's MIFARE Classic pseudo-APDUs from the card's blocks: load key (FF 82),
/// general authenticate (FF 86) and read binary (FF B0). The loaded keys and the authenticated
/// sector last as long as the connection. Status words: 90 00 success, 63 00 failure, 6A 81
/// for any other command.
/// </summary>
internal sealed class MifareClassicCard
{
    private const int BLOCKS_PER_SECTOR = 4;
    private const int BLOCK_SIZE = 16;
    private const int KEY_SIZE = 6;

    private readonly byte[][] _blocks;
    private readonly Dictionary<byte, byte[]> _keys = new();
    private int? _authenticatedSector;

    public MifareClassicCard(byte[][] blocks)
    {
        _blocks = blocks;
    }

    public (byte[] Data, byte SW1, byte SW2) Answer(byte cla, byte ins, byte p1, byte p2, byte[] data, int le)
    {
        if (cla != 0xFF)
            return NotSupported();

        switch (ins)
        {
            case 0x82:
                return LoadKey(p2, data);
            case 0x86:
                return Authenticate(data);
            case 0xB0:
                return ReadBinary((p1 << 8) | p2, le);
            default:
                return NotSupported();
        }
    }

    private (byte[], byte, byte) LoadKey(byte keyNumber, byte[] key)
    {
        if (key.Length != KEY_SIZE)
            return Failure();

        _keys[keyNumber] = key.ToArray();
        return Success(Array.Empty<byte>());
    }

    // Data: version 01, block MSB, block LSB, key type (60 key A, 61 key B), key number.
    private (byte[], byte, byte) Authenticate(byte[] data)
    {
        _authenticatedSector = null;
        if (data.Length != 5 || data[0] != 0x01)
            return Failure();

        int sector = ((data[1] << 8) | data[2]) / BLOCKS_PER_SECTOR;
        int trailer = sector * BLOCKS_PER_SECTOR + BLOCKS_PER_SECTOR - 1;
        if (trailer >= _blocks.Length || !_keys.TryGetValue(data[4], out byte[] key))
            return Failure();

        // The sector trailer holds key A in bytes 0..5 and key B in bytes 10..15.
        byte[] cardKey = data[3] switch
        {
            0x60 => _blocks[trailer][..KEY_SIZE],
            0x61 => _blocks[trailer][(BLOCK_SIZE - KEY_SIZE)..],
            _ => null
        };
        if (cardKey == null || !cardKey.SequenceEqual(key))
            return Failure();

        _authenticatedSector = sector;
        return Success(Array.Empty<byte>());
    }

    private (byte[], byte, byte) ReadBinary(int block, int length)
    {
        if (block >= _blocks.Length || _authenticatedSector != block / BLOCKS_PER_SECTOR
            || length < 1 || length > BLOCK_SIZE)
            return Failure();

        return Success(_blocks[block][..length]);
    }

    private static (byte[], byte, byte) Success(byte[] data) => (data, 0x90, 0x00);

    private static (byte[], byte, byte) Failure() => (Array.Empty<byte>(), 0x63, 0x00);

    private static (byte[], byte, byte) NotSupported() => (Array.Empty<byte>(), 0x6A, 0x81);
}
