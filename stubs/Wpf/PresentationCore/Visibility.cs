// Stand-in for WPF's Visibility (a renderer's type, Windows only) in the Linux test run.
namespace System.Windows;

public enum Visibility
{
    Visible = 0
}
