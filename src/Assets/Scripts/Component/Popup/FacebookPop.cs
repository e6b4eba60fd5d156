/*
 * Shows a dimmed popup offering a Facebook login, with a close button and a login button. Instance
 * builds it once under the first UIRoot, and Initialize hands the widget setup to Intial. Show
 * lifts the panel by 20 after the base Pop has shown it. The login button closes the popup before
 * requesting the login through Social.Login.
 */
using Assets.Scripts.Component.Element;
using UnityEngine;
using Assets.Scripts.Util;

namespace Assets.Scripts.Component.Popup
{
    public class FacebookPop : Pop
    {

        private static FacebookPop _instance;

        private UI2DSprite bg;
        /// <summary>
        /// 登录Facebook按钮
        /// </summary>
        private ButtonEle btnLogin;
        private ButtonEle btnClose;

        public static FacebookPop Instance
        {
            get
            {
                if (_instance != null) return _instance;
                _instance = UIRoot.list[0].gameObject.AddGo("FacebookPop", "POP").AddComponent<FacebookPop>();
                _instance.Initialize();
                return _instance;
            }
        }


        public override void Initialize()
        {
            base.Initialize();

            this.Intial();
        }
        public void Intial()
        {
            UI2DSprite bgMask = gameObject.AddUISprite("bgMask", "TRoot", "white10_10", 0, new Vector2(0, 0), new Vector4(2, 2, 2, 2), new Vector2(UIRoot.list[0].manualWidth, UIRoot.list[0].manualHeight));
            bgMask.color = new Color(0, 0, 0, 0.7f);

            //添加点击事件
            bgMask.AddClickTrigger(new EventDelegate());
            // The mask at depth 0 and the card at depth 1 keep the card on top. Both buttons are
            // children of the card at depth 2, offset from its centre.
            this.bg = gameObject.AddUISprite("bg", "TRoot", "bg_fb", 1, new Vector2(0, 41));

            //关闭按钮
            this.btnClose = this.bg.gameObject.AddGo("btnClose").AddComponent<ButtonEle>();
            btnClose.Initialize(2, new Vector2(152f, 182f), Res.SpriteGet("TRoot", "btn_fbclose"));
            btnClose.OnRelease += OnCancelRelease;
            
            //登录按钮
            this.btnLogin = this.bg.gameObject.AddGo("btnLogin").AddComponent<ButtonEle>();
            btnLogin.Initialize(2, new Vector2(-1, -143f), Res.SpriteGet("TRoot", "btn_fblogin"));
            btnLogin.OnRelease += OnFacebookLoginRelease;
        }

        public override void Show(bool autoClose = true)
        {
            base.Show(autoClose);

            // Applied after base.Show, adding 20 to the panel's render queue start and depth as
            // they stand at that moment.
            this.Panel.startingRenderQueue =this.Panel.startingRenderQueue+20;
            this.Panel.depth = this.Panel.depth + 20;
        }
        private void OnCancelRelease()
        {
            Close();
        }
        /// <summary>
        /// This overload matches the button's OnRelease signature and forwards to the parameterless
        /// version, which does the close.
        /// </summary>
        private void OnCancelRelease(GameObject go)
        {
            OnCancelRelease();
        }
        
        /// <summary>
        /// Closes first, then passes the provider name, taken as a string from Soomla's
        /// Provider.FACEBOOK, to Social.Login.
        /// </summary>
        private void OnFacebookLoginRelease(GameObject go)
        {
            Close();
            //进行Facebook登录
            Social.Login(Soomla.Profile.Provider.FACEBOOK.ToString());
        }
    }
}
