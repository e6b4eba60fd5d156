/*
 * Shows a level-start banner that drops in from above, bounces, holds briefly and slides back out
 * without any input. While it is up, the current game page is disabled, and it is re-enabled when
 * the banner leaves. Instance builds the popup once under the first UIRoot. Show runs three
 * chained moves whose last one calls ShowComplete, which calls Close. Close holds for 1.2 s and
 * then slides the panel out, and CloseComplete does the base close, re-enables the page, runs
 * CompleteAction and kills any tween left on the panel.
 */
using DG.Tweening;
using System;
using UnityEngine;

using Assets.Scripts.Component.Page;
using Assets.Scripts.Component.Element;
using Assets.Scripts.Util;
using Assets.Scripts.Data;

namespace Assets.Scripts.Component.Popup
{
    public class LevelPop : Pop
    {
        private static LevelPop _instance;

        /// <summary>
        /// Resting spot of the panel; the panel itself is created at y 700, off the top, so the
        /// first Show slides it in.
        /// </summary>
        private Vector3 bgPosition;

        private UI2DSprite bg;

        private UI2DSprite bgLL;

        private UI2DSprite bgLR;
        
        /// <summary>
        /// Format string: {0} takes the level number and {1} the target score.
        /// </summary>
        private string content;
        private UILabel contentUILabel;

        /// <summary>
        /// Run at the end of CloseComplete when it is not null, after the page has been re-enabled.
        /// </summary>
        public Action CompleteAction;




        public LevelPop()
        {

        }

        public static LevelPop Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }

                // Built on first access under UIRoot.list[0], so at least one UIRoot must exist;
                // Initialize runs before the instance is returned, so Show can rely on bg and the
                // label.
                _instance = UIRoot.list[0].gameObject.AddGo("LevelPop", "POP").AddComponent<LevelPop>();
                _instance.Initialize();
                return _instance;
            }
        }

        /// <summary>
        /// 初始化。
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Full-screen mask, 70% black, at depth 0 behind the panel, sized to the root's manual
            // width and height.
            var bgMask = this.gameObject.AddUISprite("bgMask", "TRoot", "white10_10", 0, new Vector2(0f, 0f), new Vector4(2f, 2f, 2f, 2f), new Vector2(UIRoot.list[0].manualWidth, UIRoot.list[0].manualHeight));
            bgMask.color = new Color(0f, 0f, 0f, 0.7f);

            bgPosition = new Vector3(0f, 80.9f, 0f);
            bg = this.gameObject.AddUISprite("bg", "Background", "tanchukuang", 1, new Vector3(0f, 700f, 0f));

            // Thin bars 10x400 with a bottom pivot; scaling x by 0.2 leaves them 2 units wide.
            // This one sits at (-125.9, 80.8) and the right bar at (114.05, 80.8).
            bgLL = bg.gameObject.AddUISprite("bgLL", "TRoot", "white10_10", 2, new Vector2(0f, 0f), new Vector4(2f, 2f, 2f, 2f), new Vector2(10f, 400f));
            bgLL.pivot = UIWidget.Pivot.Bottom;
            bgLL.transform.localScale = new Vector3(0.2f,1f,1f);
            bgLL.transform.localPosition = new Vector3(-120-5.9f,270-189.2f,0f);

            bgLR = bg.gameObject.AddUISprite("bgLR", "TRoot", "white10_10", 2, new Vector2(0f, 0f), new Vector4(2f, 2f, 2f, 2f), new Vector2(10f, 400f));
            bgLR.pivot = UIWidget.Pivot.Bottom;
            bgLR.transform.localScale = new Vector3(0.2f, 1f, 1f);
            bgLR.transform.localPosition = new Vector3(125f-10.95f,270-189.2f,0f);

            content = "Level {0}\r\nTarget Score\r\nis {1}";
            contentUILabel = bg.gameObject.AddTTLabel("contentUILabel", Res.Arial, 36f,
   new Vector2(0,  0), 12, UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic, UIWidget.Pivot.Center);

            contentUILabel.spacingY = 1; contentUILabel.spacingX = 1;

            contentUILabel.color =new Color(1,1,1);

            contentUILabel.fontStyle = FontStyle.Bold;

            // Placeholder text until Show fills in the real level and score.
            contentUILabel.text = string.Format(content,"1", "1000");
            contentUILabel.transform.localPosition = new Vector3(-5.4f, 317-317-0.1f,0 );
        }

        public override void Show(bool autoClose)
        {
            base.Show(autoClose);

            bg.transform.localPosition = new Vector3( 0f, 700f, 0f );
            // Three 0.22 s moves whose delays equal the time already spent, so they run in
            // sequence: down to -59.1, up to 120.9, then settling at 80.9 after 0.66 s.
            bg.transform.DOLocalMoveY( bgPosition.y - 140f, 0.22f);
            bg.transform.DOLocalMoveY(bgPosition.y + 40f, 0.22f).SetDelay(0.22f);
            bg.transform.DOLocalMoveY(bgPosition.y , 0.22f).SetDelay(0.44f).OnComplete(ShowComplete);

            // The page is disabled so it does not run its per-frame work while the banner is up.
            if (BaseGamePage.Current != null)
            {
                BaseGamePage.Current.enabled = false;
            }

            // Refreshed on every Show from the current GameData level and GameConfig.levelScore.
            contentUILabel.text = string.Format(content, GameData.Instance.level.ToString(), GameConfig.levelScore.ToString());
        }

        /// <summary>
        /// 开始动画回调。
        /// </summary>
        public void ShowComplete()
        {
            // Closing is chained to the end of the entrance, so the banner dismisses itself.
            Close();
        }

        public override void Close()
        {
            // The base close is deferred: the popup stays in PopList and active through the 1.2 s
            // hold and the 0.36 s exit, until CloseComplete runs.
            bg.transform.DOLocalMoveY(700f, 0.36f ).OnComplete(CloseComplete).SetDelay(1.2f);
        }

        /// <summary>
        /// 回调。
        /// </summary>
        public void CloseComplete()
        {
            base.Close();

            if (BaseGamePage.Current != null)
            {
                BaseGamePage.Current.enabled = true;  
            }

            if (CompleteAction != null)
            {
                CompleteAction();
            }

            // Killing the tweens matters when Escape calls CloseComplete directly, because the
            // pending exit tween would otherwise still run and call CloseComplete again.
            bg.transform.DOKill();
        }

        /// <summary>
        /// 更新。
        /// </summary>
        protected override void Update()
        {
            base.Update();

            // base.Update has already called Close if this is the current pop, which starts the
            // delayed exit. CloseComplete then hides the popup at once, and its DOKill drops that
            // exit tween.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CloseComplete();
            }
        }
    }
}
