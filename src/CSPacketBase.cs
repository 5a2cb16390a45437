/*
 * Base for every packet the client sends to the server; it fixes the packet type so derived
 * packets only add their own content.
 */
using GameFramework.Network;

namespace StarForce
{
    /// <summary>
    /// 客户端发往服务器的数据包基类。
    /// </summary>
    public abstract class CSPacketBase : PacketBase
    {
        /// <summary>
        /// 获取数据包类型。
        /// </summary>
        public override PacketType PacketType
        {
            get
            {
                return PacketType.ClientToServer;
            }
        }
    }
}
