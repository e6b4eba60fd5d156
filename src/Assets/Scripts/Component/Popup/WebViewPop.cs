/*
 * Wraps the web view manager in a popup that only draws a dimmed mask and ties its own closing to
 * the manager's. Show registers OnClose as the manager's close callback before showing the
 * manager, and the Escape key closes both.
 */
using UnityEngine;
using Assets.Scripts.Component.Element;
using Assets.Scripts.Util;

namespace Assets.Scripts.Component.Popup
{
    public class WebViewPop : Pop
    {
        private static WebViewPop _instance;

        public WebViewPop()
        {

        }

        public static WebViewPop Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }

                _instance = UIRoot.list[0].gameObject.AddGo("WebViewPop", "POP").AddComponent<WebViewPop>();
                _instance.Initialize();
                return _instance;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            Intial();
        }

        public void Intial()
        {
            var bgMask = this.gameObject.AddUISprite("bgMask", "TRoot", "white10_10", 2, new Vector2(0, 0),
                new Vector4(2, 2, 2, 2), new Vector2(UIRoot.list[0].manualWidth, UIRoot.list[0].manualHeight), false);
            bgMask.color = new Color(0f, 0f, 0f, 0.7f);

        }

        /// <summary>
        /// autoClose defaults to false here. The callback is set before the manager is shown, so a
        /// close from the manager reaches this popup.
        /// </summary>
        public override void Show(bool autoClose = false)
        {
            base.Show(autoClose);
            UnityWebViewManager.CloseAction = OnClose;
            UnityWebViewManager.Instance.Show();
        }

        public override void Close()
        {
            base.Close();
        }

        void OnCloseRelease(GameObject go)
        {
            this.Close();
            UnityWebViewManager.Instance.Close();
        }

        void OnClose()
        {
            this.Close();
        }

        protected override void Update()
        {
            // Escape closes the popup and then the web view. The null argument is harmless because
            // OnCloseRelease does not use it.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                this.OnCloseRelease(null);
            }
        }

    }

   
}
