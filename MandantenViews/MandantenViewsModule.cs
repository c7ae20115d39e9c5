/*
 * Registers the Mandant list view, the single-entry view and their view models with the Prism
 * container. OnInitialized does nothing here.
 */
using MandantenViews.Views;
using BrilaLia.Base.Interfaces;
using MandantenViews.ViewModels;
using Prism.Ioc;
using Prism.Modularity;

namespace MandantenViews
{
    public class MandantenViewsModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Register without a lifetime is transient in Prism, so every Resolve builds a new
            // instance. LoadedExecute relies on this to get a fresh entry view model per mandate.
            containerRegistry.Register<IMandantenViewModel, MandantenViewModel>();
            containerRegistry.Register<IMandantenView, MandantenView>();
            containerRegistry.Register<ISingleMandantView, SingleMandantView>();
            containerRegistry.Register<ISingleMandantViewModel, SingleMandantViewModel>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {

        }
    }
}
