/*
 * Header for client-to-server packets; it is sealed and adds nothing beyond pinning the packet
 * type to ClientToServer.
 */
using GameFramework.Network;

namespace StarForce
{
    /// <summary>
    /// 客户端发往服务器的数据包头。
    /// </summary>
    public sealed class CSPacketHeader : PacketHeaderBase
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
