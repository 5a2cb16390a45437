/*
 * Event that carries two integer ids and a message string; Fill sets all three and returns the
 * instance for chaining.
 */
using GameFramework.Event;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class OnDownClickEvent : GameEventArgs
    {
        // 事件编号
        public static readonly int EventId = typeof(OnDownClickEvent).GetHashCode();
 
        public override int Id
        {
            get { return EventId; }
        }
        /// <summary>
        /// 需要重置的对象
        /// </summary>
        public int ItemId
        {
            get; private set;
        }

        /// <summary>
        /// 需要重置的设备的Id
        /// </summary>
        public int ReturnId
        {
            get; private set;
        }

        public string Message
        {
            get; private set;
        }

        /// <summary>
        /// Clear zeroes both ids but leaves Message as it was, so only the ids are reset between
        /// uses.
        /// </summary>
        public override void Clear()
        {
            ItemId = 0;
            ReturnId = 0;
        }

        /// <summary>
        /// Values are stored as given, and a null message is accepted.
        /// </summary>
        public OnDownClickEvent Fill(int itemId, int returnId, string message)
        {
            ItemId = itemId;
            ReturnId = returnId;
            Message = message;
            return this;
        }
    }
}
