using BrilaLia.Base.Classes;
using Prism.Events;

namespace BrilaLia.Base.Events;

/// <summary>
/// Published when a mandate tile is chosen, with that mandate.
/// </summary>
public class MandateChanged : PubSubEvent<Mandate>;
