using Prism.Ioc;
using Prism.Modularity;
using BrilaLia.Base.Interfaces;
using CardPrinoLin.CardObject;
using BrilaLia.Base;

namespace CardPrinoLin
{
    public class CardPrinoLinModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Registered under the name "PrinoLin", so the host resolves this card type by that
            // exact string; renaming it breaks lookup.
            containerRegistry.Register<ICardMetaData, PrinoLin>("PrinoLin");
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            
        }
    }
}
