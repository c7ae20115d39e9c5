/*
 * Prism module that registers the clearing components with the container, mapping each interface
 * to its concrete class: the document builder, the view and the view model. Register creates a new
 * instance on each resolve, and OnInitialized does nothing, so these types exist only once
 * something resolves them.
 */
using BrilaLia.Base.Interfaces;

using Prism.Ioc;
using Prism.Modularity;

using ClearingViews.Classes;
using ClearingViews.ViewModels;
using ClearingViews.Views;

namespace ClearingViews
{
    #region PrismModule for registration
    public class ClearingViewsModule : IModule
    {
        #region Private Member
        #endregion

        #region Public Member
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.Register<IClearingSchein, ClearingSchein>();
            containerRegistry.Register<IClearingView, ClearingView>();
            containerRegistry.Register<IClearingViewModel, ClearingViewModel>();
        }
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

        #endregion

        #region Constructor(s) 
        #endregion

        #region Event-Handler dependendy injected
        #endregion
    }
    #endregion
}
