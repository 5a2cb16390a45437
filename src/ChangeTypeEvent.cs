/*
 * Event that carries a single boolean flag; Fill stores it and returns the same instance so the
 * call can be chained.
 */
using GameFramework.Event;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class ChangeTypeEvent : GameEventArgs
    {
        // 事件编号
        public static readonly int EventId = typeof(ChangeTypeEvent).GetHashCode();
        public bool Type;

        /// <summary>
        /// Clear resets nothing, so Type keeps its last value until the next Fill.
        /// </summary>
        public override void Clear()
        {
        }

        public override int Id
        {
            get { return EventId; }
        }

        public ChangeTypeEvent Fill(bool type)
        {
            Type = type;
            return this;
        }
    }
}
