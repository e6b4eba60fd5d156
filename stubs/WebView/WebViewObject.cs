// Stand-in for the web-view plugin's WebViewObject: no browser here. It keeps URL, margins and visibility; the
// player's `web MESSAGE` hands a message to the callback as the page would (SendFromPage).
using System;
using System.Linq;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    private Action<string> _callback;

    public string Url { get; private set; }
    public bool Visible { get; private set; }
    public int[] Margins { get; private set; } = new int[4];

    public void Init(Action<string> callback, bool transparent = false) { _callback = callback; }
    public void SetMargins(int left, int top, int right, int bottom) { Margins = new[] { left, top, right, bottom }; }
    public void SetVisibility(bool visibility) { Visible = visibility; }
    public void LoadURL(string url) { Url = url; }
    public void EvaluateJS(string js) { }

    /// <summary>The page's call into the game, as Unity.call(msg) would make it: the callback runs in the next frame.</summary>
    public static void SendFromPage(string message)
    {
        foreach (var view in UnityEngine.Object.FindObjectsOfType<WebViewObject>().Where(v => v._callback != null && v.Visible))
            PlayerLoop.Post(() => view._callback(message));
    }
}
