/*
 * Holds a bindable value that raises OnValueChange only when SetValue receives a value unequal to
 * the current one by the default comparer; the untyped IProperty.Value lets bindings read and
 * write it.
 */
using System;
using System.Collections.Generic;

namespace StarForce
{
    /// <summary>
    /// A bindable value of a model. OnValueChange fires only when SetValue really changes the value.
    /// </summary>
    public interface IProperty
    {
        object Value { get; set; }
        event Action OnValueChange;
    }

    public class Property<T> : IProperty
    {
        private T m_Value;

        public event Action OnValueChange;

        public T GetValue()
        {
            return m_Value;
        }

        public void SetValue(T value)
        {
            if (EqualityComparer<T>.Default.Equals(m_Value, value))
            {
                return;
            }
            m_Value = value;
            OnValueChange?.Invoke();
        }

        object IProperty.Value
        {
            get { return m_Value; }
            // Null sets default(T); anything else is converted, so the string "5" sets a
            // Property<int> to 5.
            set { SetValue(value == null ? default(T) : (T)Convert.ChangeType(value, typeof(T))); }
        }
    }
}
