/*
 * Event that carries one message string; its setter is private, so only Fill writes it.
 */
using GameFramework;
using GameFramework.Event;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class ReceiveEvent : GameEventArgs
    {
        public static readonly int EventId = typeof(ReceiveEvent).GetHashCode();

        public override int Id
        {
            get { return EventId; }
        }

        public string Message
        {
            get;
            private set;
        }
        /// <summary>
        /// Clear leaves Message in place until the next Fill overwrites it.
        /// </summary>
        public override void Clear()
        {
        }

        public ReceiveEvent Fill(string message)
        {
            Message = message;
  
            return this;
        }
    }
}
