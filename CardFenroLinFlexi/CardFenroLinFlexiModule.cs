/*
 * Prism module that adds the card metadata type to the dependency container when the module loads.
 */
using CardFenroLinFlexi.CardObject;
using Prism.Ioc;
using Prism.Modularity;
using BrilaLia.Base.Interfaces;

namespace CardFenroLinFlexi
{
    public class CardFenroLinFlexiModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Named registration: resolving ICardMetaData with this key yields a new FenroLinFlexi
            // each time.
            containerRegistry.Register<ICardMetaData, FenroLinFlexi>("KüstenCard Flexi");
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {

        }
    }
}
