/*
 * Declares no members beyond IView; CardNumberControlView implements it.
 */
using BrilaLia.Base.Regions;

namespace RegisterRound.Views;

public interface ICardNumberControlView : IView
{
}
