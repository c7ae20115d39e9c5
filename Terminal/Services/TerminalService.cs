/*
 * Reads data from Mifare cards through the PC/SC reader named by CurrentTerminal and turns it into
 * a CardMetaData. GetCardMetaData first calls ReadBlock for block 1, which is read as text for the
 * acceptance code. It then opens its own connection to read block 2, from which it builds the card
 * number. Each read establishes a fresh system-scope context, loads the same key into volatile
 * slots 0 and 1, authenticates with key A from slot 1 and reads 16 bytes. The MSB and LSB fields
 * are overwritten by every read, so they hold whichever block was addressed last.
 */
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BrilaLia.Base.Enumerations;
using BrilaLia.Base.Interfaces;
using PCSC;
using System.Text;
using PCSC.Iso7816;
using Terminal.Services;
using TerminalService.Enums;
using TerminalService.Classes;
using BrilaLia.Base.Helpers;
using TerminalService.MifareCard;
using Terminal;


namespace Terminal.Services
{
    public class TerminalService : ITerminalReader
    {
        private readonly IEventAggregator _eventAggregator;
        private Dictionary<string, bool> stateReaders;
        /// <summary>
        /// Matched by exact, case-sensitive string equality in ContainsValidReader; the default of
        /// CurrentTerminal is the first entry.
        /// </summary>
        private readonly string[] validReaders = { "ACS ACR122 0", "Cherry Smartcard Terminal TC 13xx-CL 0" };
        private MifareCard card;
        private EnumCardType cardTypes = EnumCardType.Mifare;
        /// <summary>
        /// Used as the reader name for every connection, so it must name a reader attached to the
        /// system when a read starts.
        /// </summary>
        public string CurrentTerminal { get; set; } = "ACS ACR122 0";
        private byte MSB;
        private byte LSB = 1;
        private byte MSB1;
        private byte LSB1;
        private ISCardContext context;
        private IsoReader isoReader;
        private string[] readers;
        private ObservableCollection<string> elemente;


        /// <summary>
        /// constructor System service for lectore cards
        /// </summary>
        /// <param name="eventAggregator"></param>
        public TerminalService(IEventAggregator eventAggregator)
        {
            stateReaders = new Dictionary<string, bool>();
            _eventAggregator = eventAggregator;
            elemente = new ObservableCollection<string>();
        }


        public bool IntializeReader(string portName, string baudrate = "115200")
        {
           
            return true;
        }

        /// <summary>
        /// true when one of the readers this service can work with is in the list
        /// </summary>
        public bool ContainsValidReader(List<string> readers)
        {
            // True as soon as any entry of validReaders appears in the list; an empty list gives
            // false.
            return validReaders.Any(readers.Contains);
        }

        /// <summary>
        /// converts the bytes read from the card to an ASCII string
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private static bool ConvertToASCII(out string ergebnis, byte[] result)
        {
            // The out value is set before the null check, so callers get an empty string even when
            // false is returned.
            ergebnis = string.Empty;

            if (result == null)
            {
                return false;
            }

            string asciiData = "";
            // Each byte becomes the char with the same code (0 to 255), so a 16-byte buffer gives
            // a 16-character string and zero bytes stay in it as '\0' characters; an empty array
            // gives "" and true.
            for (int i = 0; i <= result.Length - 1; i++)
            {
                asciiData += Convert.ToChar(result[i]);
            }

            ergebnis = asciiData;
            return true;
        }

        public string ReadBlock(int block)
        {
            using (ISCardContext context = ContextFactory.Instance.Establish(SCardScope.System))
            {
                // With releaseContextOnDispose false, the reader does not release the context; the
                // outer using disposes it after the reader.
                using (IsoReader isoReader = new IsoReader(
                           context: context,
                           readerName: CurrentTerminal,
                           mode: SCardShareMode.Shared,
                           protocol: SCardProtocol.Any,
                           releaseContextOnDispose: false))
                {
                    MifareCard mifareCard = new MifareCard(isoReader);

                    bool keyLoaded1 = mifareCard.LoadKey(
                        keyStructure: KeyStructure.VolatileMemory,
                        keyNumber: 0x00,
                        key: new byte[]
                        {
                            0x00, 0x00, 0x00, 0x00, 0x00, 0x00
                        });

                    bool keyLoaded2 = mifareCard.LoadKey(
                        keyStructure: KeyStructure.VolatileMemory,
                        keyNumber: 0x01,
                        key: new byte[]
                        {
                            0x00, 0x00, 0x00, 0x00, 0x00, 0x00
                        });

                    // Both slots must load before authenticating, since authentication below
                    // refers to slot 1.
                    if (keyLoaded1 == false || keyLoaded2 == false) { throw new Exception("LOAD KEY failed."); }

                    MSB = 0x00;
                    // The cast keeps only the low byte, so block 257 would address block 1; MSB is
                    // always zero here.
                    LSB = (byte)block;

                    bool authenticated = mifareCard.Authenticate(
                        blockMSB: MSB,
                        blockLSB: LSB,
                        keyType: KeyType.KeyA,
                        keyNumber: 0x01);

                    if (authenticated == false) { throw new Exception("AUTHENTICATE failed."); }

                    // Requests a whole 16-byte Mifare block starting at the authenticated block.
                    var byteBuffer = mifareCard.ReadBinary(
                       MSB,
                       LSB,
                       16);

                    string strcardnr = string.Empty;


                    // Null is returned only when the card returns no buffer; GetCardMetaData then
                    // fails the read.
                    if (!ConvertToASCII(out strcardnr, byteBuffer))
                    {
                        return null;
                    }

                    return strcardnr;
                }
            }
        }



