/*
 * Event that carries a single integer result, stored in a private field behind a public read-write
 * property.
 */
using GameFramework.Event;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class OpenIosMsgEvent : GameEventArgs
    {
        public static readonly int EventId = typeof(OpenIosMsgEvent).GetHashCode();

        private int m_Result;

        public override int Id
        {
            get
            {
                return EventId;
            }
        }

        /// <summary>
        /// Clear does not touch m_Result, so the last result stays until it is overwritten.
        /// </summary>
        public override void Clear()
        {
            
        }

        public int Result
        {
            get
            {
                return m_Result;
            }
            set
            {
                m_Result = value;
            }
        }

        /// <summary>
        /// Fill writes through the Result setter and returns this, so the filled instance can be
        /// passed on in one expression.
        /// </summary>
        public OpenIosMsgEvent Fill(int result)
        {
            Result = result;
            return this;
        }
    }
}
