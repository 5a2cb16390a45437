using System;
using System.Reflection;

namespace StarForce
{
    public class ModelPropertyChangedEventArgs : EventArgs
    {
        public ModelPropertyChangedEventArgs(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; private set; }
    }

    /// <summary>
    /// A data context: a model or a list row. Its properties are found by name, XProperty for X, and
    /// each change of one raises PropertyChanged with the name X.
    /// </summary>
    public class Context
    {
        public event EventHandler<ModelPropertyChangedEventArgs> PropertyChanged;

        public Context()
        {
            // Field initializers of the derived model have run already, so its properties exist.
            foreach (PropertyInfo info in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!info.Name.EndsWith("Property") || info.GetIndexParameters().Length > 0 || !typeof(IProperty).IsAssignableFrom(info.PropertyType))
                {
                    continue;
                }
                IProperty property = (IProperty)info.GetValue(this);
                string name = info.Name.Substring(0, info.Name.Length - "Property".Length);
                if (property != null)
                {
                    property.OnValueChange += () => PropertyChanged?.Invoke(this, new ModelPropertyChangedEventArgs(name));
                }
            }
        }

        /// <summary>
        /// The bindable property named name (X finds XProperty), or null.
        /// </summary>
        public IProperty GetProperty(string name)
        {
            PropertyInfo info = GetType().GetProperty(name + "Property", BindingFlags.Public | BindingFlags.Instance);
            return info == null ? null : info.GetValue(this) as IProperty;
        }
    }
}
