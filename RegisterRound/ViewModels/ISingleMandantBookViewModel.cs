using BrilaLia.Base.Regions;

namespace RegisterRound.ViewModels;

/// <summary>
/// One card programme to choose for a manual booking.
/// </summary>
public interface ISingleMandantBookViewModel : IViewModelFirst
{
    string Acceptance { get; set; }

    string Name { get; set; }

    string Path { get; set; }
}
