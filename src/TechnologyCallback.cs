/*
 * Event args that carry a URL. Fill sets the URL on an args object taken from
 * ReferencePool.Acquire, and Clear resets it to null when the pooled object is released.
 */
using GameFramework;
using GameFramework.Event;

namespace StarForce
{
    public class TechnologyCallback : GameEventArgs
    {
        /// <summary>
        /// The type's hash code serves as the id that handlers subscribe with.
        /// </summary>
        public static readonly int EventId = typeof(TechnologyCallback).GetHashCode();

        public override int Id
        {
            get { return EventId; }
        }

        public string Url
        {
            get;
            private set;
        }

        public override void Clear()
        {
            Url = null;
        }

        public TechnologyCallback Fill(string url)
        {
            Url = url;
            return this;
        }
    }
}
