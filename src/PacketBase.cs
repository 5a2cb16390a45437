namespace StarForce
{
    /// <summary>
    /// A network packet and a packet header, typed by the app's PacketType.
    /// </summary>
    public abstract class PacketBase
    {
        public abstract PacketType PacketType { get; }
    }

    public abstract class PacketHeaderBase
    {
        public abstract PacketType PacketType { get; }
    }
}
