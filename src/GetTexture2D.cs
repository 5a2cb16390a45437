/*
 * Event that carries one Texture2D to its listeners; Fill stores it and returns the same instance
 * for chaining.
 */
using GameFramework.Event;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace StarForce
{
    /// <summary>
    /// 图片上传成功返回事件
    /// </summary>
    public class GetTexture2D : GameEventArgs
    {
        public static readonly int EventId = typeof(GetTexture2D).GetHashCode();
        /// <summary>
        /// Clear leaves Texture2D set, so a reused instance still references the last texture until
        /// it is filled again.
        /// </summary>
        public override void Clear()
        {
        }

        public override int Id
        {
            get { return EventId; }
        }

        public Texture2D Texture2D
        {
            get; private set;
        }
        public GetTexture2D Fill(Texture2D texture2D)
        {
            Texture2D = texture2D;
            return this;
        }
    }
}
