/*
 * Declares no members beyond IView; ManualBookView implements it.
 */
using BrilaLia.Base.Regions;

namespace RegisterRound.Views;

public interface IManualBookView : IView
{
}
