/*
 * Represents one selectable mandate in the list. It carries the Path, Name and Acceptance its view
 * shows, and when clicked it announces itself through the event aggregator.
 */
using Prism.Events;
using BrilaLia.Base.Classes;
using BrilaLia.Base.Events;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;
using MandantenViews.Views;

namespace MandantenViews.ViewModels
{
    public class SingleMandantViewModel : ViewModelBase, ISingleMandantViewModel, ISingleMandatViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private string _path;
        private string _name;
        private string _acceptance;
        /// <summary>
        /// Publishes a new Mandate built from this entry, reusing Name as Title and marking it
        /// active. MandantenViewModel's subscription maps the Acceptance string to a MandantType.
        /// </summary>
        public void SelectMandateExecute()
        {
            _eventAggregator.GetEvent<MandateChanged>().Publish(new Mandate
                { Acceptance = Acceptance, Name = Name, Title = Name, IsActive = true});
        }

        #region Constructor
        public SingleMandantViewModel(ISingleMandantView view, IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;

            // Assigning itself as the view's ViewModel sets the view's DataContext, which the
            // view's click handler reads.
            View = view;
            View.ViewModel = this;

        }
        #endregion
        #region ISingleMandantViewModel Members

        public string Path
        {
            get => _path;
            set => SetProperty(ref _path, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string Acceptance
        {
            get => _acceptance;
            set => SetProperty(ref _acceptance, value);
        }

        #endregion
        #region IViewModelFirst Members
        public IView View { get; set; }
        #endregion
    }
}
