/*
 * Input field placed inside a scrolling list, where a drag that starts on the field scrolls the
 * list instead of focusing it. A press is deferred by 0.1 s and dropped if a drag begins first.
 * Drag events are forwarded to the ScrollRect three parents up. onTabDone fires when the touch
 * keyboard reports done, and onFocusDone fires after selection.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SuperInputField : InputField
{
    [System.Serializable]
    public class TabDoneEvent : UnityEvent { }
    [System.Serializable]
    public class FocusEvent : UnityEvent { }

    [SerializeField]
    private TabDoneEvent m_TabDone = new TabDoneEvent();

    [SerializeField]
    private FocusEvent m_FocusDone = new FocusEvent();

    public TabDoneEvent onTabDone
    {
        get { return m_TabDone; }
        set { m_TabDone = value; }
    }

    public FocusEvent onFocusDone
    {
        get { return m_FocusDone; }
        set { m_FocusDone = value; }
    }

    // Update is called once per frame
    void Update()
    {
        // m_Keyboard is the inherited touch-screen keyboard, checked every frame while the field
        // is focused.
        if (isFocused && m_Keyboard != null && m_Keyboard.done)
        {
            m_TabDone.Invoke();
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        isOnDrag = false;
        // The delay lets OnBeginDrag set isOnDrag before focusing happens.
        Invoke(nameof(DelayedPointerDown), 0.1f);
    }

    private void DelayedPointerDown()
    {
        if(isOnDrag)
        {
            isOnDrag = false;
            return;
        }

        // Fresh event data for the current EventSystem is passed, not the original press data.
        base.OnPointerDown(new PointerEventData(UnityEngine.EventSystems.EventSystem.current));
    }

    bool isOnDrag = false;

    ScrollRect scrollRect
    {
        get
        {
            // Needs a ScrollRect on the great-grandparent; otherwise the drag handlers throw.
            return transform.parent.parent.parent.GetComponent<ScrollRect>();
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        isOnDrag = true;

        // Clearing the selection keeps the field unfocused while the list scrolls.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        scrollRect.OnBeginDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        scrollRect.OnDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        scrollRect.OnEndDrag(eventData);
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        m_FocusDone.Invoke();
    }
}
