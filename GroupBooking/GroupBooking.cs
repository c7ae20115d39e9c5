/*
 * Chooses row templates for commission-group lists and registers this module's view and view model
 * with the Prism container. The template selector tells the caption row apart from real groups by
 * a missing group number.
 */
using System.Windows.Controls;
using System.Windows;
using BrilaLia.Base.Classes;
using BrilaLia.Base.Interfaces;
using BrilaLia.Base.Regions;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Navigation.Regions;

namespace GroupBooking
{
    public class CommissionGroupTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            if (element != null && item != null && item is CommissionGroupContainer)
            {
                CommissionGroupContainer groupContainer = item as CommissionGroupContainer;
                if (groupContainer != null)
                {
                    // Only the caption row that InitializeCommissionGroups adds leaves GroupNr
                    // unset; loaded groups always get a number, which is 0 when the source has
                    // none.
                    if (groupContainer.GroupNr == null)
                    {
                        return element.FindResource("CommissionGroupHeader") as DataTemplate;
                    }
                    else
                    {
                        return element.FindResource("CommissionGroup") as DataTemplate;
                    }
                }
                else
                {
                    return element.FindResource("CommissionGroup") as DataTemplate;
                }
            }

            // Reached when the container is not a FrameworkElement or the item is not a
            // CommissionGroupContainer; this selector then picks no template.
            return null;
        }
    }
    public class GroupBookingViewModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Register, not RegisterSingleton, so each resolve builds a new view model and a new
            // view.
            containerRegistry.Register<IGroupBookingViewModel, ViewModels.GroupBookingViewModel>();
            containerRegistry.Register<Views.IGroupBookingView, Views.GroupBookingView>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
        }
    }
}
