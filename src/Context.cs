using System.Reflection;

namespace StarForce
{
    /// <summary>
    /// A data context: a model or a list row. Its properties are found by name, XProperty for X.
    /// </summary>
    public class Context
    {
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
