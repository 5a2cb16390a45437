/*
 * An event with no payload that tells listeners to refresh; its id comes from the type's hash
 * code.
 */
using GameFramework;
using GameFramework.Event;

namespace StarForce
{
    public class RefreshEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(RefreshEventArgs).GetHashCode();

        public override int Id
        {
            get { return EventId; }
        }

        public override void Clear()
        {
        }
    }
}
