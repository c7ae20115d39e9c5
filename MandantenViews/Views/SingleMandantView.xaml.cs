/*
 * Code-behind for one list entry. A click on its border asks the bound SingleMandantViewModel to
 * publish its selection.
 */
using System.Windows.Controls;
using System.Windows.Input;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;

namespace MandantenViews.Views
{
    /// <summary>
    /// Interaction logic for SingleMandantView.xaml
    /// </summary>
    public partial class SingleMandantView : ISingleMandantView, ISingleMandatView
    {
        public SingleMandantView()
        {
            InitializeComponent();
        }

        public IViewModelFirst ViewModel
        {
            get => (ISingleMandantViewModel)DataContext;
            set => DataContext = value;
        }

        private void Border_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A click is ignored if no entry view model is bound yet or if DataContext holds
            // another type.
            if (DataContext is not ISingleMandantViewModel p) return;
            p.SelectMandateExecute();
        }
    }
}
