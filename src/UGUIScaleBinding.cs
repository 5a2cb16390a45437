/*
 * Drives the RectTransform's localScale from a bound vector and fills in the RectTransform
 * reference from the editor when it is empty.
 */
using UnityEngine;
using UnityEngine.UI;
namespace StarForce
{
    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public class UGUIScaleBinding : VectorBinding
    {
        [SerializeField]
        [InspectorReadOnly]
        private RectTransform m_RectTransform;

        protected override void ApplyNewValue(Vector3 newValue)
        {
            // The scale is local, so it is relative to the parent and all three components apply.
            m_RectTransform.localScale = newValue;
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
