/*
 * Event that carries three strings (province, city and code), all set together by Fill.
 */
using GameFramework.Event;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class ProvincesEvent : GameEventArgs
    {
        public static readonly int EventId = typeof(ProvincesEvent).GetHashCode();
        public override int Id
        {
            get
            {
                return EventId;
            }
        }

        public string Province
        {
            get; private set;
        }
        public string City
        {
            get; private set;
        }
        public string Code
        {
            get; private set;
        }
        /// <summary>
        /// Clear nulls all three, so a reused instance never shows stale values before the next
        /// Fill.
        /// </summary>
        public override void Clear()
        {
            Province = null;
            City = null;
            Code = null;
        }
        /// <summary>
        /// Arguments are stored as given, including null; the same instance is returned for
        /// chaining.
        /// </summary>
        public ProvincesEvent Fill(string province, string city, string code)
        {
            Province = province;
            City = city;
            Code = code;
            return this;
        }
    }
}
