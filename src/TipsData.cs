/*
 * Entity data for a tip that wraps a TipsMsgData and sets a fixed starting scale and position.
 */
namespace StarForce
{
    [System.Serializable]
    public class TipsData : EntityData
    {

        private TipsMsgData m_TipsMsgData;

        public TipsMsgData TipsMsgData
        {
            set { m_TipsMsgData = value; }
            get { return m_TipsMsgData; }
        }

        public TipsData(int entityId, int typeId, TipsMsgData tipsMsgData) : base(entityId, typeId)
        {
            m_TipsMsgData = tipsMsgData;

            // Vector2 converts implicitly to Vector3 with z = 0, so Scale becomes (1.5, 1.5, 0)
            // and Position becomes the origin.
            Scale = new UnityEngine.Vector2(1.5f, 1.5f);
            Position = new UnityEngine.Vector2(0, 0);
        }
    }
}
