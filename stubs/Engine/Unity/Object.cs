// Stand-in for UnityEngine.Object (Unity engine), written from the app's calls.
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        readonly int m_Id = Interlocked.Increment(ref s_NextId);
        internal bool m_Destroyed;
        string m_Name = "";

        public virtual string name { get { return m_Name; } set { m_Name = value; } }
        public int GetInstanceID() { return m_Id; }

        // Destroys at once, whatever the delay.
        public static void Destroy(Object obj, float t = 0)
        {
            // Unity puts off every Destroy until the current frame's update is over; here the
            // object compares equal to null as soon as this returns.
            if (obj != null) obj.DestroyNow();
        }

        internal virtual void DestroyNow() { m_Destroyed = true; }

        public static void DontDestroyOnLoad(Object target) { }

        static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            if (other == null) return m_Destroyed;
            return other is Object o && this == o;
        }

        public override int GetHashCode() { return m_Id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
    }
}
