/*
 * Prism module that maps two interfaces to concrete classes in the dependency container and does
 * nothing after initialization.
 */
using BuchungsbelegLibrary.Classes;
using BuchungsbelegLibrary.Selling;
using Prism.Ioc;
using Prism.Modularity;
using System.Windows;
using BrilaLia.Base.Interfaces;

namespace BuchungsbelegLibrary
{
    public class BuchungsbelegModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Register, unlike RegisterSingleton, is transient, so each resolve creates a new
            // instance.
            containerRegistry.Register<ISellingBookingReceipt, SellingBookingReceipt>();
            containerRegistry.Register<IEan13, Ean13>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {

        }
    }
}
