using System.Collections.Generic;

namespace StarForce
{
    /// <summary>
    /// The rows of a list; each row knows its index.
    /// </summary>
    public class Collection<T> where T : ItemContext, new()
    {
        private readonly List<T> m_Items = new List<T>();

        public int Count
        {
            get { return m_Items.Count; }
        }

        public IEnumerable<T> Items
        {
            get { return m_Items; }
        }

        public void Add(T item)
        {
            item.Index = m_Items.Count;
            m_Items.Add(item);
        }

        public void Clear()
        {
            m_Items.Clear();
        }

        public T GetItem(int index)
        {
            return m_Items[index];
        }

        /// <summary>
        /// Reuses the row at index, adding new rows up to it when the list is shorter.
        /// </summary>
        public T GetOrAddItem(int index)
        {
            while (m_Items.Count <= index)
            {
                Add(new T());
            }
            return m_Items[index];
        }
    }
}
