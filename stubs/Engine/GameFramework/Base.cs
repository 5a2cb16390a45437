// Stand-in for the Game Framework base library (GameFramework namespace), written from the app's calls.
using System;
using System.Collections.Generic;
using System.Text;

namespace GameFramework
{
    public interface IReference
    {
        void Clear();
    }

    // Thread-safe: web request completions acquire event args off the main thread.
    public static class ReferencePool
    {
        private static readonly Dictionary<Type, Stack<IReference>> s_Free = new Dictionary<Type, Stack<IReference>>();

        public static T Acquire<T>() where T : class, IReference, new()
        {
            lock (s_Free)
            {
                if (s_Free.TryGetValue(typeof(T), out Stack<IReference> free) && free.Count > 0)
                {
                    return (T)free.Pop();
                }
            }

            return new T();
        }

        public static void Release(IReference reference)
        {
            // In this stub a null reference is ignored; Game Framework's ReferencePool.Release
            // throws a GameFrameworkException for it.
            if (reference == null)
            {
                return;
            }

            reference.Clear();
            lock (s_Free)
            {
                if (!s_Free.TryGetValue(reference.GetType(), out Stack<IReference> free))
                {
                    s_Free.Add(reference.GetType(), free = new Stack<IReference>());
                }

                // A second release of the same object is ignored, so it is never handed out twice.
                if (!free.Contains(reference))
                {
                    free.Push(reference);
                }
            }
        }
    }

    public static class Utility
    {
        public static class Text
        {
            public static string Format(string format, params object[] args)
            {
                if (format == null)
                {
                    throw new GameFrameworkException("Format is invalid.");
                }

                // A bare null argument means one null value, not a missing array.
                return args == null ? string.Format(format, (object)null) : string.Format(format, args);
            }
        }

        public static class Converter
        {
            public static string GetString(byte[] value)
            {
                if (value == null)
                {
                    throw new GameFrameworkException("Value is invalid.");
                }

                return Encoding.UTF8.GetString(value);
            }
        }
    }

    public delegate void GameFrameworkAction();

    public readonly struct GameFrameworkSegment<T>
    {
        public GameFrameworkSegment(T source, int offset, int length)
        {
            Source = source;
            Offset = offset;
            Length = length;
        }

        public T Source { get; }
        public int Offset { get; }
        public int Length { get; }
    }

    public class GameFrameworkException : Exception
    {
        public GameFrameworkException() { }
        public GameFrameworkException(string message) : base(message) { }
        public GameFrameworkException(string message, Exception innerException) : base(message, innerException) { }
    }
}

namespace GameFramework.Event
{
    public abstract class GameEventArgs : IReference
    {
        public abstract int Id { get; }
        public abstract void Clear();
    }

    public sealed class WebRequestSuccessEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(WebRequestSuccessEventArgs).GetHashCode();
        private byte[] m_Bytes;

        public override int Id => EventId;
        public int SerialId { get; private set; }
        public string WebRequestUri { get; private set; }
        public object UserData { get; private set; }

        public byte[] GetWebResponseBytes()
        {
            return m_Bytes;
        }

        public static WebRequestSuccessEventArgs Create(int serialId, string webRequestUri, byte[] bytes, object userData)
        {
            WebRequestSuccessEventArgs e = ReferencePool.Acquire<WebRequestSuccessEventArgs>();
            e.SerialId = serialId;
            e.WebRequestUri = webRequestUri;
            // In this stub null response bytes become an empty array; the library keeps the bytes
            // as given.
            e.m_Bytes = bytes ?? Array.Empty<byte>();
            e.UserData = userData;
            return e;
        }

        public override void Clear()
        {
            SerialId = 0;
            WebRequestUri = null;
            m_Bytes = null;
            UserData = null;
        }
    }
}
