/*
 * Code-behind with no logic of its own. The constructor only builds the XAML-defined content via
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Start.Controls
{
    /// <summary>
    /// Interaktionslogik für GripControl.xaml
    /// </summary>
    public partial class GripControl : UserControl
    {
        public GripControl()
        {
            InitializeComponent();
        }
    }
}
