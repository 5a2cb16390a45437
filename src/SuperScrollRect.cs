/*
 * ScrollRect that raises Action after every finished drag, once the base end-drag handling has
 * run, if anything subscribed.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SuperScrollRect : ScrollRect
{
    private event Action m_Action;

    public event Action Action
    {
        add { m_Action += value; }
        remove { m_Action -= value; }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        if (m_Action != null)
        {
            m_Action();
        }
    }
}
