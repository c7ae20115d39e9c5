/*
 * Prism pub/sub event without payload; subscribers get notified but receive no data.
 */
using Prism.Events;

namespace BrilaLia.Base.Events
{
    public class MandantChanged : PubSubEvent
    {
        public MandantChanged()
        {
        }
    }
}
