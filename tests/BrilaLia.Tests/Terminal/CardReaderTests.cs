using System.Text;
using BrilaLia.Base.Events;
using PCSC;
using Prism.Events;
using SmartcardLibrary.Manager;

namespace BrilaLia.Tests.Terminal;

/// <summary>
/// Card readers through the PC/SC stand-in: the readers come from PCSC_STANDIN_READERS and the
/// card from the file named by PCSC_STANDIN_CARD (process-wide, so the tests run one at a time).
/// </summary>
[Collection("PCSC")]
public class CardReaderTests : IDisposable
{
    private const string ACS_READER = "ACS ACR122 0";
    private const string CHERRY_READER = "Cherry Smartcard Terminal TC 13xx-CL 0";

    private readonly string? _readers = Environment.GetEnvironmentVariable("PCSC_STANDIN_READERS");
    private readonly string? _card = Environment.GetEnvironmentVariable("PCSC_STANDIN_CARD");
    private readonly string _folder = Directory.CreateTempSubdirectory("pcsc-card").FullName;

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("PCSC_STANDIN_READERS", _readers);
        Environment.SetEnvironmentVariable("PCSC_STANDIN_CARD", _card);
        Directory.Delete(_folder, true);
    }

    [Fact]
    public void SmartCardManager_ListsTheReadersOfThePcscService()
    {
        Environment.SetEnvironmentVariable("PCSC_STANDIN_READERS", $"{ACS_READER};{CHERRY_READER}");

        Assert.Equal(new[] { ACS_READER, CHERRY_READER }, new SmartCardManager(new EventAggregator()).GetListReaders());
    }

    [Fact]
    public void SmartCardManager_ListsNoReaderWhenTheServiceHasNone()
    {
        Environment.SetEnvironmentVariable("PCSC_STANDIN_READERS", null);

        Assert.Empty(new SmartCardManager(new EventAggregator()).GetListReaders());
    }

    [Fact]
    public async Task SmartCardManager_TellsWhenACardIsPutOnTheReaderAndTakenOff()
    {
        var events = new EventAggregator();
        var attached = new TaskCompletionSource();
        var ejected = new TaskCompletionSource();
        events.GetEvent<CardAttachedEvent>().Subscribe(() => attached.TrySetResult(), ThreadOption.PublisherThread, true);
        events.GetEvent<CardEjectedEvent>().Subscribe(() => ejected.TrySetResult(), ThreadOption.PublisherThread, true);
        InsertCard(keyA: new byte[6], acceptance: "00000000000018HG", cardNumber: "40712345");

        var manager = new SmartCardManager(events);
        await attached.Task.WaitAsync(TimeSpan.FromSeconds(10));
        Environment.SetEnvironmentVariable("PCSC_STANDIN_CARD", null);
        await ejected.Task.WaitAsync(TimeSpan.FromSeconds(10));

        Assert.Equal(ACS_READER, manager.ActiveReaderName);
    }

    [Fact]
    public void TerminalService_KnowsTheAcsAndCherryReadersOnly()
    {
        var service = NewTerminalService();

        Assert.True(service.ContainsValidReader(new List<string> { "Other Reader 0", CHERRY_READER }));
        Assert.False(service.ContainsValidReader(new List<string> { "Other Reader 0" }));
    }

    [Fact]
    public void TerminalService_ReadsCardNumberAndAcceptanceFromTheCard()
    {
        InsertCard(keyA: new byte[6], acceptance: "00000000000018HG", cardNumber: "40712345");

        var metaData = NewTerminalService().GetCardMetaData();

        Assert.Equal("00000000000018HG", metaData.Acceptance);
        Assert.Equal("40712345", metaData.CardNumber);
    }

    [Fact]
    public void TerminalService_FailsWhenTheCardHasAnotherKey()
    {
        InsertCard(keyA: new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, acceptance: "00000000000018HG", cardNumber: "40712345");

        var failure = Assert.Throws<Exception>(() => NewTerminalService().GetCardMetaData());
        Assert.Equal("AUTHENTICATE failed.", failure.Message);
    }

    [Fact]
    public void TerminalService_FailsWhenTheReaderHoldsNoCard()
    {
        Environment.SetEnvironmentVariable("PCSC_STANDIN_READERS", ACS_READER);
        Environment.SetEnvironmentVariable("PCSC_STANDIN_CARD", null);

        Assert.Throws<PCSCException>(() => NewTerminalService().GetCardMetaData());
    }

    // The namespace TerminalService (015's Enums, Classes, MifareCard) hides the class's short name.
    private static global::Terminal.Services.TerminalService NewTerminalService()
    {
        return new global::Terminal.Services.TerminalService(new EventAggregator());
    }

    /// <summary>
    /// Writes sector 0 of a card to the card file and puts it in the ACS reader: block 1 holds the
    /// acceptance reversed as ASCII, block 2 the card number's digits as the low nibbles of bytes 15
    /// down to 8, block 3 the trailer with key A.
    /// </summary>
    private void InsertCard(byte[] keyA, string acceptance, string cardNumber)
    {
        byte[] block0 = Convert.FromHexString("A1B2C3D4DE0804006263646566676869");
        byte[] block1 = Encoding.ASCII.GetBytes(new string(acceptance.PadLeft(16, '0').Reverse().ToArray()));
        byte[] block2 = new byte[16];
        for (int i = 0; i < 8; i++)
            block2[15 - i] = (byte)(0x30 | (cardNumber[i] - '0'));
        byte[] block3 = keyA.Concat(Convert.FromHexString("FF078069FFFFFFFFFFFF")).ToArray();

        string path = Path.Combine(_folder, "card.txt");
        File.WriteAllLines(path, new[] { block0, block1, block2, block3 }.Select(Convert.ToHexString));
        Environment.SetEnvironmentVariable("PCSC_STANDIN_READERS", ACS_READER);
        Environment.SetEnvironmentVariable("PCSC_STANDIN_CARD", path);
    }
}
