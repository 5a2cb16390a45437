/*
 * Event that carries a success flag and a Guid string, which Fill sets together and returns the
 * instance for chaining.
 */
using GameFramework.Event;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class SendOssSuccessEvent : GameEventArgs
    {
        public static readonly int EventId = typeof(SendOssSuccessEvent).GetHashCode();
        public override int Id
        {
            get { return EventId; }
        }

        public bool Success
        {
            get; private set;
        }
        /// <summary>
        /// Guid is a plain string, and no format is checked.
        /// </summary>
        public string Guid
        {
            get;
            private set;
        }
        /// <summary>
        /// Clear leaves both values, so they persist until the next Fill.
        /// </summary>
        public override void Clear()
        {
        }
        public SendOssSuccessEvent Fill(bool success,string guid)
        {
            Success = success;
            Guid = guid;
            return this;
        }
    }
}
