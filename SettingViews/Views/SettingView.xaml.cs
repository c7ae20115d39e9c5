/*
 * Code-behind for the settings user control, exposing its DataContext as the ViewModel property
 * and forwarding the Loaded event to the view model's LoadedCommand.
 */
using System.Windows;
using System.Windows.Controls;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;

namespace SettingViews.Views
{
    /// <summary>
    /// Interaktionslogik für SettingView.xaml
    /// </summary>
    public partial class SettingView : UserControl, ISettingView
    {
        public SettingView()
        {
            InitializeComponent();
        }

        public IViewModelFirst ViewModel
        {
            // The cast throws if DataContext holds something other than an ISettingViewModel.
            get { return (ISettingViewModel)DataContext; }
            set { DataContext = value; }
        }

        /// <summary>
        /// The handler casts to the concrete SettingViewModel, so any other DataContext makes it
        /// throw.
        /// </summary>
        private void SettingView_OnLoaded(object sender, RoutedEventArgs e)
        {
            ((ViewModels.SettingViewModel)DataContext).LoadedCommand.Execute(null);
        }
    }
}
