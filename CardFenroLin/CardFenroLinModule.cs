using Prism.Ioc;
using Prism.Modularity;
using BrilaLia.Base.Interfaces;
using CardFenroLin.CardObject;


namespace CardFenroLin;

public class CardFenroLinModule : IModule
{
    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // Registered under the name "KüstenCard", so resolving ICardMetaData by that exact string
        // yields a new FenroLin each time.
        containerRegistry.Register<ICardMetaData, FenroLin>("KüstenCard");
    }

    public void OnInitialized(IContainerProvider containerProvider)
    {
    }
}
