/*
 * Shows a single "achievement unlocked" popup: a dimmed full-screen mask, a framed card with an
 * icon, a spinning glow behind the icon, a title, a description and a close button. Instance
 * builds the popup once under the first UIRoot. Each Show pops the card in with a DOTween scale,
 * reads AchievementData.Instance.achievementType to pick the icon and texts, starts a five-second
 * spin of the glow and may play a sound. Update drives the spin, hides the glow once the countdown
 * runs out and closes on Escape. Close shrinks the card first; only then does CloseComplete close
 * the base popup and fire CompleteAction.
 */
using Assets.Scripts.Component.Element;
using Assets.Scripts.Component.Popup;
using Assets.Scripts.Data;
using Assets.Scripts.Util;
using DG.Tweening;
using Soomla.Profile;
using UnityEngine;

namespace Assets.Scripts.Component.Page
{
    public class AchievementPop : Pop
    {
        private static AchievementPop _instance;
        /// <summary>
        /// Panel raised 60 above the popup's own base depth and render queue; the mask, card, icon
        /// and labels all live under it.
        /// </summary>
        private UIPanel bgTopPanel;

        /// <summary>
        /// 背景(底座)
        /// </summary>
        private Vector3 bgPosition;
        private UI2DSprite bg;

        /// <summary>
        /// 图标
        /// </summary>
        public UI2DSprite icon2DSprite;

        /// <summary>
        /// Seconds of glow rotation left. Show sets it to 5, and Update counts it down and hides
        /// the glow once it reaches zero or below.
        /// </summary>
        public float rotateDelay = 0;
        public UI2DSprite rotate2DSprite;

        /// <summary>
        /// 标题
        /// </summary>
        private UILabel titleLabel;
        /// <summary>
        /// 内容
        /// </summary>
        private UILabel contentLabel;

        //关闭按钮
        private ButtonEle btnClose;
        /// <summary>
        /// Optional callback, run after the closing animation finishes and the base Pop has closed.
        /// It stays assigned across shows until it is replaced.
        /// </summary>
        public System.Action CompleteAction;

        /// <summary>
        /// Lazily creates and initialises the popup under UIRoot.list[0] on the first read; later
        /// reads return the cached instance.
        /// </summary>
        public static AchievementPop Instance
        {
            get
            {
                if (_instance != null) return _instance;
                _instance = UIRoot.list[0].gameObject.AddGo("AchievementPop", "POP").AddComponent<AchievementPop>();
                _instance.Initialize();
                return _instance;
            }
        }


        public override void Initialize()
        {
            base.Initialize();

            bgTopPanel = gameObject.AddGo("bgTopPanel").AddComponent<UIPanel>();
            bgTopPanel.renderQueue = UIPanel.RenderQueue.StartAt;
            bgTopPanel.startingRenderQueue = Panel.startingRenderQueue + 60;
            bgTopPanel.depth = Panel.depth + 60;

            //底图
            UI2DSprite bgMask = bgTopPanel.gameObject.AddUISprite("bgMask", "TRoot", "white10_10", 10, new Vector2(0, 0), new Vector4(2, 2, 2, 2), new Vector2(UIRoot.list[0].manualWidth, UIRoot.list[0].manualHeight));
            bgMask.color = new Color(0, 0, 0, 0.7f);

            //添加点击事件
            bgMask.AddClickTrigger(new EventDelegate());

            //主界面背景
            this.bgPosition = new Vector3(0, 41, 0);
            this.bg = bgTopPanel.gameObject.AddUISprite("bg", "Background", "kuang", 11, new Vector2(0, 0));

            ////关闭按钮
            btnClose = this.bg.gameObject.AddGo("btnCancel").AddComponent<ButtonEle>();
            // The close button is offset up and to the right of the card's centre, at depth 200.
            // That places it above the icon (160), the glow (140) and the card (11).
            btnClose.Initialize(200, new Vector2(174.8f, 167.1f), Res.SpriteGet("Achievement", "btn_close"));
            btnClose.OnRelease += OnCloseRelease;

            //图标
            icon2DSprite = bg.gameObject.AddUISprite("icon2DSprite", "Achievement", "achievement9", 160, new Vector2(0, 150.5f));

            //转光图标
            this.rotate2DSprite = icon2DSprite.gameObject.AddUISprite("rotate2DSprite", Res.SpriteGet("GameScreen", "rotate"), 140, new Vector2(0, 0));

            //标题
            this.titleLabel = bg.gameObject.AddTTLabel("contentUILabel", Res.Arial, 40, new Vector2(0, 18.4f), 12, UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic, UIWidget.Pivot.Center);
            titleLabel.spacingY = 2;
            titleLabel.spacingX = 2;
            titleLabel.color = new Color(1, 160 / 255f, 36 / 255f);
            titleLabel.fontStyle = FontStyle.Bold;
            // Placeholder text; Show replaces both labels for every achievement type its switch
            // handles.
            titleLabel.text = "I Regret it!";
            titleLabel.gameObject.transform.localPosition = new Vector3(0, 18.4f, 0);

            //信息
            this.contentLabel = bg.gameObject.AddTTLabel("contentUILabel", Res.Arial, 26, new Vector2(0, -48.5f), 12, UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic, UIWidget.Pivot.Center);
            contentLabel.spacingY = 10;
            contentLabel.spacingX = 1;
            contentLabel.color = new Color(1, 1, 1);
            contentLabel.fontStyle = FontStyle.Bold;
            contentLabel.text = "Use An Undo";
            contentLabel.gameObject.transform.localPosition = new Vector3(0, -48.5f, 0);
        }


