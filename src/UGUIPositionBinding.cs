/*
 * Drives the RectTransform's world-space position from a bound vector. OnEditorValue caches the
 * RectTransform when the reference is empty.
 */
using UnityEngine;
using UnityEngine.UI;
namespace StarForce
{
    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public class UGUIPositionBinding : VectorBinding
    {
        [SerializeField]
        [InspectorReadOnly]
        private RectTransform m_RectTransform;

        protected override void ApplyNewValue(Vector3 newValue)
        {
            // This is position, not anchoredPosition, so the vector is read as world coordinates.
            m_RectTransform.position = newValue;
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
