namespace CheckinLibrary.Views;

/// <summary>
/// Interaction logic for OccupancyPlanView.xaml
/// </summary>
public partial class OccupancyPlanView
{
    /// <summary>
    /// TimelineControl and RangesControl share one Grid cell, so the ranges draw over the timeline.
    /// </summary>
    public OccupancyPlanView()
    {
        InitializeComponent();
    }
}
