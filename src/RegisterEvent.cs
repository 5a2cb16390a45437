/*
 * Event that carries a user name and password pair; both setters are private, so only Fill and
 * Clear change them.
 */
using GameFramework.Event;
using UnityGameFramework.Runtime;

namespace StarForce
{
    /// <summary>
    /// 注册事件
    /// </summary>
    public class RegisterEvent : GameEventArgs
    {
        public static readonly int EventId = typeof(RegisterEvent).GetHashCode();
        public override int Id
        {
            get
            {
                return EventId;
            }
        }
        public string UserName
        {
            get; private set;
        }
        public string Password
        {
            get; private set;
        }
        /// <summary>
        /// Clear nulls both strings, so the password does not stay on the instance once it is
        /// reset.
        /// </summary>
        public override void Clear()
        {
            UserName = null;
            Password = null;
        }

        /// <summary>
        /// Values are stored as given; nothing here validates or trims them.
        /// </summary>
        public RegisterEvent Fill(string username,string password)
        {
            UserName = username;
            Password = password;
            return this;
        }
    }
}
