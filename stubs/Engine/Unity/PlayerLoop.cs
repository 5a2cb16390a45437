// Stand-in for Unity's player loop (Unity engine): the frame driver the player and the tests call.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        internal static bool s_InFrame;

        internal sealed class PendingInvoke
        {
            public MonoBehaviour Target;
            public MethodInfo Method;
            public double Due;
        }

        public static IEnumerable<GameObject> AllObjects { get { return s_Objects.ToArray(); } }

        // Thread-safe; the action runs at the start of the next frame on the main thread.
        public static void Post(Action action) { if (action != null) s_Posted.Enqueue(action); }

        public static void RunFrame(float deltaSeconds)
        {
            Time.Advance(deltaSeconds);
            s_InFrame = true;
            try
            {
                for (int n = s_Posted.Count; n > 0 && s_Posted.TryDequeue(out Action a); n--)
                    Safe(a);

                MonoBehaviour[] all = s_Behaviours.ToArray(); // objects made from here on start next frame
                foreach (MonoBehaviour mb in all)
                {
                    if (mb.m_Started || mb.m_Destroyed || !mb.m_Awoken || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                    mb.m_Started = true;
                    mb.Call(mb.m_Msg.Start);
                }
                foreach (MonoBehaviour mb in all)
                    if (Runs(mb) && mb.m_Msg.Update != null) mb.Call(mb.m_Msg.Update);

                foreach (PendingInvoke p in s_Invokes.ToArray())
                {
                    if (p.Due > Time.s_Time || !s_Invokes.Remove(p) || p.Target.m_Destroyed) continue;
                    p.Target.Call(p.Method);
                }

                foreach (Coroutine co in s_Coroutines.ToArray())
                    if (co.Ready()) co.Step();

                DG.Tweening.DOTween.Tick(Time.deltaTime);

                foreach (MonoBehaviour mb in all)
                    if (Runs(mb) && mb.m_Msg.LateUpdate != null) mb.Call(mb.m_Msg.LateUpdate);
            }
            finally { s_InFrame = false; }
        }

        static bool Runs(MonoBehaviour mb)
        {
            return mb.m_Started && !mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        static void Safe(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        // Destroys every live object (OnDestroy runs), clears queues and tweens, sets Time back to 0.
        public static void Reset()
        {
            for (int i = 0; i < 3 && s_Objects.Count > 0; i++) // OnDestroy may make new objects
                foreach (GameObject go in s_Objects.ToArray())
                    if (go != null && go.transform.parent == null) Object.Destroy(go);
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Invokes.Clear();
            s_Coroutines.Clear();
            while (s_Posted.TryDequeue(out _)) { }
            DG.Tweening.DOTween.Clear();
            Time.Reset();
        }
    }
}
