/*
 * Shows a single tip popup, created on first use, with a dimmed mask, a close button, a title, a
 * wrapping message and one action button; all texts come from Res.WordsGet. Callers set optional
 * callbacks around Show: ShowAction runs on opening, CloseAction runs when the close button closes
 * the popup, and ConfirmAction replaces the action button's default. Without ConfirmAction, the
 * action button opens the store popup and passes this popup's CloseAction and CoinRefreshAction on
 * to it.
 */
using DG.Tweening;
using UnityEngine;
using System;
using Assets.Scripts.Util;
using Assets.Scripts.Component.Element;

namespace Assets.Scripts.Component.Popup
{
    public class TipsPop : Pop
    {
        private static TipsPop _instance;

        GameObject Container;

        public UILabel titleLabel;
        public UILabel contentLabel;
        public ButtonEle btnStore;
        public UILabel btnConfirmLabel;

        public Action CoinRefreshAction;

        public Action ShowAction;
        public Action CloseAction;

        public Action ConfirmAction;

        public TipsPop()
        {

        }

        /// <summary>
        /// First access builds the popup under the first UIRoot on the POP layer and runs
        /// Initialize once.
        /// </summary>
        public static TipsPop Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }

                _instance = UIRoot.list[0].gameObject.AddGo("TipsPop", "POP").AddComponent<TipsPop>();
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
            Container = this.gameObject.AddGo("Container");

            // The mask covers the UIRoot's manual width and height in half-transparent black. Its
            // empty click trigger catches taps behind the dialog.
            var bgMask = Container.AddUISprite("bgMask", "TRoot", "white10_10", 0, new Vector2(0, 0),
                new Vector4(2, 2, 2, 2), new Vector2(UIRoot.list[0].manualWidth, UIRoot.list[0].manualHeight), false);
            bgMask.color = new Color(0f, 0f, 0f, 0.5f);
            bgMask.AddClickTrigger(new EventDelegate());

            var bg = Container.AddUISprite("bg", "TRoot", "nocoins", 0, new Vector2(0, 0), false);
            var closeGo = bg.gameObject.AddGo("Close");
            closeGo.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            closeGo.transform.localPosition = new Vector3(209, 116, 1);
            var closeBtn = closeGo.AddGo("btnClose").AddComponent<ButtonEle>();
            closeBtn.Initialize(2, new Vector2(0, 0), Res.SpriteGet("TRoot", "btn_close"),
                Res.SpriteGet("TRoot", "btn_close_on"), null, true);
            closeBtn.OnRelease += OnBtnCloseRelease;

            titleLabel = bg.AddTTLabel("titleLabel", Res.Arial, 30, new Vector2(0, 72), 100,
                UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic, UIWidget.Pivot.Center);
            titleLabel.fontStyle = FontStyle.Bold;
            titleLabel.pivot = UIWidget.Pivot.Center;
            titleLabel.color = new Color(1, 1, 1);

            titleLabel.spacingX = 2;
            titleLabel.spacingY = 4;
            titleLabel.text = Res.WordsGet("words_2", "Tips_Coin");


            contentLabel = bg.AddTTLabel("contentLabel", Res.Arial, 21, new Vector2(-199f, 10), 100,
                UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic, UIWidget.Pivot.Center);
            contentLabel.fontStyle = FontStyle.Bold;
            contentLabel.pivot = UIWidget.Pivot.Left;

            // Resize-height with a fixed width of 416 wraps the message inside the box and grows
            // it downward as needed. The left pivot at x -199 anchors the lines.
            contentLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
            contentLabel.width = 416;

            contentLabel.color = new Color(1, 1, 1);

            contentLabel.spacingX = 2;
            contentLabel.spacingY = 3;
            contentLabel.text = Res.WordsGet("words_2", "Tips_NotEnough");

            btnStore = bg.gameObject.AddGo("btnStore").AddComponent<ButtonEle>();
            btnStore.Initialize(2, new Vector2(0f, -70.6f), Res.SpriteGet("TRoot", "btn_buy"),
                null, null, true);
            btnStore.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
            btnStore.OnRelease += OnComfirmRelease;

            btnConfirmLabel = btnStore._backSprite.gameObject.AddTTLabel("btnBuyMoreLabel", Res.Arial, 30, new Vector2(0, -5), 100,
                UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic, UIWidget.Pivot.Center);
            btnConfirmLabel.fontStyle = FontStyle.Bold;
            btnConfirmLabel.pivot = UIWidget.Pivot.Center;
            btnConfirmLabel.color = new Color(1, 1, 1);

            btnConfirmLabel.spacingX = 2;
            btnConfirmLabel.spacingY = 4;
            btnConfirmLabel.text = Res.WordsGet("words_2", "Button_BuyMore");
        }

        public override void Show(bool autoClose = true)
        {
            base.Show(autoClose);
            // Raised by 2 after base.Show, so this popup draws above the position base.Show gave
            // it.
            this.Panel.startingRenderQueue += 2;
            this.Panel.depth += 2;
            // The texts are read again on each Show, so they follow whatever Res.WordsGet returns
            // at that moment.
            titleLabel.text = Res.WordsGet("words_2", "Tips_Coin");
            contentLabel.text = Res.WordsGet("words_2", "Tips_NotEnough");
            btnConfirmLabel.text = Res.WordsGet("words_2", "Button_BuyMore");
            if(ShowAction != null)
            {
                ShowAction();
            }
        }

        /// <summary>
        /// Closes, runs CloseAction, then clears all four callbacks so none carries over to the
        /// next opening.
        /// </summary>
        public override void Close()
        {
            base.Close();
            if (CloseAction != null)
            {
                CloseAction();
            }
            CoinRefreshAction = null;
            ShowAction = null;
            CloseAction = null;
            ConfirmAction = null;
        }

        void OnBtnCloseRelease(GameObject go)
        {
            this.Close();
        }
       
        private void OnComfirmRelease(GameObject go)
        {
            // Calls the base Close directly and skips this class's Close, so CloseAction does not
            // run here and no callback is cleared. That keeps CloseAction and CoinRefreshAction
            // available for the hand-off below.
            base.Close();
            if (ConfirmAction != null)
            {
                ConfirmAction();      
            }
            else
            {
               // StorePop.Show clears its BalanceChangedAction, so the callbacks are assigned only
               // after Show. Swapping these lines would lose CoinRefreshAction.
               Page.StorePop.Instance.Show(false);
                Page.StorePop.Instance.CloseAction = CloseAction;
                Page.StorePop.Instance.BalanceChangedAction = CoinRefreshAction;
            }
        }

        protected override void Update()
        {
            base.Update();
        }

    }
}