        /// <summary>
        /// The base Show runs first. The card is then reset to zero scale and tweened to full size
        /// over 0.2 seconds, so every open pops in from nothing, including after a close that left
        /// it shrunk.
        /// </summary>
        public override void Show(bool autoClose)
        {
            base.Show(autoClose);

            //动画
            bg.gameObject.transform.localScale = new Vector3(0, 0, 0);
            bg.gameObject.transform.DOScale(1, 0.2f);

            //初始化图标
            rotateDelay = 5;
            // Restarts the glow with five seconds of spin and reactivates its sprite, because
            // Update deactivates it when the previous countdown ends.
            this.rotate2DSprite.gameObject.SetActive(true);
            // Maps the current achievement type to its icon sprite, title and description. A type
            // that matches no case keeps whatever the previous show set. The \r\n sequences force
            // line breaks in the ResizeFreely labels.
            switch (AchievementData.Instance.achievementType)
            {
                case AchievementData.PASS_STAGE_1:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement1");
                    this.titleLabel.text = "Rookie Start";
                    this.contentLabel.text = "Pass the Level 1";
                    break;
                case AchievementData.PASS_STAGE_10:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement2");
                    this.titleLabel.text = "Noob Growing";
                    this.contentLabel.text = "Pass the Level 10";
                    break;
                case AchievementData.PASS_STAGE_30:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement3");
                    this.titleLabel.text = "Hero Growling";
                    this.contentLabel.text = "Pass the Level 30";
                    break;
                case AchievementData.PASS_STAGE_50:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement4");
                    this.titleLabel.text = "Welcome Back";
                    this.contentLabel.text = "Save the purple Roundy";
                    break;
                case AchievementData.PASS_STAGE_60:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement5");
                    this.titleLabel.text = "Reach the halo";
                    this.contentLabel.text = "Pass the Level 60";
                    break;
                case AchievementData.PASS_STAGE_80:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement6");
                    this.titleLabel.text = "Brave Hero";
                    this.contentLabel.text = "Pass the Level 80";
                    break;
                case AchievementData.PASS_STAGE_100:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement7");
                    this.titleLabel.text = "Happy Reunion";
                    this.contentLabel.text = "Save the white Roundy";
                    break;
                case AchievementData.Excellent_500:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement8");
                    this.titleLabel.text = "Excellent";
                    this.contentLabel.text = "Get Excellent\r\n500 times";
                    break;
                case AchievementData.Perfect_100:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement9");
                    this.titleLabel.text = "Perfect";
                    this.contentLabel.text = "Get Perfect\r\n100 times";
                    break;
                case AchievementData.Impossible_50:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement10");
                    this.titleLabel.text = "Impossible";
                    this.contentLabel.text = "Get Impossible\r\n50 times";
                    break;
                case AchievementData.OhMyGod_10:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement11");
                    this.titleLabel.text = "Oh My God!";
                    this.contentLabel.text = "Get Oh My God!\r\n10 times";
                    break;
                case AchievementData.OhMyGod_200:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement12");
                    this.titleLabel.text = "Unbelievable";
                    this.contentLabel.text = "Get Oh My God!\r\n200 times";
                    break;
                case AchievementData.CLEAR_ALL_1:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement13");
                    this.titleLabel.text = "Sweeper";
                    this.contentLabel.text = "Get total clear once";
                    break;
                case AchievementData.CLEAR_ALL_500:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement14");
                    this.titleLabel.text = "Professional\r\nSweeper";
                    this.contentLabel.text = "Get total clear 500 times";
                    break;
                case AchievementData.CLEAR_ALL_1000:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement15");
                    this.titleLabel.text = "Super Sweeper";
                    this.contentLabel.text = "Get total clear\r\n1000 times";
                    break;
                case AchievementData.UNDO_1:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement16");
                    this.titleLabel.text = "I Regret it!";
                    this.contentLabel.text = "Use an Undo";
                    break;
                case AchievementData.UNDO_100:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement17");
                    this.titleLabel.text = "Play Fast\r\nAnd Loose";
                    this.contentLabel.text = "Use Undo 100 times";
                    break;
                case AchievementData.COST_1:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement18");
                    this.titleLabel.text = "More Coins!";
                    this.contentLabel.text = "Buy coins once";
                    break;
                case AchievementData.SAVEME_1:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement19");
                    this.titleLabel.text = "SAVE ME!";
                    this.contentLabel.text = "Use Save Me once";
                    break;
                case AchievementData.SAVEME_100:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement20");
                    this.titleLabel.text = "Save Me\r\nSpecialist";
                    this.contentLabel.text = "Use Save Me 100 times";
                    break;
                case AchievementData.LEFT_1:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement21");
                    this.titleLabel.text = "Just a Bit More";
                    this.contentLabel.text = "1 block left when\r\nlevel up";
                    break;
                case AchievementData.PASS_IN_ONE_MINUTE:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement22");
                    this.titleLabel.text = "Quick Action";
                    this.contentLabel.text = "Level up within\r\n30 seconds";
                    break;
                case AchievementData.PASS_IN_HALF_MINUTE:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement23");
                    this.titleLabel.text = "Lightning\r\nAction";
                    this.contentLabel.text = "Level up within10 seconds";
                    break;
                case AchievementData.HAVE_10000_COIN:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement24");
                    this.titleLabel.text = "Zillionaire";
                    this.contentLabel.text = "Get 10000 coins\r\nin total";
                    break;
                case AchievementData.COMPLETE_100:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement25");
                    this.titleLabel.text = "Battle-scarred";
                    this.contentLabel.text = "Complete 100 games";
                    break;
                // The description's 10 hours equals 36000 seconds (10 × 3600), the figure in the
                // constant's name. Likewise, the next case's 50 hours is 180000 seconds.
                case AchievementData.COST_TIME_36000:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement26");
                    this.titleLabel.text = "Faithful Player";
                    this.contentLabel.text = "Game time accumulated\r\n10 hours";
                    break;
                case AchievementData.COST_TIME_180000:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement27");
                    this.titleLabel.text = "Super Player";
                    this.contentLabel.text = "Game time accumulated\r\n50 hours";
                    break;
                case AchievementData.LEVEL_TOP_10:
                    this.icon2DSprite.sprite2D = Res.SpriteGet("Achievement", "achievement28");
                    this.titleLabel.text = "Top 10";
                    this.contentLabel.text = "Ranked the top 10\r\nin leaderboard";
                    break;
            }

            // Plays only when the shared sound setting is on. PlayClipAtPoint spawns a temporary
            // audio source at the world origin, so this popup needs no AudioSource of its own.
            if (CommonSetting.Instance.IsSound)
                AudioSource.PlayClipAtPoint(Res.AudioClips["Achievement"], new Vector3(0, 0, 0));
        }


