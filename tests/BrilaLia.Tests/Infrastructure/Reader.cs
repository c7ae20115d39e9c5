using System.Text;
using Microsoft.Extensions.Configuration;
using Prism.Events;
using Start.Controllers;

namespace BrilaLia.Tests.Infrastructure;

/// <summary>
/// The card reader and the navigation controller as the shell joins them: the ACS reader of the
/// PC/SC stand-in (PCSC_STANDIN_READERS) holding one MIFARE card (the file PCSC_STANDIN_CARD
/// names), and a NavigationController whose TerminalService reads it.
/// </summary>
public static class Reader
{
    public const string ACS_READER = "ACS ACR122 0";

    private static readonly string Folder = Directory.CreateTempSubdirectory("pcsc-card").FullName;

    /// <summary>
    /// Puts a card in the ACS reader: block 1 holds the acceptance reversed as ASCII, block 2 the
    /// card number's digits as the low nibbles of bytes 15 down to 8, block 3 the trailer with
    /// key A (all zero, the key TerminalService loads).
    /// </summary>
    public static void Insert(string acceptance, int cardNumber)
    {
        string number = cardNumber.ToString("00000000");
        byte[] block0 = Convert.FromHexString("A1B2C3D4DE0804006263646566676869");
        byte[] block1 = Encoding.ASCII.GetBytes(new string(acceptance.PadLeft(16, '0').Reverse().ToArray()));
        byte[] block2 = new byte[16];
        for (int i = 0; i < 8; i++)
            block2[15 - i] = (byte)(0x30 | (number[i] - '0'));
        byte[] block3 = new byte[6].Concat(Convert.FromHexString("FF078069FFFFFFFFFFFF")).ToArray();

        string path = Path.Combine(Folder, "card.txt");
        File.WriteAllLines(path, new[] { block0, block1, block2, block3 }.Select(Convert.ToHexString));
        Environment.SetEnvironmentVariable("PCSC_STANDIN_READERS", ACS_READER);
        Environment.SetEnvironmentVariable("PCSC_STANDIN_CARD", path);
    }

    /// <summary>The controller of club <paramref name="club"/>, reading cards through the ACS reader.</summary>
    public static NavigationController Controller(IEventAggregator events, int club)
    {
        var controller = new NavigationController(null, events, null)
        {
            ConfigurationRoot = new ConfigurationBuilder().AddInMemoryCollection().Build(),
            TerminalService = new global::Terminal.Services.TerminalService(events)
        };
        controller.Initialize(club, 1);
        return controller;
    }

    /// <summary>For work the program leaves running (async void, events): true once it holds, false after 5 s.</summary>
    public static async Task<bool> WaitFor(Func<bool> condition)
    {
        for (var i = 0; i < 50; i++, await Task.Delay(100))
            if (condition()) return true;
        return false;
    }
}