        /// <summary>
        /// get meta data of card object from card
        /// </summary>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public CardMetaData GetCardMetaData()
        {
            CardMetaData card = new CardMetaData();

            // PadLeft only adds '0' when the block text is shorter than 16 characters, and it
            // never truncates. A card that gave no data (e.g. removed during the read) is not read.
            string acceptance = (ReadBlock(1) ?? throw new Exception("READ BLOCK failed.")).PadLeft(16, '0');

            // The acceptance code is taken from this result, not from the padded text directly.
            acceptance = StringHelper.ReverseString(acceptance);

            // The programme code is the last 8 characters, e.g. "23701002" of "0000000023701002".
            card.Acceptance = acceptance[^8..];

            // Block 2 gets its own context and reader, separate from the one ReadBlock opened and
            // already closed for block 1.
            using (ISCardContext context = ContextFactory.Instance.Establish(SCardScope.System))
            {
                using (IsoReader isoReader = new IsoReader(
                           context: context,
                           readerName: CurrentTerminal,
                           mode: SCardShareMode.Shared,
                           protocol: SCardProtocol.Any,
                           releaseContextOnDispose: false))
                {
                    MifareCard mifareCard = new MifareCard(isoReader);

                    bool keyLoaded1 = mifareCard.LoadKey(
                        keyStructure: KeyStructure.VolatileMemory,
                        keyNumber: 0x00,
                        key: new byte[]
                        {
                            0x00, 0x00, 0x00, 0x00, 0x00, 0x00
                        });

                    bool keyLoaded2 = mifareCard.LoadKey(
                        keyStructure: KeyStructure.VolatileMemory,
                        keyNumber: 0x01,
                        key: new byte[]
                        {
                            0x00, 0x00, 0x00, 0x00, 0x00, 0x00
                        });

                    if (keyLoaded1 == false || keyLoaded2 == false) { throw new Exception("LOAD KEY failed."); }

                    int blockNumber = 0x02;
                    MSB = 0x00;
                    // Overwrites the LSB value left by ReadBlock for block 1.
                    LSB = (byte)blockNumber;

                    bool authenticated = mifareCard.Authenticate(
                        blockMSB: MSB,
                        blockLSB: LSB,
                        keyType: KeyType.KeyA,
                        keyNumber: 0x01);

                    if (authenticated == false) { throw new Exception("AUTHENTICATE failed."); }

                    var byteBuffer = mifareCard.ReadBinary(
                        MSB,
                        LSB,
                        16);

                    // Only bytes from index 8 onward are converted, giving hyphen-separated hex
                    // pairs such as "01-02-03-04-05-06-07-08" for a 16-byte buffer.
                    var hexDataArray = BitConverter.ToString(byteBuffer, 8);
                    // Reversing the pairs puts the last byte first, so the example above becomes
                    // "08", "07" and so on down to "01".
                    IEnumerable<string> reversedArray = hexDataArray.Split('-').Reverse();

                    StringBuilder cardnr = new StringBuilder(8);
                    foreach (var element in reversedArray)
                    {
                        // Substring(1) keeps only the second hex digit of each pair, the low
                        // nibble, so the example yields "87654321"; a low nibble above 9
                        // contributes a letter A to F.
                        cardnr.Append(element.Substring(1));
                    }

                    // With a 16-byte buffer this is always 8 characters, one per byte from index 8
                    // to 15.
                    card.CardNumber = cardnr.ToString();

                    return card;

                }
            }
        }

    }
}
