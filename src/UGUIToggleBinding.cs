/*
 * Binds a boolean both ways to a Toggle. Bound values set isOn, and user changes flow back through
 * ApplyInputValue via onValueChanged. Bind and Unbind add and remove that listener.
 */
using UnityEngine;
using UnityEngine.UI;
namespace StarForce
{
    [RequireComponent(typeof(Toggle))]
    [DisallowMultipleComponent]
    public class UGUIToggleBinding : BooleanBinding
    {
        [SerializeField]
        [InspectorReadOnly]
        private Toggle m_Toggle;
        public Toggle Toggle
        {
            get
            {
                return m_Toggle;
            }
            set
            {
                m_Toggle = value;
            }
        }

        protected override bool Bind()
        {
            // UnityEvent accepts duplicate listeners, so every Bind needs a matching Unbind or
            // input would be applied more than once.
            m_Toggle.onValueChanged.AddListener(ApplyInputValue);
            return base.Bind();
        }

        protected override void Unbind()
        {
            base.Unbind();
            m_Toggle.onValueChanged.RemoveListener(ApplyInputValue);
        }

        protected override void ApplyNewValue(bool newValue)
        {
            // Changing isOn raises onValueChanged, which routes the new value back into
            // ApplyInputValue.
            m_Toggle.isOn = newValue;
        }

        protected override void OnEditorValue()
        {
            if (m_Toggle == null)
            {
                m_Toggle = GetComponent<Toggle>();
            }
        }
    }
}
