/*
 * Shows a number as a color by using the bound value as an index into a serialized color array and
 * writing that color to the attached Graphic.
 */
using UnityEngine;
using UnityEngine.UI;

namespace StarForce
{
	[RequireComponent(typeof(Graphic))]
    [DisallowMultipleComponent]
    public class UGUINumColorBinding : NumericBinding
    {
        [SerializeField]
        [InspectorReadOnly]
        private Graphic m_Graphic;
        [SerializeField]
        private Color[] m_colors;
        protected override void ApplyNewValue(double value)
        {
            // The cast truncates toward zero, so 2.9 selects m_colors[2]; the value must fall
            // within the array's index range.
            m_Graphic.color = m_colors[(int)value];
        }
        protected override void OnEditorValue()
        {
            if (m_Graphic == null)
            {
                m_Graphic = gameObject.GetComponent<Graphic>();
            }
        }
    }
}
