/*
 * Registers the settings view model and view with the Prism container and, on initialization,
 * subscribes to EnterNewCardEvent so that each published message opens an information dialog
 * through the navigation controller.
 */
using System.Windows;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using SettingViews.Messages;
using SettingViews.ViewModels;
using SettingViews.Views;
using BrilaLia.Base.Interfaces;

namespace SettingViews
{
    public class SettingViewsModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Register is transient, so each resolve gives a new view model and view.
            containerRegistry.Register<ISettingViewModel, SettingViewModel>();

            containerRegistry.Register<ISettingView, SettingView>();
        }

        /// <summary>
        /// Shows the message that EnterNewCardEvent carries, such as the completion of a settings
        /// save.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var navigationController = containerProvider.Resolve<INavigationController>();
            // UIThread lets the dialog open whichever thread publishes, and true keeps a strong
            // reference so the lambda subscriber is not garbage collected.
            containerProvider.Resolve<IEventAggregator>().GetEvent<EnterNewCardEvent>().Subscribe(p =>
                navigationController.ShowMessage(p.DialogMessage, "", MessageBoxButton.OK, MessageBoxImage.Information),
                ThreadOption.UIThread, true);
        }
    }
}
