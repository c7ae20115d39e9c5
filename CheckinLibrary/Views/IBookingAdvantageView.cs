using BrilaLia.Base.Regions;

namespace CheckinLibrary.Views;

/// <summary>
/// Declares no members beyond IView; it only gives this view a type of its own.
/// </summary>
public interface IBookingAdvantageView : IView
{
}
