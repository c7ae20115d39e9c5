// Stand-in for the pcsc-sharp library and the PC/SC readers (a device): the error a failed PC/SC call raises.
namespace PCSC;

/// <summary>Raised when the PC/SC service refuses a call, e.g. connecting to a reader without a card.</summary>
public class PCSCException : Exception
{
    public PCSCException(string message) : base(message)
    {
    }
}
