/*
 * Code-behind of the clearing screen, whose DataContext is its view model. ViewModel reads and
 * writes DataContext, and the Loaded event runs the view model's LoadedCommand.
 */
using System.Windows;
using System.Windows.Controls;
using DataLibrary.Pelroro;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;

namespace ClearingViews.Views
{
    public partial class ClearingView : UserControl, IClearingView, IView
    {
        public ClearingView()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// This casts DataContext to ClearingViewModel, so a DataContext of any other type throws
        /// here.
        /// </summary>
        private void ClearingView_OnLoaded(object sender, RoutedEventArgs e)
        {
            ((ViewModels.ClearingViewModel)DataContext).LoadedCommand.Execute(null);
        }
        public IViewModelFirst ViewModel { get => (IClearingViewModel)DataContext; set => DataContext = value; }

    }
}
