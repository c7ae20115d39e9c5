// Stand-in for the pcsc-sharp library and the PC/SC readers (a device): the PC/SC resource manager context.
namespace PCSC;

/// <summary>A connection to the PC/SC resource manager.</summary>
public interface ISCardContext : IDisposable
{
    /// <summary>The names of the readers attached now; empty when there are none.</summary>
    string[] GetReaders();
}

/// <summary>Opens contexts to the PC/SC resource manager.</summary>
public class ContextFactory
{
    public static ContextFactory Instance { get; } = new ContextFactory();

    private ContextFactory()
    {
    }

    public ISCardContext Establish(SCardScope scope)
    {
        return new SCardContext();
    }

    private sealed class SCardContext : ISCardContext
    {
        public string[] GetReaders()
        {
            return StandInSettings.Readers();
        }

        public void Dispose()
        {
        }
    }
}
