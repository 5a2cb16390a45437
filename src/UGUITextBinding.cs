/*
 * Writes a bound string straight into the attached Text. When binding fails, the Text is blanked.
 */
using UnityEngine;
using UnityEngine.UI;
using GameFramework.Resource;
namespace StarForce
{
    [RequireComponent(typeof(Text))]
    [DisallowMultipleComponent]
    public class UGUITextBinding : TextBinding
    {
        public Text Text
        {
            get
            {
                return m_Text;
            }
            set
            {
                m_Text = value;
            }
        }
        [SerializeField]
        [InspectorReadOnly]
        Text m_Text;

        protected override bool Bind()
        {
            if (!base.Bind())
            {
                // Clearing on failure keeps text authored in the scene from being shown as if it
                // were bound data.
                m_Text.text = string.Empty;
            }
            // The result comes from PropertyFound, not from the value base.Bind returned.
            return PropertyFound;
        }

        protected override void ApplyNewValue(string newValue)
        {
            m_Text.text = newValue;
        }

        protected override void OnEditorValue()
        {
            if (m_Text == null)
            {
                m_Text = GetComponent<Text>();
            }
        }
    }
}
