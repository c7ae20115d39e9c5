using PCSC;
using PCSC.Iso7816;
using TerminalService.Enums;

namespace TerminalService.MifareCard
{
    /// <summary>
    /// MIFARE Classic commands through a PC/SC contactless reader (the reader's pseudo-APDUs with
    /// class byte FF). Every command succeeds when the status word is 90 00.
    /// </summary>
    public class MifareCard
    {
        private const byte CUSTOM_CLA = 0xFF;
        private const byte LOAD_KEY = 0x82;
        private const byte GENERAL_AUTHENTICATE = 0x86;
        private const byte READ_BINARY = 0xB0;

        private readonly IsoReader _isoReader;

        public MifareCard(IsoReader isoReader)
        {
            _isoReader = isoReader;
        }

        /// <summary>
        /// FF 82 [key structure] [key number] 06 [key]: loads a 6-byte key into the reader's key
        /// slot.
        /// </summary>
        public bool LoadKey(KeyStructure keyStructure, byte keyNumber, byte[] key)
        {
            var loadKeyCmd = new CommandApdu(IsoCase.Case3Short, SCardProtocol.Any)
            {
                CLA = CUSTOM_CLA,
                Instruction = LOAD_KEY,
                P1 = (byte)keyStructure,
                P2 = keyNumber,
                Data = key
            };

            return IsSuccess(_isoReader.Transmit(loadKeyCmd));
        }

        /// <summary>
        /// FF 86 00 00 05 [01 MSB LSB key type key number]: authenticates the block's sector with
        /// the key in the reader's key slot.
        /// </summary>
        public bool Authenticate(byte blockMSB, byte blockLSB, KeyType keyType, byte keyNumber)
        {
            var authenticateCmd = new CommandApdu(IsoCase.Case3Short, SCardProtocol.Any)
            {
                CLA = CUSTOM_CLA,
                Instruction = GENERAL_AUTHENTICATE,
                P1 = 0x00,
                P2 = 0x00,
                Data = new byte[] { 0x01, blockMSB, blockLSB, (byte)keyType, keyNumber }
            };

            return IsSuccess(_isoReader.Transmit(authenticateCmd));
        }

        /// <summary>
        /// FF B0 [MSB] [LSB] [size]: reads a block of an authenticated sector; null when the card
        /// returns no data.
        /// </summary>
        public byte[] ReadBinary(byte msb, byte lsb, int size)
        {
            var readBinaryCmd = new CommandApdu(IsoCase.Case2Short, SCardProtocol.Any)
            {
                CLA = CUSTOM_CLA,
                Instruction = READ_BINARY,
                P1 = msb,
                P2 = lsb,
                Le = size
            };

            Response response = _isoReader.Transmit(readBinaryCmd);
            return IsSuccess(response) && response.HasData ? response.GetData() : null;
        }

        private static bool IsSuccess(Response response)
        {
            return response.SW1 == 0x90 && response.SW2 == 0x00;
        }
    }
}
