using System.Windows.Controls;

namespace StatisticViews.Views
{
    /// <summary>
    /// Interaction logic for StatisticRow.xaml
    /// </summary>
    public partial class StatisticRow : UserControl
    {
        /// <summary>
        /// One report line. StatisticPrintView fills its named text blocks for each record.
        /// </summary>
        public StatisticRow()
        {
            InitializeComponent();
        }
    }
}
