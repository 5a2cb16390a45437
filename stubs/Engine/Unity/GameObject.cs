// Stand-in for UnityEngine.GameObject (Unity engine), written from the app's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        bool m_ActiveSelf = true;
        readonly Transform m_Transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every new object gets a RectTransform here, whereas in Unity a plain new GameObject
            // gets a Transform.
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            PlayerLoop.s_Objects.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return !m_Destroyed;
            }
        }

        public void SetActive(bool value)
        {
            // On a destroyed object this does nothing, whereas Unity throws
            // MissingReferenceException when a destroyed GameObject is used.
            if (m_ActiveSelf == value || m_Destroyed) return;
            ChangeActivation(this, () => m_ActiveSelf = value);
        }

        // Applies a change that may (de)activate a subtree, then runs Awake/OnEnable or OnDisable
        // for the objects whose activeInHierarchy flipped.
        internal static void ChangeActivation(GameObject root, Action change)
        {
            var objs = new List<GameObject>();
            root.m_Transform.Collect(objs);
            var was = new bool[objs.Count];
            for (int i = 0; i < objs.Count; i++) was[i] = objs[i].activeInHierarchy;
            change();
            for (int i = 0; i < objs.Count; i++)
            {
                bool now = objs[i].activeInHierarchy;
                if (now == was[i]) continue;
                foreach (Component c in objs[i].m_Components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Destroyed) continue;
                    if (now) mb.Activate();
                    else mb.Deactivate();
                }
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            // Unity throws MissingReferenceException here, not InvalidOperationException.
            if (m_Destroyed) throw new InvalidOperationException("GameObject destroyed: " + name);
            if (typeof(Transform).IsAssignableFrom(componentType)) return m_Transform;
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && typeof(Component).IsAssignableFrom(rc.m_Type0) && !rc.m_Type0.IsAbstract
                    && GetComponent(rc.m_Type0) == null)
                    AddComponent(rc.m_Type0);
            // DisallowMultipleComponent is not checked, so a second instance of such a type is
            // added; Unity refuses it and logs an error.
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb.Register();
                if (activeInHierarchy) mb.Activate();
            }
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsAssignableFrom(c.GetType())) return c;
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var objs = new List<GameObject>();
            m_Transform.Collect(objs);
            var found = new List<T>();
            foreach (GameObject go in objs)
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && c is T t) found.Add(t);
            }
            return found.ToArray();
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            if (activeInHierarchy)
                foreach (Component c in m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed) mb.Deactivate();
            foreach (Component c in m_Components.ToArray())
                if (!(c is Transform)) c.DestroyNow();
            for (int i = m_Transform.m_Children.Count - 1; i >= 0; i--)
                m_Transform.m_Children[i].m_GameObject.DestroyNow();
            if (m_Transform.m_Parent != null) m_Transform.m_Parent.m_Children.Remove(m_Transform);
            m_Transform.m_Parent = null;
            m_Transform.m_Destroyed = true;
            m_Destroyed = true;
            PlayerLoop.s_Objects.Remove(this);
        }
    }
}
