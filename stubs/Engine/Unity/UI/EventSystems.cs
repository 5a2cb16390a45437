// Stand-in for UnityEngine.EventSystems (Unity UI), written from the app's calls.
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;
        GameObject m_Selected;

        // Always present: made on first use (and again after PlayerLoop.Reset destroyed it).
        public static EventSystem current
        {
            get
            {
                if (s_Current == null) s_Current = new GameObject("EventSystem").AddComponent<EventSystem>();
                return s_Current;
            }
        }

        // The old selection's Selectables are deselected, the new one's get OnSelect.
        public void SetSelectedGameObject(GameObject selected)
        {
            if (m_Selected == selected) return;
            GameObject old = m_Selected;
            m_Selected = selected;
            if (old != null)
                foreach (Selectable s in old.GetComponentsInChildren<Selectable>(true))
                    if (s.gameObject == old) s.Deselected();
            if (selected != null)
                foreach (Selectable s in selected.GetComponentsInChildren<Selectable>(true))
                    if (s.gameObject == selected) s.OnSelect(new BaseEventData(this));
        }
    }
}
