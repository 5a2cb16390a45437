/*
 * Runs the bound action when the pointer goes down on the button rather than on release. Presses
 * are dropped while Block is set or the button is not interactable. Presses that come sooner than
 * the configured interval after the last accepted one are also dropped. OnEditorValue fills the
 * Button reference when it is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace StarForce
{
    [RequireComponent(typeof(Button))]
    public class UGUIOnClickDownBinding : ActionBinding, IPointerDownHandler
    {
        /// <summary>
        /// Time of the last accepted press; it starts at zero, so a press in the first interval
        /// after startup is also ignored.
        /// </summary>
        private float m_LastClickTime;
        [SerializeField]
        private float m_ClickInterval = 0.5f;
        [SerializeField]
        private bool m_Block;
        [SerializeField]
        [InspectorReadOnly]
        private Button m_Button;

        public bool Block
        {
            get
            {
                return m_Block;
            }
            set
            {
                m_Block = value;
            }
        }

        public Button Button
        {
            get
            {
                return m_Button;
            }
            set
            {
                m_Button = value;
            }
        }

        /// <summary>
        /// Adds no behavior of its own and passes the base result through unchanged.
        /// </summary>
        protected override bool Bind()
        {
            if (base.Bind())
            {
                return true;
            }
            return false;
        }

        protected override void OnEditorValue()
        {
            if (m_Button == null)
            {
                m_Button = GetComponent<Button>();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (m_Action != null && !Block && m_Button.interactable)
            {
                // Unscaled real time keeps the throttle working when timeScale is zero; with a 0.5
                // s interval, a press at 10.3 after one at 10.0 is ignored.
                if (Time.realtimeSinceStartup - m_LastClickTime < m_ClickInterval)
                {
                    return;
                }
                m_LastClickTime = Time.realtimeSinceStartup;
                m_Action.Invoke();
            }
        }
    }
}
