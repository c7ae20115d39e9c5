/*
 * Describes a card reader that is set up by port name and baud rate, which is passed as a string
 * and defaults to "115200", and that returns card metadata.
 */
using System.Collections.Generic;
using BrilaLia.Base.Helpers;

namespace BrilaLia.Base.Interfaces;

public interface ITerminalReader
{
    CardMetaData GetCardMetaData();

    string? CurrentTerminal { get; set; }

    bool IntializeReader(string portName, string baudrate = "115200");

    bool ContainsValidReader(List<string> readers);

}
