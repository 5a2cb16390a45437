// Stand-in for UnityEngine.MonoBehaviour, Coroutine and the yield instructions (Unity engine), written from the app's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_OnEnabled, m_Started;
        internal Messages m_Msg;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        // Unity messages found by reflection: the most-derived parameterless declaration, any accessibility.
        internal sealed class Messages
        {
            public MethodInfo Awake, Start, Update, LateUpdate, OnEnable, OnDisable, OnDestroy;
            static readonly Dictionary<Type, Messages> s_Cache = new Dictionary<Type, Messages>();

            public static Messages For(Type type)
            {
                lock (s_Cache)
                {
                    Messages m;
                    if (s_Cache.TryGetValue(type, out m)) return m;
                    m = new Messages();
                    foreach (FieldInfo f in typeof(Messages).GetFields())
                        if (f.FieldType == typeof(MethodInfo)) f.SetValue(m, FindMethod(type, f.Name));
                    s_Cache[type] = m;
                    return m;
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo mi = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (mi != null) return mi;
            }
            return null;
        }

        // Runs a message; an exception is logged, as Unity does, and does not stop the caller.
        internal void Call(MethodInfo mi)
        {
            if (mi == null) return;
            try { mi.Invoke(this, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        internal void Register()
        {
            m_Msg = Messages.For(GetType());
            PlayerLoop.s_Behaviours.Add(this);
        }

        // The object became active in hierarchy (or the behaviour was added to an active object / enabled).
        internal void Activate()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                Call(m_Msg.Awake);
                if (m_Destroyed) return;
            }
            if (enabled && !m_OnEnabled && m_GameObject.activeInHierarchy)
            {
                m_OnEnabled = true;
                Call(m_Msg.OnEnable);
            }
        }

        internal void Deactivate()
        {
            if (!m_OnEnabled) return;
            m_OnEnabled = false;
            if (!m_GameObject.activeInHierarchy) StopAllCoroutines();
            Call(m_Msg.OnDisable);
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            Deactivate();
            StopAllCoroutines();
            CancelInvoke();
            if (m_Awoken) Call(m_Msg.OnDestroy);
            PlayerLoop.s_Behaviours.Remove(this);
            base.DestroyNow();
        }

        public void Invoke(string methodName, float time)
        {
            MethodInfo mi = FindMethod(GetType(), methodName);
            if (mi == null) { Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called."); return; }
            PlayerLoop.s_Invokes.Add(new PlayerLoop.PendingInvoke { Target = this, Method = mi, Due = Time.s_Time + time });
        }

        public void CancelInvoke() { PlayerLoop.s_Invokes.RemoveAll(p => p.Target == (object)this); }

        /// <summary>
        /// The coroutine starts even when the object is inactive; Unity logs an error and returns
        /// null. As in Unity, it runs up to its first yield before this returns.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            PlayerLoop.s_Coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.Finish();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in m_Coroutines.ToArray())
                if (co.m_Routine == routine) co.Finish();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in m_Coroutines.ToArray()) co.Finish();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    /// <summary>
    /// Only isDone exists here. Unity's AsyncOperation also has progress, priority,
    /// allowSceneActivation and a completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        volatile bool m_IsDone;
        public bool isDone { get { return m_IsDone; } internal set { m_IsDone = value; } }
    }

    // A running coroutine: a stack of nested enumerators and what the top one waits for.
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        int m_WaitFrame;
        double m_WaitUntil;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }

        internal void Finish()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
            PlayerLoop.s_Coroutines.Remove(this);
        }

        internal bool Ready()
        {
            if (m_Done) return false;
            object w = m_Wait;
            if (w == null) return Time.frameCount > m_WaitFrame;
            if (w is WaitForSeconds) return Time.s_Time >= m_WaitUntil;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (w is AsyncOperation op) return op.isDone;
            if (w is Coroutine co) return co.m_Done;
            return Time.frameCount > m_WaitFrame;
        }

        // Runs until the next yield that has to wait.
        internal void Step()
        {
            while (!m_Done)
            {
                if (m_Stack.Count == 0) { Finish(); return; }
                IEnumerator top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (!more) { m_Stack.Pop(); continue; }
                object cur = top.Current;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction)) { m_Stack.Push(nested); continue; }
                m_Wait = cur;
                m_WaitFrame = Time.frameCount;
                if (cur is WaitForSeconds ws) m_WaitUntil = Time.s_Time + ws.m_Seconds;
                return;
            }
        }
    }
}
