/*
 * Serializable base for the data handed to an entity when it is shown. It holds an id and a type
 * id fixed at construction, plus a mutable position, rotation and scale. The fields are private
 * but marked SerializeField, so Unity still serializes them and shows them in the Inspector.
 * Subclasses pass both ids to this constructor and may then adjust the transform values.
 */
using UnityEngine;

namespace StarForce
{
    /// <summary>
    /// 实体数据。
    /// </summary>
    [System.Serializable]
    public abstract class EntityData
    {
        [SerializeField]
        private int m_Id;

        [SerializeField]
        private int m_TypeId;

        /// <summary>
        /// These defaults give an untransformed entity (origin, no rotation, unit scale) unless a
        /// subclass or caller overwrites them.
        /// </summary>
        [SerializeField]
        private Vector3 m_Position = Vector3.zero;

        [SerializeField]
        private Quaternion m_Rotation = Quaternion.identity;

        [SerializeField]
        private Vector3 m_Scale = Vector3.one;

        /// <summary>
        /// 初始化实体数据的新实例。
        /// </summary>
        /// <param name="entityId">实体编号。</param>
        /// <param name="typeId">实体类型编号。</param>
        public EntityData(int entityId, int typeId)
        {
            // The ids are set only here; the public properties expose them read-only.
            m_Id = entityId;
            m_TypeId = typeId;
        }

        /// <summary>
        /// 获取实体编号。
        /// </summary>
        public int Id
        {
            get
            {
                return m_Id;
            }
        }

        /// <summary>
        /// 获取实体类型编号。
        /// </summary>
        public int TypeId
        {
            get
            {
                return m_TypeId;
            }
        }

        /// <summary>
        /// 获取位置。
        /// </summary>
        public Vector3 Position
        {
            get
            {
                return m_Position;
            }
            set
            {
                m_Position = value;
            }
        }

        /// <summary>
        /// 获取朝向。
        /// </summary>
        public Quaternion Rotation
        {
            get
            {
                return m_Rotation;
            }
            set
            {
                m_Rotation = value;
            }
        }

        /// <summary>
        /// 大小
        /// </summary>
        public Vector3 Scale
        {
            get
            {
                return m_Scale;
            }
            set
            {
                m_Scale = value;
            }
        }
    }
}
