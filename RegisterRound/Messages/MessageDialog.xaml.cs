using System.Windows.Controls;

namespace RegisterRound.Messages;

public partial class MessageDialog : UserControl
{
    /// <summary>
    /// Only loads the XAML; this code-behind holds no logic of its own.
    /// </summary>
    public MessageDialog()
    {
        InitializeComponent();
    }
}
