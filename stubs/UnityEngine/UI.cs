// Stand-in for the engine's UI, event system and built-in ads: Graphic, Image, Text, Button,
// InputField with real events; EventTrigger's pointer methods; Advertisement answering what the host set.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
    }
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg) { foreach (UnityAction<T0> a in calls.ToArray()) a(arg); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }
    public class Image : Graphic
    {
        public Sprite sprite;
    }
    public class Text : Graphic
    {
        public string text = "";
    }
    public class Selectable : Behaviour { }
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        internal override void Cloned(Component original) { onClick = new ButtonClickedEvent(); }
    }
    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public string text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();
        internal override void Cloned(Component original) { onEndEdit = new SubmitEvent(); }
    }
    public class Canvas : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
    }

    // The event system calls these on the object under the pointer.
    public class EventTrigger : MonoBehaviour
    {
        /// <summary>
        /// Unlike Unity's EventTrigger, which runs the matching entries in its triggers list, these
        /// methods have empty bodies, so only overrides in subclasses react to the pointer.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    // Stand-in for the built-in ads: ready unless the host says otherwise; Show answers the result
    // the host set and records each show.
    public static class Advertisement
    {
        public static bool ready = true;
        public static ShowResult result = ShowResult.Finished;
        public static List<string> shows = new List<string>();
        static Advertisement() { Engine.resetting += () => { ready = true; result = ShowResult.Finished; shows.Clear(); }; }
        public static bool IsReady() { return ready; }
        public static bool IsReady(string placementId) { return ready; }
        public static void Show() { Show(null, null); }
        public static void Show(string placementId) { Show(placementId, null); }
        public static void Show(string placementId, ShowOptions options)
        {
            shows.Add(placementId ?? "");
            // Unlike the real ads, which call back only after the ad has played, the callback runs
            // at once inside Show, and it gets Failed whenever ready is false.
            if (options != null && options.resultCallback != null) options.resultCallback(ready ? result : ShowResult.Failed);
        }
    }
}
