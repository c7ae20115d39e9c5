using System.Windows.Controls;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;
using BrilaLia.Base.Enumerations;

namespace StatisticViews.Views
{
    /// <summary>
    /// Interaction logic for StatisticView.xaml
    /// </summary>
    public partial class StatisticView : UserControl, IStatisticView
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public StatisticView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A reference to the ViewModels for binding
        /// </summary>
        public IViewModelFirst ViewModel
        {
            // The getter casts DataContext to IStatisticViewModel. A null DataContext returns
            // null; another type throws InvalidCastException.
            get => (IStatisticViewModel)DataContext;
            set => DataContext = value;
        }
    }
}
