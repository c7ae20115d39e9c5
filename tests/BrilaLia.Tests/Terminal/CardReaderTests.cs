using BrilaLia.Base.Events;
using BrilaLia.Tests.Infrastructure;
using Prism.Events;
using SmartcardLibrary.Manager;

namespace BrilaLia.Tests.Terminal;

/// <summary>
/// Reading a MIFARE card through a PC/SC reader as the shell joins them: the
/// SmartCardManager finds the ACS reader and tells when a card is put on it, and the reader's
/// TerminalService reads the card's number and programme.
/// </summary>
[Collection("Databases")]
public class CardReaderTests
{
    [Fact]
    public async Task ACardPutOnTheAcsReaderIsSeenAndRead()
    {
        var events = new EventAggregator();
        var attached = new TaskCompletionSource();
        events.GetEvent<CardAttachedEvent>().Subscribe(() => attached.TrySetResult(), ThreadOption.PublisherThread);
        Reader.Insert("23701002", 40712345);

        var manager = new SmartCardManager(events);
        await attached.Task.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Contains(Reader.ACS_READER, manager.GetListReaders());
        var card = Reader.Controller(events, 43013).TerminalService.GetCardMetaData();

        Assert.Equal(Reader.ACS_READER, manager.ActiveReaderName);
        Assert.Equal(("23701002", "40712345"), (card.Acceptance, card.CardNumber));
    }
}
