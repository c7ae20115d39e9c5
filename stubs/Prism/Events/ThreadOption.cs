// Stand-in for the Prism library (only the members this program calls).
namespace Prism.Events;

/// <summary>On which thread a subscriber is called.</summary>
public enum ThreadOption
{
    /// <summary>Directly, on the thread that publishes.</summary>
    PublisherThread,

    /// <summary>Posted to the synchronization context captured when the EventAggregator was created (the UI thread under WPF); called directly when there was none.</summary>
    UIThread,
}
