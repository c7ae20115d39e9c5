// Stand-in for the pcsc-sharp library and the PC/SC readers (a device): the PC/SC constants the program passes.
namespace PCSC;

/// <summary>Scope of a resource manager context (PC/SC SCARD_SCOPE_*).</summary>
public enum SCardScope
{
    System = 2
}

/// <summary>How a connection shares the reader with other applications (PC/SC SCARD_SHARE_*).</summary>
public enum SCardShareMode
{
    Shared = 2
}

/// <summary>Transmission protocols a connection accepts (PC/SC SCARD_PROTOCOL_*).</summary>
[Flags]
public enum SCardProtocol
{
    T0 = 1,
    T1 = 2,
    Any = T0 | T1
}
