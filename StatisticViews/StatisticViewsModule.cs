/*
 * A Prism module that registers the statistic view model and view against their interfaces.
 * Register makes the container build a new instance on each resolve. OnInitialized does nothing.
 */
using Prism.Ioc;
using Prism.Modularity;
using Prism.Navigation.Regions;
using StatisticViews.Views;
using StatisticViews.ViewModels;
using BrilaLia.Base.Interfaces;

namespace StatisticViews
{
    public class StatisticViewsModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.Register<IStatisticViewModel, StatisticViewModel>();
            containerRegistry.Register<IStatisticView, StatisticView>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {

        }
    }
}
