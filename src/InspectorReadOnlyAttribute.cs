using System;

namespace StarForce
{
    /// <summary>
    /// Marks a serialized field that the inspector shows but does not let one edit.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class InspectorReadOnlyAttribute : Attribute
    {
        public InspectorReadOnlyAttribute(InspectorDiplayMode mode = InspectorDiplayMode.AlwaysEnabled)
        {
        }
    }
}
