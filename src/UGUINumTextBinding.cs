/*
 * Shows a number as text by using the bound value as an index into a serialized string array and
 * writing that string to the attached Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace StarForce
{
	[RequireComponent(typeof(Text))]
    [DisallowMultipleComponent]
    public class UGUINumTextBinding : NumericBinding
    {
        [SerializeField]
        [InspectorReadOnly]
        private Text m_Text;
        [SerializeField]
        private string[] m_string;
        protected override void ApplyNewValue(double value)
        {
            // Truncation makes 1.7 pick m_string[1]; the bound value must stay within the array's
            // index range.
            m_Text.text = m_string[(int)value];
        }
        protected override void OnEditorValue()
        {
            if (m_Text == null)
            {
                m_Text = gameObject.GetComponent<Text>();
            }
        }
    }
}
