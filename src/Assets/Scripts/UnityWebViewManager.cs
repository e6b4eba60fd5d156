/*
 * Shows an HTML page in a native web view, sized to keep a 602×957 aspect ratio beside a reserved
 * ad band, and handles messages the page sends back. Start creates the view hidden, with computed
 * margins. Show makes it visible, loads Url and, on some platforms, injects a window.Unity.call
 * bridge. Page messages reach ActionFromWeb, which closes the view and, for a click, opens a Play
 * Store link built from the message. Close hides and blanks the page and then runs CloseAction.
 * AdIsBottom and AdHeight affect layout only if set before Start.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Grow.Highway;
using MiniJSON;

public class UnityWebViewManager : MonoBehaviour
{
    public const string Url = "http://adpages.example/android/index.html?color=ffffff";

    public WebViewObject webViewObject;
    public static UnityWebViewManager Instance;
    public static bool AdIsBottom = true;
    public static float AdHeight = 80;
    /// <summary>
    /// Optional callback invoked at the end of every Close.
    /// </summary>
    public static Action CloseAction;

    protected void Start()
    {
        Instance = this;

        GameObject go = new GameObject();
        go.name = "UnityWebView";
        webViewObject = go.AddComponent<WebViewObject>();
        webViewObject.Init(
            (msg) =>
            {
                ActionFromWeb(msg);
            },
            true);
        // Placeholder margins, replaced below once the layout is computed.
        webViewObject.SetMargins(20, 50, 20, 50);

        // The screen ratio excludes the ad band; the page ratio 957/602 is about 1.59.
        float screenRate = (Screen.height - AdHeight) / (float)Screen.width;
        float imgWidth = 602, imgHeight = 957;
        float viewWidth = imgWidth, viewHeight = imgHeight;
        float viewRate = imgHeight / imgWidth;
        float left = 0, right = 0, top = 0, bottom = 0;

        // Tall screen, 1080×1920 with AdHeight 80: 1840/1080 ≈ 1.70 > 1.59, so width is 972 and
        // height ≈ 1545.2. That gives left = right = 54, top = bottom ≈ 147.4, and then 80 more on
        // the ad side.
        if (screenRate > viewRate) {//高的屏幕
            viewWidth = Screen.width * 0.9f;
            viewHeight = viewWidth * viewRate;
            left = (Screen.width - viewWidth) * 0.5f;
            right = (Screen.width - viewWidth) * 0.5f;
            top = (Screen.height - AdHeight - viewHeight) * 0.5f;
            bottom = (Screen.height - AdHeight - viewHeight) * 0.5f;

            if (AdIsBottom)
                bottom += AdHeight;
            else
                top += AdHeight;
        }
        else {//宽的屏幕
            // Wide screen, 1536×2048: 1968/1536 ≈ 1.28, so height is 1771.2 and width ≈ 1114.2.
            // That gives left = right ≈ 210.9 and top = bottom ≈ 98.4 before the ad band is added.
            viewHeight = (Screen.height - AdHeight) * 0.9f;
            viewWidth = viewHeight * (1 / viewRate);
            left = (Screen.width - viewWidth) * 0.5f;
            right = (Screen.width - viewWidth) * 0.5f;
            top = (Screen.height - AdHeight - viewHeight) * 0.5f;
            bottom = (Screen.height - AdHeight - viewHeight) * 0.5f;

            if (AdIsBottom)
                bottom += AdHeight;
            else
                top += AdHeight;
        }

        webViewObject.SetMargins(Convert.ToInt32(left), Convert.ToInt32(top), Convert.ToInt32(right), Convert.ToInt32(bottom));
        webViewObject.SetVisibility(false);
    }

    public void ActionFromWeb(string msg) {
        // Single quotes are turned into double quotes so the page can send JSON-like text with
        // either quote; the result is expected to be a JSON object.
        Dictionary<string, object> dict = Json.Deserialize(msg.Replace("'", "\"")) as Dictionary<string, object>;
        if (dict.ContainsKey("close"))
        {
            Close();
        }
        else if (dict.ContainsKey("click"))
        {
            Close();

            string mVal = dict["click"].ToString();
            string packageId = dict["packageId"].ToString();
            string utmSource = dict["utmSource"].ToString();
            string utmMedium = dict["utmMedium"].ToString();
            string utmTerm = dict["utmTerm"].ToString();
            string utmContent = dict["utmContent"].ToString();
            string utmCampaign = dict["utmCampaign"].ToString();
            string anid = dict["anid"].ToString();
            string urlString = string.Empty;
            // Field values are inserted without URL-encoding into the referrer parameter, whose
            // own separators are already encoded as %3D and %26.
            urlString = "https://play.google.com/store/apps/details?id=" + packageId + "&referrer=utm_source%3D" + utmSource + "%26utm_medium%3D" + utmMedium + "%26utm_term%3D" + utmTerm + "%26utm_content%3D" + utmContent +"%26utm_campaign%3D" + utmCampaign + "%26anid%3D" + anid;
            if (!string.IsNullOrEmpty(urlString))
            {
                Application.OpenURL(urlString);
            }
        }
    }

    public void Show() {
        webViewObject.SetVisibility(true);

        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                webViewObject.LoadURL(Url);
                // Android gets no injected script. Elsewhere in this case, the script defines
                // window.Unity.call on page load; each call appends and removes an iframe whose
                // src is "unity:" plus the message.
                if (Application.platform != RuntimePlatform.Android)
                {
                    webViewObject.EvaluateJS(@"window.addEventListener('load', function() {" +
                                             "\twindow.Unity = {" +
                                             "\t\tcall:function(msg) {" +
                                             "\t\t\tvar iframe = document.createElement('IFRAME');" +
                                             "\t\t\tiframe.setAttribute('src', 'unity:' + msg);" +
                                             "\t\t\tdocument.documentElement.appendChild(iframe);" +
                                             "\t\t\tiframe.parentNode.removeChild(iframe);" +
                                             "\t\t\tiframe = null;" +
                                             "\t\t}" +
                                             "\t}}, false);");
                }
                break;
            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.WindowsWebPlayer:
                // Web players get spaces encoded and a bridge that forwards messages through
                // parent.unityWebView.sendMessage to 'WebViewObject'.
                webViewObject.LoadURL(Url.Replace(" ", "%20"));
                webViewObject.EvaluateJS(
                  "parent.$(function() {" +
                    "\twindow.Unity = {" +
                    "\t\tcall:function(msg) {" +
                    "\t\t\tparent.unityWebView.sendMessage('WebViewObject', msg)" +
                    "\t\t}" +
                    "\t};" +
                    "});");
                break;
            // Other platforms make the view visible but load nothing into it.
            default:
                break;
        }
    }

    public void Close() {
        webViewObject.SetVisibility(false);
        // Loading about:blank unloads the page, so the next Show starts from a fresh load of Url.
        webViewObject.LoadURL("about:blank");
        if (CloseAction != null) {
            CloseAction();
        }
    }
}
