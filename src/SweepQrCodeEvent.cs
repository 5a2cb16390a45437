/*
 * Event that carries one result string, which can be set publicly as well as through Fill.
 */
using GameFramework.Event;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class SweepQrCodeEvent : GameEventArgs
    {
        public static readonly int EventId = typeof(SweepQrCodeEvent).GetHashCode();

        /// <summary>
        /// Clear leaves Result unchanged.
        /// </summary>
        public override void Clear()
        {

        }

        public override int Id
        {
            get
            {
               return EventId;
            }
        }

        public string Result
        {
            get;
            set;
        }
  
        /// <summary>
        /// Returns the same instance so the fill can be chained.
        /// </summary>
        public SweepQrCodeEvent Fill(string result)
        {
            Result = result;
  
            return this;
        }
    }
}
