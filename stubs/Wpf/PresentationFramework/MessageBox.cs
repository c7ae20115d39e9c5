// Stand-in for WPF's message box (a renderer, Windows only) in the Linux test run: the box is not drawn, its text goes to the error output.
namespace System.Windows;

public enum MessageBoxResult
{
    OK = 1
}

public enum MessageBoxButton
{
    OK = 0
}

public enum MessageBoxImage
{
    Information = 64
}

public static class MessageBox
{
    /// <summary>Writes the text where a box would show it; its only button is OK.</summary>
    public static MessageBoxResult Show(string messageBoxText)
    {
        Console.Error.WriteLine(messageBoxText);
        return MessageBoxResult.OK;
    }

    /// <summary>Writes the caption and text where a box would show them; its only button is OK.</summary>
    public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
    {
        return Show($"{caption}: {messageBoxText}");
    }
}
