/*
 * Callers fetch the object's single listener with Get and set its delegates; each override calls
 * its delegate, if one is set, with the object instead of the pointer data.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 按钮事件: passes the pointer events the event system sends to this object on to delegates.
/// </summary>
public class EventTriggerListener : EventTrigger
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onDown;
    public VoidDelegate onUp;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;

    /// <summary>
    /// Reuses the existing listener, so all callers share one per object, and setting a delegate
    /// with = replaces a handler set earlier.
    /// </summary>
    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null) listener = go.AddComponent<EventTriggerListener>();
        return listener;
    }

    /// <summary>
    /// There is no base call, so these four events skip the entries in EventTrigger's own trigger
    /// list.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null) onDown(gameObject);
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null) onUp(gameObject);
    }
    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (onEnter != null) onEnter(gameObject);
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
        if (onExit != null) onExit(gameObject);
    }
}
