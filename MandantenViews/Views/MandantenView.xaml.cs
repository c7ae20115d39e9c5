/*
 * Code-behind for the Mandant list. It exposes its DataContext as the view model and forwards load
 * and click events to MandantenViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;

namespace MandantenViews.Views
{
    /// <summary>
    /// Interaction logic for MandantenView.xaml
    /// </summary>
    public partial class MandantenView : IMandantenView, IMandatView
    {
        public MandantenView()
        {
            InitializeComponent();
        }

        private void stackPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only a StackPanel sender is handled. Its Tag carries the acceptance code that
            // SelectMandantExecute converts to an int.
            if (sender is not StackPanel p) return;
            ((IMandantenViewModel)ViewModel).SelectMandantExecute(p.Tag);
        }

        public IViewModelFirst ViewModel
        {
            get => (IMandantenViewModel)DataContext;
            set => DataContext = value;
        }

        private void UIElement_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// If DataContext holds another type, this cast throws. If DataContext is unset, the call
        /// throws.
        /// </summary>
        private void MandantenView_OnLoaded(object sender, RoutedEventArgs e)
        {
            ((ViewModels.MandantenViewModel)DataContext).LoadedCommand.Execute(null);
        }
    }
}
