// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine), written from the app's calls.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }

        public override string name
        {
            get { return m_GameObject == null ? base.name : m_GameObject.name; }
            set { if (m_GameObject == null) base.name = value; else m_GameObject.name = value; }
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        internal override void DestroyNow()
        {
            // Destroying a Transform is silently ignored here; Unity also refuses it, but logs an
            // error.
            if (this is Transform) return; // a Transform goes only with its GameObject
            m_Destroyed = true;
            if (m_GameObject != null) m_GameObject.m_Components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                var mb = this as MonoBehaviour;
                if (mb == null || mb.m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy) return;
                if (value) mb.Activate(); else mb.Deactivate();
            }
        }
    }
}
