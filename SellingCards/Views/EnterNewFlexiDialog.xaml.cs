/*
 * Only loads its XAML; the control adds no behaviour beyond it.
 */
using System.Windows.Controls;

namespace SellingCards.Views;

public partial class EnterNewFlexiDialog : UserControl
{
    public EnterNewFlexiDialog()
    {
        InitializeComponent();
    }
}