        /// <summary>
        /// Does not close at once. It shrinks the card to zero over 0.2 seconds and defers the real
        /// close to CloseComplete through the tween's OnComplete.
        /// </summary>
        public override void Close()
        {
            this.bg.gameObject.transform.DOScale(0, 0.2f).OnComplete(this.CloseComplete);
        }

        public void CloseComplete()
        {
            // Kills any tween still running on the card's transform, closes the base Pop, and only
            // then invokes CompleteAction, so the callback runs with the popup already closed.
            this.bg.gameObject.transform.DOKill();
            base.Close();
            if (CompleteAction != null)
            {
                CompleteAction();
            }
        }
        private void OnCloseRelease(GameObject go)
        {
            Close();
        }

        protected override void Update()
        {
            base.Update();
            // Escape, including the Android back key, starts the same animated close as the close
            // button.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                this.OnCloseRelease(null);
            }

            if (rotateDelay > 0)
            {
                rotateDelay -= Time.deltaTime;
                // Spins the glow at 0.6 × 360 = 216 degrees per second by decreasing its z angle,
                // scaled by deltaTime so the speed does not depend on frame rate. Over the five
                // seconds set by Show this comes to 1080 degrees, three full turns.
                rotate2DSprite.gameObject.transform.localEulerAngles -= 0.6f * new Vector3(0, 0, 360) * Time.deltaTime;
            }
            else
            {
                // Checking activeSelf means SetActive(false) is called once after the countdown
                // ends, not on every frame.
                if (this.rotate2DSprite.gameObject.activeSelf)
                    rotate2DSprite.gameObject.SetActive(false);
            }
        }
    }
}
