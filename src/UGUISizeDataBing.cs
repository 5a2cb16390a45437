/*
 * Drives only the width of a RectTransform from a bound vector, taking its x component. The
 * RectTransform reference is filled from the editor when empty.
 */
using UnityEngine;
using UnityEngine.UI;
namespace StarForce
{
    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public class UGUISizeDataBing : VectorBinding
    {
        [SerializeField]
        [InspectorReadOnly]
        private RectTransform m_RectTransform;

        protected override void ApplyNewValue(Vector3 newValue)
        {
            // The height is kept and the vector's y and z are ignored; a value of (200, 5, 0) on
            // sizeDelta (100, 40) gives (200, 40).
            m_RectTransform.sizeDelta = new Vector2(newValue.x, m_RectTransform.sizeDelta.y);
        }

        protected override void OnEditorValue()
        {
            if (m_RectTransform == null)
            {
                m_RectTransform = GetComponent<RectTransform>();
            }
        }
    }
}
