using Prism.Events;

namespace BrilaLia.Base.Events;

/// <summary>
/// Carries the card programme's name for the shell's label and card logo; empty clears it.
/// </summary>
public class SetMandantLabelEvent : PubSubEvent<string>;
