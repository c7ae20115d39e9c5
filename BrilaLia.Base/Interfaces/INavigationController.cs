/*
 * Holds state shared across views: configuration root, debug flag, main thread, active mandant,
 * club and register numbers, old card and acceptance, the 9-round permission, serial port and baud
 * rate, start action, and the terminal and smart card services. MandantenList has the same type
 * that IDataService.GetMandantenList returns. Message boxes are shown through two methods with
 * identical parameter shapes. Initialize receives the club, register, baud rate and debug flag,
 * but not the port.
 */
using Microsoft.Extensions.Configuration;
using System.Windows;
using BrilaLia.Base.Enumerations;
using System.Collections.Generic;
using System;
using System.Threading;

namespace BrilaLia.Base.Interfaces;

public interface INavigationController
{
    bool DebugSoftware { get; set; }

    IConfigurationRoot ConfigurationRoot { get; set; }

    MessageBoxResult ShowMessage(string msg, string title, MessageBoxButton buttons, MessageBoxImage icon);

    MessageBoxResult ShowMessageBox(string message, string caption, MessageBoxButton buttons, MessageBoxImage logo);

    Thread MainThread { get; set; }

    MandantType Mandant { get; set; }

    int ClubId { get; set; }

    int Kasse { get; set; }

    string OldCard { get; set; }

    bool Is9RoundsAllowed { get; set; }

    public List<Tuple<int, MandantType>> MandantenList { get; set; }

    public string OldAcceptance { get; set; }

    ITerminalReader TerminalService { get; set; }

    string Port { get; set; }

    string Baudrate { get; set; }

    string StartAction { get; set; }

    ISmartCardManager SmartCardManager { get; set; }

    void Initialize(int clubId, int kasse, string baudrate, bool debug);
}
