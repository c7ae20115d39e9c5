/*
 * Declares no members beyond IView; SellingButtonRegionView implements it.
 */
using BrilaLia.Base.Regions;

namespace SellingCards.Views;

public interface ISellingButtonRegionView : IView
{
}
