/*
 * Only loads its XAML markup; the control has no code of its own.
 */
using System.Windows.Controls;

namespace SellingCards.Views;

public partial class EnterNewCardDialog : UserControl
{
    public EnterNewCardDialog()
    {
        InitializeComponent();
    }
}
