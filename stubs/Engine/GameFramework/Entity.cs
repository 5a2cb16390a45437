// Stand-in for the UGF entity component (UnityGameFramework.Runtime EntityComponent, Entity, EntityLogic), written from the app's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public sealed class EntityComponent : GameFrameworkComponent
    {
        private readonly List<Entity> m_Shown = new List<Entity>(); // in show order
        private readonly Dictionary<string, List<Entity>> m_Pool = new Dictionary<string, List<Entity>>();
        private readonly Dictionary<string, Transform> m_Groups = new Dictionary<string, Transform>();

        // The logic class is entityLogicType, or (when null) the class named after the asset file.
        public void ShowEntity(int entityId, Type entityLogicType, string entityAssetName, string entityGroupName, int priority, object userData)
        {
            // Showing is synchronous and priority is ignored, unlike UGF, which loads the asset
            // asynchronously by priority; a shown id is only warned about here, where UGF throws.
            if (HasEntity(entityId))
            {
                Debug.LogWarning("Entity id '" + entityId + "' is already shown.");
                return;
            }

            // Groups are made on first use, whereas UGF throws when the named entity group was not
            // added first.
            string groupName = entityGroupName ?? string.Empty;
            if (!m_Groups.TryGetValue(groupName, out Transform group) || group == null)
            {
                GameObject root = new GameObject("Entity Group - " + groupName);
                root.transform.SetParent(transform, false);
                m_Groups[groupName] = group = root.transform;
            }

            Type logicType = entityLogicType ?? AssetLoader.FindLogicType(entityAssetName, typeof(EntityLogic));
            Entity entity = null;
            if (entityAssetName != null && m_Pool.TryGetValue(entityAssetName, out List<Entity> free))
            {
                free.RemoveAll(e => e == null);
                entity = free.Find(e => e.Logic.GetType() == logicType);
                free.Remove(entity);
            }

            bool isNew = entity == null;
            if (isNew)
            {
                if (logicType == null || !typeof(EntityLogic).IsAssignableFrom(logicType) || logicType.IsAbstract)
                {
                    Debug.LogError("Can not load entity '" + entityAssetName + "': no EntityLogic class for it.");
                    return;
                }

                EntityLogic logic = (EntityLogic)AssetLoader.Create(logicType.Name, logicType, group);
                entity = logic.gameObject.AddComponent<Entity>();
                entity.Logic = logic;
                logic.Entity = entity;
            }
            else
            {
                entity.transform.SetParent(group, false);
            }

            entity.Id = entityId;
            entity.EntityAssetName = entityAssetName;
            entity.gameObject.SetActive(true);
            if (isNew)
            {
                entity.Logic.OnInit(userData);
            }

            m_Shown.Add(entity);
            entity.Logic.Show(userData);
        }

        public void HideEntity(int entityId)
        {
            HideEntity(GetEntity(entityId));
        }

        // Hiding an entity that is not shown is ignored.
        public void HideEntity(Entity entity)
        {
            // UGF throws for a null entity or an id it cannot find, rather than ignoring it.
            if (entity == null || !m_Shown.Remove(entity))
            {
                return;
            }

            try
            {
                entity.Logic.Hide(false, null);
            }
            finally
            {
                entity.gameObject.SetActive(false);
                string key = entity.EntityAssetName ?? string.Empty;
                if (!m_Pool.TryGetValue(key, out List<Entity> free))
                {
                    m_Pool.Add(key, free = new List<Entity>());
                }

                free.Add(entity);
            }
        }

        public Entity GetEntity(int entityId)
        {
            m_Shown.RemoveAll(e => e == null);
            return m_Shown.Find(e => e.Id == entityId);
        }

        public bool HasEntity(int entityId)
        {
            return GetEntity(entityId) != null;
        }

        public Entity[] GetAllLoadedEntities()
        {
            m_Shown.RemoveAll(e => e == null);
            return m_Shown.ToArray();
        }

        private void Update()
        {
            // A copy, since entities show and hide during updates; one hidden meanwhile is skipped.
            foreach (Entity entity in GetAllLoadedEntities())
            {
                if (!m_Shown.Contains(entity))
                {
                    continue;
                }

                try
                {
                    entity.Logic.OnUpdate(Time.deltaTime, Time.unscaledDeltaTime);
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
        }
    }

    public sealed class Entity : MonoBehaviour
    {
        public int Id { get; internal set; }
        public string EntityAssetName { get; internal set; }
        public EntityLogic Logic { get; internal set; }
    }

    public abstract class EntityLogic : MonoBehaviour
    {
        private bool m_Visible;

        public Entity Entity { get; internal set; }
        public bool Available { get; private set; }
        public Transform CachedTransform => transform;

        public string Name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public bool Visible
        {
            get => Available && m_Visible;
            set
            {
                // The value is kept even while the logic is unavailable, whereas UGF warns and
                // leaves it unchanged.
                m_Visible = value;
                if (Available)
                {
                    gameObject.SetActive(value);
                }
            }
        }

        internal void Show(object userData)
        {
            // These flags are set before OnShow whether or not an override calls the base method;
            // in UGF the base OnShow sets them, and the base OnHide clears them.
            Available = m_Visible = true;
            OnShow(userData);
        }

        internal void Hide(bool isShutdown, object userData)
        {
            Available = m_Visible = false;
            OnHide(isShutdown, userData);
        }

        protected internal virtual void OnInit(object userData) { }
        protected internal virtual void OnShow(object userData) { }
        protected internal virtual void OnHide(bool isShutdown, object userData) { }
        protected internal virtual void OnUpdate(float elapseSeconds, float realElapseSeconds) { }
    }
}
