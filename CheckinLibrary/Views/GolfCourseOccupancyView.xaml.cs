namespace CheckinLibrary.Views;

/// <summary>
/// Interaction logic for GolfCourseOccupancyView.xaml
/// </summary>
public partial class GolfCourseOccupancyView
{
    /// <summary>
    /// Code-behind only loads the XAML; all behaviour comes from bindings.
    /// </summary>
    public GolfCourseOccupancyView()
    {
        InitializeComponent();
    }
}
