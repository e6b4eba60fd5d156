/*
 * Builds and runs the home screen as a page that is created on first use. The Instance getter
 * creates a GameObject under the first UIRoot, adds this component and runs Initialize once.
 * Initialize lays out the background sprites, the currency element, the title, two character
 * elements and the buttons, whose release handlers open popups or other pages. Show(true) first
 * switches pages through PageBase, then chooses the Play/Continue layout from the saved continue
 * flag, starts the main music, may open the rate and help popups, and replays the entrance tweens.
 * Every frame, Update polls the Facebook login state and handles Escape.
 */
using Assets.Scripts.Component.Effect;
using Assets.Scripts.Component.Element;
using Assets.Scripts.Component.Popup;
using Assets.Scripts.Data;
using Assets.Scripts.Scene;
using Assets.Scripts.Util;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Component.Page
{
    public class HomePage : PageBase
    {

        #region ##Params

        #region Instance
        /// <summary>
        /// Cached singleton; once set, the getter returns it without calling Initialize again.
        /// </summary>
        private static HomePage _instance;
        /// <summary>
        /// 实例
        /// </summary>
        public static HomePage Instance
        {
            get
            {
                if (_instance != null) return _instance;
                // The page is attached to the first UIRoot in the list, so a UIRoot must exist
                // before Instance is first read.
                _instance = UIRoot.list[0].gameObject.AddGo("HomePage", LayerType.UI).AddComponent<HomePage>();
                _instance.Initialize();
                return _instance;
            }
        }
        #endregion

        #region bg
        /// <summary>
        /// 背景
        /// </summary>
        private UI2DSprite bg;

        /// <summary>
        /// Background layer drawn over bg, created with an extra depth argument of 20.
        /// </summary>
        private UI2DSprite bgCoins;


        /// <summary>
        /// Bottom-pivoted background strip whose lower edge sits at y = -400.
        /// </summary>
        private UI2DSprite bgJeans;
        #endregion

        #region HomeGoldContainerEle 
        /// <summary>
        /// 货币ele
        /// </summary>
        private HomeGoldContainerEle homeGoldContainerEle;
        #endregion

        #region bgTitle
        /// <summary>
        /// bgTitle_Position
        /// </summary>
        private Vector3 bgTitle_Position = new Vector3(424f, 471f);
        /// <summary>
        /// bgTitle
        /// </summary>
        private UI2DSprite bgTitle;
        #endregion

        #region roundyEle_Boy
        /// <summary>
        /// roundyEle_BoyPosition
        /// </summary>
        private Vector3 roundyEle_BoyPosition = new Vector3(-97f, 25);
        /// <summary>
        /// roundyEle_Boy
        /// </summary>
        private StepRoundyEle roundyEle_Boy;
        #endregion

        #region roundyEle_Girl
        /// <summary>
        /// roundyEle_GirlPosition
        /// </summary>
        private Vector3 roundyEle_GirlPosition = new Vector3(116, -28f);
        /// <summary>
        /// roundyEle_Girl
        /// </summary>
        private StepRoundyEle roundyEle_Girl;
        #endregion

        #region btnMailandFacebook
        /// <summary>
        /// Button that opens the web view popup.
        /// </summary>
        private ButtonEle btnFreeGame;
        #endregion

        #region btnRateandMore
        /// <summary>
        /// Opens the rate popup and carries a ShakeEff component.
        /// </summary>
        private ButtonEle btnRate;

        /// <summary>
        /// Opens an external web page and carries a ShakeEff component.
        /// </summary>
        private ButtonEle btnMore;

        private ButtonEle btnMail;

        #endregion

        #region btnPlayandContinue
        /// <summary>
        /// btnPlay_Position
        /// </summary>
        private Vector3 btnPlayPosition = new Vector3(-90, -130);
        /// <summary>
        /// btnPlay
        /// </summary>
        private ButtonEle btnPlay;

        /// <summary>
        /// btnContinue_Position
        /// </summary>
        private Vector3 btnContinuePosition = new Vector3(90f, -130f);
        /// <summary>
        /// btnContinue
        /// </summary>
        private ButtonEle btnContinue;

        /// <summary>
        /// btnFacebook_Position
        /// </summary>
        private Vector3 btnFacebookPosition = new Vector3(199.5f, -184.3f);
        /// <summary>
        /// btnFacebook
        /// </summary>
        private ButtonEle btnFacebook;
        #endregion
        #region btnLeaderboardandAchievementandSettingandShop
        /// <summary>
        /// btnLeaderboard
        /// </summary>
        private ButtonEle btnScoreloop;

        /// <summary>
        /// Opens the achievement list popup.
        /// </summary>
        private ButtonEle btnAchievement;

        /// <summary>
        /// btnSetting
        /// </summary>
        private ButtonEle btnSetting;
        /// <summary>
        /// btnShop
        /// </summary>
        private ButtonEle btnShop;
        #endregion
        /// <summary>
        /// 刷新脸书
        /// </summary>
        private float FacebookRefreshDelay = 4f;

        /// <summary>
        /// btn facebook正常情况"登录Facebook"出现的延时
        /// </summary>
        public float btnFacebookDelay = 4f;
        #endregion

        #region ##Function

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Background sprites are created in order bg, bgCoins, bgJeans, with bgCoins and
            // bgJeans given depth arguments 20 and 60.
            bg = gameObject.AddUISprite("bg", LayerType.Background, "bg_homepage1");
            bgCoins = gameObject.AddUISprite("bgCoins", LayerType.Background, "bg_homepage2", 20);
            bgJeans = gameObject.AddUISprite("bgJeans", LayerType.Background, "bg_homepage5", 60);
            // With a bottom pivot, the local position set next places the sprite's bottom edge
            // rather than its centre at y = -400.
            bgJeans.pivot = UIWidget.Pivot.Bottom;
            bgJeans.transform.localPosition = new Vector3(0, -400);
             
            // The currency element must be initialized right after it is added, as each child
            // element here is.
            homeGoldContainerEle = gameObject.AddGo("homeGoldContainerEle").AddComponent<HomeGoldContainerEle>();
            homeGoldContainerEle.Initialize();

            bgTitle = gameObject.AddUISprite("bgTitle", LayerType.MenuScreen, "bg_homepage3", 60, new Vector3(0, 0));
            // This is the start point of the title; Show resets the title to it before every
            // entrance tween.
            bgTitle.transform.localPosition = bgTitle_Position;

            // Each character element is added, initialized with its own name and numeric argument,
            // then placed at its rest position; Show later moves it down and tweens it back.
            roundyEle_Boy = gameObject.AddGo("roundyEle_Boy").AddComponent<StepRoundyEle>();
            roundyEle_Boy.Initialize("Roundy_Boy", 41);
            roundyEle_Boy.transform.localPosition = roundyEle_BoyPosition;
            roundyEle_Girl = gameObject.AddGo("roundyEle_Girl").AddComponent<StepRoundyEle>();
            roundyEle_Girl.Initialize("Roundy_Girl", 40);
            roundyEle_Girl.transform.localPosition = roundyEle_GirlPosition;

            // Buttons are children of bg rather than of the page, so they move and hide with the
            // background sprite.
            btnFreeGame = bg.gameObject.AddGo("btnFreeGame").AddComponent<ButtonEle>();
            btnFreeGame.Initialize(80, new Vector2(199.5f, 358f), Res.SpriteGet(LayerType.MenuScreen, "btn_free"), Res.SpriteGet(LayerType.MenuScreen, "btn_free_off"));
            btnFreeGame.OnRelease += OnFreeGameRelease;

            btnRate = bg.gameObject.AddGo("btnRate").AddComponent<ButtonEle>();
            btnRate.Initialize(80, new Vector2(-21, 207), Res.SpriteGet(LayerType.MenuScreen, "btn_rateus"), Res.SpriteGet(LayerType.MenuScreen, "btn_rateus_on"));
            btnRate.OnRelease += OnRateRelease;
            btnRate.gameObject.AddComponent<ShakeEff>();

            btnMore = bg.gameObject.AddGo("btnMore").AddComponent<ButtonEle>();
            btnMore.Initialize(80, new Vector2(-67, 136), Res.SpriteGet(LayerType.MenuScreen, "btn_moregame"), Res.SpriteGet(LayerType.MenuScreen, "btn_moregame_on"));
            btnMore.transform.localScale = new Vector3(1, 1, 1);
            btnMore.OnRelease += OnMoreRelease;
            btnMore.gameObject.AddComponent<ShakeEff>();


            btnPlay = bg.gameObject.AddGo("btnPlay").AddComponent<ButtonEle>();
            btnPlay.Initialize(80, btnPlayPosition, Res.SpriteGet(LayerType.MenuScreen, "btn_start"), Res.SpriteGet(LayerType.MenuScreen, "btn_start_on"));
            btnPlay.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            btnPlay.OnRelease += OnPlayRelease;


            btnContinue = bg.gameObject.AddGo("btnContinue").AddComponent<ButtonEle>();
            btnContinue.Initialize(80, btnContinuePosition, Res.SpriteGet(LayerType.MenuScreen, "btn_continue"), Res.SpriteGet(LayerType.MenuScreen, "btn_continue_on"));
            btnContinue.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            btnContinue.OnRelease += OnContinueRelease;


            btnScoreloop = bg.gameObject.AddGo("btnScoreloop").AddComponent<ButtonEle>();
            btnScoreloop.Initialize(80, new Vector2(-171, -273), Res.SpriteGet(LayerType.MenuScreen, "btn_leaderboard"), Res.SpriteGet(LayerType.MenuScreen, "btn_leaderboard_on"));
            btnScoreloop.OnRelease += OnScoreloopRelease;

            btnAchievement = bg.gameObject.AddGo("btnAchievement").AddComponent<ButtonEle>();
            btnAchievement.Initialize(80, new Vector2(-58, -273), Res.SpriteGet(LayerType.MenuScreen, "btn_achievement"), Res.SpriteGet(LayerType.MenuScreen, "btn_achievement_on"));
            btnAchievement.OnRelease += OnAchievementRelease;

            btnSetting = bg.gameObject.AddGo("btnSetting").AddComponent<ButtonEle>();
            // The four bottom buttons share y = -273 and sit symmetrically at x = -171, -58, 58
            // and 171.
            btnSetting.Initialize(80, new Vector2(58, -273), Res.SpriteGet(LayerType.MenuScreen, "btn_seting"), Res.SpriteGet(LayerType.MenuScreen, "btn_seting_on"));
            btnSetting.OnRelease += OnSettingRelease;

            btnShop = bg.gameObject.AddGo("btnShop").AddComponent<ButtonEle>();
            btnShop.Initialize(80, new Vector2(171, -273), Res.SpriteGet(LayerType.MenuScreen, "btn_shoping"), Res.SpriteGet(LayerType.MenuScreen, "btn_shoping_on"));
            btnShop.OnRelease += OnShopRelease;

            btnFacebook = bg.gameObject.AddGo("btnFacebook").AddComponent<ButtonEle>();
            btnFacebook.Initialize(80, btnFacebookPosition, Res.SpriteGet(LayerType.MenuScreen, "btn_f"), Res.SpriteGet(LayerType.MenuScreen, "btn_f_on"));
            btnFacebook.transform.localScale = new Vector3(1f, 1f, 1f);
            btnFacebook.OnRelease += OnFacebookRelease;

            // Initial visibility comes only from the stored login flag; FacebookRefresh corrects
            // it every frame afterwards.
            if (!CommonSetting.Instance.IsFacebookLogined)//登录
            {
                btnFacebook.gameObject.SetActive(true);
            }
            else
            {
                btnFacebook.gameObject.SetActive(false);
            }
            AdHub.ShowBanner();
        }

        /// <summary>
        /// 显示界面
        /// </summary>
        /// <param name="dispaly"></param>
        public override void Show(bool dispaly)
        {

            // The base call must come first: hiding the previous page calls DOTween.KillAll, which
            // would cancel the tweens started below if they already existed.
            base.Show(dispaly);
            if (dispaly)
            {
                // With a saved game, Play and Continue sit side by side at x = -90 and 90.
                if (GameData.Instance.IsContinue)
                {
                    btnPlay.gameObject.SetActive(true);
                    btnPlay.transform.localPosition = btnPlayPosition;

                    btnContinue.gameObject.SetActive(true);
                    btnContinue.transform.localPosition = btnContinuePosition;
                }
                else
                {
                    btnPlay.gameObject.SetActive(true);
                    // Without a saved game, Play is centred at x = 0 and keeps y = -130, and
                    // Continue is hidden.
                    btnPlay.transform.localPosition = new Vector3(0, btnPlayPosition.y, 0);

                    btnContinue.gameObject.SetActive(false);
                    btnContinue.transform.localPosition = btnContinuePosition;
                }

                //播放背景音乐
                if ((CommonSetting.Instance.IsMusic) && (!GameRoot.Instance.BgMusic.isPlaying))
                {
                    // Music starts only if it is enabled and nothing is playing, so a track that
                    // is already running is not restarted.
                    GameRoot.Instance.BgMusic.clip = GameRoot.Instance.BgClipMain;
                    GameRoot.Instance.BgMusic.loop = true;
                    GameRoot.Instance.BgMusic.Play();
                }

                //评分
                if ((CommonSetting.Instance.LaunchCount >= 5) && (!CommonSetting.Instance.IsRateScreenShow))
                {
                    // The rate popup opens from the fifth launch onwards, until its shown flag is
                    // set.
                    RatePop.Instance.Show(true);
                }

                //title
                bgTitle.transform.localPosition = bgTitle_Position;
                // Three staggered moves run one after another: at 1.0s the title moves to (52,209)
                // over 0.2s, at 1.2s to (-2,271) over 0.2s (ending at 1.4s), and at 1.56s it
                // settles at (-2,251) over 0.6s.
                bgTitle.transform.DOLocalMove(new Vector3(52, 209, 0), 0.2f).SetDelay(1f);
                bgTitle.transform.DOLocalMove(new Vector3(-2, 271, 0), 0.2f).SetDelay(1.2f);
                bgTitle.transform.DOLocalMove(new Vector3(-2, 251, 0), 0.6f).SetDelay(1.56f);

                //小人
                roundyEle_Boy.transform.localPosition = roundyEle_BoyPosition + new Vector3(0, -300);
                // The boy starts 300 below rest (y = -275), rises to 25+16 = 41 from 2.1s to 2.4s,
                // then drops to 25 in 0.06s.
                roundyEle_Boy.transform.DOLocalMoveY(roundyEle_BoyPosition.y + 16, 0.3f).SetDelay(2.1f);
                roundyEle_Boy.transform.DOLocalMoveY(roundyEle_BoyPosition.y, 0.06f).SetDelay(2.4f);
                roundyEle_Girl.transform.localPosition = roundyEle_GirlPosition + new Vector3(0, -300);
                // The girl starts at -328, rises to -12 from 2.1s to 2.3s, then drops back to -28.
                roundyEle_Girl.transform.DOLocalMoveY(roundyEle_GirlPosition.y + 16, 0.2f).SetDelay(2.1f);
                roundyEle_Girl.transform.DOLocalMoveY(roundyEle_GirlPosition.y, 0.06f).SetDelay(2.3f);
                if (!CommonSetting.Instance.IsShowHelpScreen)
                {
                    // The flag is set before the popup opens, so the help popup appears only while
                    // the stored flag is still false.
                    CommonSetting.Instance.IsShowHelpScreen = true;
                    HelpPop.Instance.Show(true);
                }
            }
            else
            {
            }
        }

        private void OnFreeGameRelease(GameObject go)
        {
            WebViewPop.Instance.Show(true);
        }

        private void OnRateRelease(GameObject go)
        {
            RatePop.Instance.Show(true);
        }

        private void OnMoreRelease(GameObject go)
        {
            // Shrinks the released button to 0.8 scale before the external page is opened.
            go.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            Application.OpenURL( "http://www.games-studio.example/moregames/index.html");
        }

        private void OnMailRelease(GameObject go)
        {
            // The subject joins the OS name and device id, with spaces replaced by dots, an empty
            // field, and GameConfig.Version, giving the form GameApp.<os>.support:<id>--<version>.
            string emailSubject = string.Format("GameApp.{0}.support:{1}-{2}-{3}",
                        SystemInfo.operatingSystem.Replace(" ", "."),
                        SystemInfo.deviceUniqueIdentifier.Replace(" ", "."),
                        string.Empty,
                        GameConfig.Version);

            Application.OpenURL(string.Format("mailto:support@games-studio.example?subject={0}&body={1}",
                        emailSubject,
                        string.Empty));
        }

        private void OnPlayRelease(GameObject go)
        {
            
            // With a saved game, starting anew first goes through the restart popup; otherwise the
            // game page opens directly.
            if (GameData.Instance.IsContinue)
            {
                ReStartPop.Instance.Show(false);
                // Confirming the restart popup runs ReStartGameOk.
                ReStartPop.Instance.OkAction = ReStartGameOk;
            }
            else
            {
                GamePage.Instance.Show(true);
            }

        }

        public void ReStartGameOk()
        {
            // The continue flag is cleared before the game page opens.
            GameData.Instance.IsContinue = false;
            GamePage.Instance.Show(true);
        }

        private void OnContinueRelease(GameObject go)
        {
            // StepPop is a shared singleton, so any callback left from an earlier use is cleared
            // before it is shown for Continue.
            StepPop.Instance.CompleteAction = null;
            StepPop.Instance.Show_Type(true, "Continue");
        }

        private void OnFacebookRelease(GameObject go)
        {
            // With no network, the shared tips popup is shown and its texts and confirm action are
            // set for this case.
            if (Application.internetReachability == NetworkReachability.NotReachable)//检查网络状态
            {
                TipsPop.Instance.Show(false);
                TipsPop.Instance.titleLabel.text = "Unable to connect :-/";
                TipsPop.Instance.contentLabel.text = "Your device isn't connecting to network.";
                TipsPop.Instance.btnConfirmLabel.text = "Close";
                TipsPop.Instance.ConfirmAction = OnFacebookBadNetworkConfirm;
            }
            else
            {
                // A login is started only if none is already in progress.
                if (!Social.IsSocialLogging)
                {
                    // Disabling the button component blocks further presses; FacebookRefresh
                    // re-enables it once Social.IsSocialLogging is false.
                    btnFacebook.enabled = false;

                    Social.Login(Soomla.Profile.Provider.FACEBOOK.ToString());
                    CommonSetting.Instance.IsFacebookLogined = false;
                }
            }
        }

        private void OnFacebookBadNetworkConfirm()
        {

        }

        private void OnScoreloopRelease(GameObject go)
        {
            LeaderboardPop.Instance.Show(true);
        }

        private void OnAchievementRelease(GameObject go)
        {
            AchievementListPop.Instance.Show(true);
        }

        private void OnSettingRelease(GameObject go)
        {
            SettingPop.Instance.Show(true);
        }
        private void OnShopRelease(GameObject go)
        {
            StorePop.Instance.Show(true);
        }

        /// <summary>
        /// 脸书刷新
        /// </summary>
        public void FacebookRefresh()
        {
            // The countdown starts at 4 and drops by the frame time, so the button can reappear
            // only after about 4s of frames.
            if (FacebookRefreshDelay > 0)
            {
                FacebookRefreshDelay -= Time.deltaTime;
            }
            // When logged on, the stored flag is set to true and the button stays hidden,
            // regardless of the countdown.
            if (Social.IsSocialLogon)
            {
                if (!CommonSetting.Instance.IsFacebookLogined)//登录
                {
                    CommonSetting.Instance.IsFacebookLogined = true;
                }
                btnFacebook.gameObject.SetActive(false);
            }
            else
            {
                if (FacebookRefreshDelay <= 0)
                {
                    btnFacebook.gameObject.SetActive(true);
                }
                // While a login is running, the button stays visible but its component is
                // disabled.
                btnFacebook.enabled = !Social.IsSocialLogging;
            }

        }

        private void OnBackRelease(GameObject go)
        {
            // Same guard as the Escape key in Update: the quit popup opens only while the UI layer
            // is current.
            if ((GameRoot.Instance != null) && (GameRoot.Instance.CurLayer == LayerType.UI))
            {
                QuitPop.Instance.Show(true);
            }
        }
        #endregion

        #region ##UnityAPI
        /// <summary>
        /// Runs the base update, then the Facebook polling, then the Escape check, each frame while
        /// the page is active.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            FacebookRefresh();
            // Escape opens the quit popup only when GameRoot exists and its current layer is UI.
            if (Input.GetKeyDown(KeyCode.Escape) && (GameRoot.Instance != null) && (GameRoot.Instance.CurLayer == LayerType.UI))
            {
                QuitPop.Instance.Show(true);
            }
        }
        #endregion
    }

}
