using System.Windows.Controls;

namespace RegisterRound.Messages;

public partial class ChooseRoundDialog : UserControl
{
    /// <summary>
    /// Only loads the XAML; the code-behind holds no logic of its own.
    /// </summary>
    public ChooseRoundDialog()
    {
        InitializeComponent();
    }
}
