/*
 * Code-behind for the ClearingRow user control, which only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using DataLibrary.Pelroro;
using BrilaLia.Base.Regions;

namespace ClearingViews.Views
{
    public partial class ClearingRow : UserControl
    {
        public ClearingRow()
        {
            InitializeComponent();
        }
    }
}
