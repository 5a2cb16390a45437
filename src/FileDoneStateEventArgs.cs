/*
 * An event with no payload that signals the filled document is written; its id comes from the
 * type's hash code.
 */
using GameFramework;
using GameFramework.Event;

namespace StarForce
{
    public class FileDoneStateEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(FileDoneStateEventArgs).GetHashCode();

        public override int Id
        {
            get { return EventId; }
        }

        public override void Clear()
        {
        }
    }
}
