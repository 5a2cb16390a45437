// Stand-in for UnityGameFramework.Runtime.GameFrameworkComponent and EventComponent (UGF), written from the app's calls.
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Event;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public abstract class GameFrameworkComponent : MonoBehaviour
    {
        private static readonly List<GameFrameworkComponent> s_Components = new List<GameFrameworkComponent>();

        protected virtual void Awake()
        {
            s_Components.Add(this);
        }

        // The live component of type T (destroyed ones are dropped), or null.
        internal static T Find<T>() where T : GameFrameworkComponent
        {
            s_Components.RemoveAll(c => c == null);
            foreach (GameFrameworkComponent c in s_Components)
            {
                if (c is T t)
                {
                    return t;
                }
            }

            return null;
        }
    }

    public sealed class EventComponent : GameFrameworkComponent
    {
        private readonly Dictionary<int, List<EventHandler<GameEventArgs>>> m_Handlers = new Dictionary<int, List<EventHandler<GameEventArgs>>>();
        private readonly object m_Lock = new object();
        private List<KeyValuePair<object, GameEventArgs>> m_Queue = new List<KeyValuePair<object, GameEventArgs>>();

        public void Subscribe(int id, EventHandler<GameEventArgs> handler)
        {
            if (handler == null)
            {
                throw new GameFrameworkException("Event handler is invalid.");
            }

            if (!m_Handlers.TryGetValue(id, out List<EventHandler<GameEventArgs>> list))
            {
                m_Handlers.Add(id, list = new List<EventHandler<GameEventArgs>>());
            }

            // In this stub, subscribing the same handler twice keeps it once; the framework's
            // EventComponent throws a GameFrameworkException for a duplicate handler.
            if (!list.Contains(handler))
            {
                list.Add(handler);
            }
        }

        public void Unsubscribe(int id, EventHandler<GameEventArgs> handler)
        {
            if (m_Handlers.TryGetValue(id, out List<EventHandler<GameEventArgs>> list))
            {
                // In this stub a handler that was never subscribed is ignored, where the framework
                // throws.
                list.Remove(handler);
            }
        }

        // Safe from any thread; dispatched in the next Update, then released to the pool.
        public void Fire(object sender, GameEventArgs e)
        {
            if (e == null)
            {
                throw new GameFrameworkException("Event is invalid.");
            }

            lock (m_Lock)
            {
                m_Queue.Add(new KeyValuePair<object, GameEventArgs>(sender, e));
            }
        }

        public void FireNow(object sender, GameEventArgs e)
        {
            if (e == null)
            {
                throw new GameFrameworkException("Event is invalid.");
            }

            Dispatch(sender, e);
        }

        private void Update()
        {
            List<KeyValuePair<object, GameEventArgs>> queue;
            lock (m_Lock)
            {
                if (m_Queue.Count == 0)
                {
                    return;
                }

                queue = m_Queue;
                m_Queue = new List<KeyValuePair<object, GameEventArgs>>();
            }

            foreach (KeyValuePair<object, GameEventArgs> item in queue)
            {
                Dispatch(item.Key, item.Value);
            }
        }

        private void Dispatch(object sender, GameEventArgs e)
        {
            if (m_Handlers.TryGetValue(e.Id, out List<EventHandler<GameEventArgs>> list))
            {
                foreach (EventHandler<GameEventArgs> handler in list.ToArray())
                {
                    // A handler unsubscribed by an earlier one in this dispatch is skipped.
                    if (!list.Contains(handler))
                    {
                        continue;
                    }

                    // In this stub a throwing handler is logged and the later handlers still run;
                    // in the framework the exception propagates out of the dispatch.
                    try
                    {
                        handler(sender, e);
                    }
                    catch (Exception exception)
                    {
                        Debug.LogException(exception);
                    }
                }
            }

            ReferencePool.Release(e);
        }
    }

    public sealed class CloseUIFormCompleteEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(CloseUIFormCompleteEventArgs).GetHashCode();

        public override int Id => EventId;
        public int SerialId { get; private set; }
        public string UIFormAssetName { get; private set; }
        public object UserData { get; private set; }

        public static CloseUIFormCompleteEventArgs Create(int serialId, string uiFormAssetName, object userData)
        {
            CloseUIFormCompleteEventArgs e = ReferencePool.Acquire<CloseUIFormCompleteEventArgs>();
            e.SerialId = serialId;
            e.UIFormAssetName = uiFormAssetName;
            e.UserData = userData;
            return e;
        }

        public override void Clear()
        {
            SerialId = 0;
            UIFormAssetName = null;
            UserData = null;
        }
    }

    public sealed class WebRequestFailureEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(WebRequestFailureEventArgs).GetHashCode();

        public override int Id => EventId;
        public int SerialId { get; private set; }
        public string WebRequestUri { get; private set; }
        public string ErrorMessage { get; private set; }
        public object UserData { get; private set; }

        public static WebRequestFailureEventArgs Create(int serialId, string webRequestUri, string errorMessage, object userData)
        {
            WebRequestFailureEventArgs e = ReferencePool.Acquire<WebRequestFailureEventArgs>();
            e.SerialId = serialId;
            e.WebRequestUri = webRequestUri;
            e.ErrorMessage = errorMessage;
            e.UserData = userData;
            return e;
        }

        public override void Clear()
        {
            SerialId = 0;
            WebRequestUri = null;
            ErrorMessage = null;
            UserData = null;
        }
    }
}
