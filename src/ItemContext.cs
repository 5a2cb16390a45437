using System;

namespace StarForce
{
    /// <summary>
    /// A list row's context. Pressing the row raises OnItemClick with the row.
    /// </summary>
    public class ItemContext : Context
    {
        public event Action<ItemContext> OnItemClick;

        public int Index { get; set; }

        public void Click()
        {
            OnItemClick?.Invoke(this);
        }
    }
}
