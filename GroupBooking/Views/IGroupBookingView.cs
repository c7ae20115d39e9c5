using BrilaLia.Base.Regions;

namespace GroupBooking.Views;

/// <summary>
/// Declares no members beyond IView; it only gives this view a type of its own.
/// </summary>
public interface IGroupBookingView : IView
{
}
