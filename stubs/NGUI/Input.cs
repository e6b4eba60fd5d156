// Stand-in for NGUI's input (UICamera, UIEventTrigger, EventDelegate). The routing of a tap in UICamera.Tap is the
// player's part, not NGUI's API: a tap reaches a GameObject only if it is active in hierarchy, has a collider, and
// its layer is in eventReceiverMask; it is NGUI's press then release.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback _callback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { _callback = call; }

    public void Execute() { if (_callback != null) _callback(); }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (var d in list.ToArray()) d.Execute();
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onDragOut = new List<EventDelegate>();
}

public class UICamera : MonoBehaviour
{
    public int eventReceiverMask = -1;

    /// <summary>The player's part: the path of a GameObject under the UI root, without the root's own name.</summary>
    public static string PathOf(GameObject go)
    {
        var path = go.name;
        for (var t = go.transform.parent; t != null && t.parent != null; t = t.parent) path = t.gameObject.name + "/" + path;
        return path;
    }

    /// <summary>
    /// The player's part: taps the first active GameObject under the UI root whose path ends with the given one, or,
    /// when it has no collider, its first active descendant that has one. Returns what the player prints, or null.
    /// </summary>
    public static string Tap(string path)
    {
        var target = UIRoot.list[0].GetComponentsInChildren<Transform>().Select(t => t.gameObject)
            .Where(go => PathOf(go) == path || PathOf(go).EndsWith("/" + path))
            .Select(go => go.GetComponent<Collider2D>() != null ? go : go.GetComponentsInChildren<Collider2D>().Select(c => c.gameObject).FirstOrDefault())
            .FirstOrDefault(go => go != null);
        if (target == null) return "no target " + path;
        return Tap(target) ? null : "blocked " + path;
    }

    /// <summary>The player's part: NGUI's press then release on one GameObject, if its layer gets input now.</summary>
    public static bool Tap(GameObject go)
    {
        var camera = FindObjectsOfType<UICamera>().FirstOrDefault();
        if (!go.activeInHierarchy || go.GetComponent<Collider2D>() == null || camera == null || (camera.eventReceiverMask & (1 << go.layer)) == 0) return false;
        var trigger = go.GetComponent<UIEventTrigger>();
        if (trigger == null) return true;
        EventDelegate.Execute(trigger.onPress);
        EventDelegate.Execute(trigger.onRelease);
        EventDelegate.Execute(trigger.onClick);
        return true;
    }
}
