/*
 * Event that carries one Texture2D through a public read-write Result property backed by m_Result.
 */
using GameFramework.Event;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class SetIosImageEvent : GameEventArgs
    {
        public static readonly int EventId = typeof(SetIosImageEvent).GetHashCode();

        private Texture2D m_Result;
        /// <summary>
        /// Clear keeps the texture reference, so the event still holds it until Result is
        /// reassigned.
        /// </summary>
        public override void Clear()
        {
            
        }

        public Texture2D Result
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

        public override int Id
        {
            get
            {
                return EventId;
            }
        }

        /// <summary>
        /// Fill assigns through the setter and returns this for chaining; callers can also set
        /// Result directly.
        /// </summary>
        public SetIosImageEvent Fill(Texture2D result)
        {
            Result = result;
            return this;
        }

    }
}
