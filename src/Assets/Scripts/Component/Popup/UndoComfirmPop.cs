/*
 * Shows a single confirmation dialog, created on first use, that asks whether to spend Cost coins
 * on an undo. Show refreshes the cost and the current coin total and drops the dialog in from
 * above with a short bounce. Close slides it back up and only then runs the base close. The OK
 * button starts that slide and runs OkAction, while Cancel only slides the dialog away.
 */
using UnityEngine;
using Assets.Scripts.Data;
using Assets.Scripts.Util;
using Assets.Scripts.Component.Element;
using System;
using DG.Tweening;

namespace Assets.Scripts.Component.Popup
{
    public class UndoComfirmPop : Pop
    {

        private static UndoComfirmPop _instance;

        /// <summary>
        /// Coins shown as the price. Set it before Show, which copies it into the label on every
        /// opening.
        /// </summary>
        public int Cost;

        /// <summary>
        /// Resting position of the dialog. Show's tweens end here and use it to compute the
        /// overshoot.
        /// </summary>
        Vector3 bgPosition;

        UI2DSprite bg;

        UI2DSprite bgL;

        UILabel contentUILabel1;

        UILabel contentUILabel2;

        UILabel contentUILabel3;

        UILabel contentCostUILabel;

        public Action OkAction;

        public UndoComfirmPop()
        {

        }

        /// <summary>
        /// First access builds the popup under the first UIRoot on the POP layer and runs
        /// Initialize once.
        /// </summary>
        public static UndoComfirmPop Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }

                _instance = UIRoot.list[0].gameObject.AddGo("UndoComfirmPop", "POP").AddComponent<UndoComfirmPop>();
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
            // Full-screen mask in 70% black, sized to the UIRoot's manual width and height. It has
            // no click trigger of its own.
            var bgMask = this.gameObject.AddUISprite("bgMask", "TRoot", "white10_10", 0, new Vector2(0, 0),
                new Vector4(2, 2, 2, 2), new Vector2(UIRoot.list[0].manualWidth, UIRoot.list[0].manualHeight), false);
            bgMask.color = new Color(0f, 0f, 0f, 0.7f);

            bgPosition = new Vector3(0f, 41f, 0f);

            bg = this.gameObject.AddUISprite("bg", "Background", "bg_undo", 1, new Vector2(0, 0), false);

            // A sliced 10×400 white sprite scaled to 0.2 in x, so it spans 2 by 400 units. Its
            // bottom pivot makes it extend upward from y 168.
            bgL = bg.gameObject.AddUISprite("bgL", "TRoot", "white10_10", 2, new Vector2(0, 0), new Vector4(2, 2, 2, 2), new Vector2(10, 400), false);
            bgL.pivot = UIWidget.Pivot.Bottom;
            bgL.transform.localScale = new Vector3(0.2f, 1f, 1f);
            bgL.transform.localPosition = new Vector3(-2f, 168F, 0f);

            contentCostUILabel = bg.AddTTLabel("contentCostUILabel", Res.Arial, 22, new Vector2(0, 0), 12,
                UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic, UIWidget.Pivot.Left);
            contentCostUILabel.spacingY = 2;
            contentCostUILabel.spacingX = 2;
            contentCostUILabel.color = new Color(1f, 0.627451f, 0.141176f);
            contentCostUILabel.fontStyle = FontStyle.Bold;
            // Holds whatever Cost is during Initialize; Show overwrites it on every opening.
            contentCostUILabel.text = this.Cost.ToString();
            contentCostUILabel.transform.localPosition = new Vector3(-12.3f, 5.9f, 0f);

            contentUILabel1 = bg.AddTTLabel("contentUILabel1", Res.Arial, 22, new Vector2(0, 0), 12,
                UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic, UIWidget.Pivot.Left);
            contentUILabel1.spacingY = 2;
            contentUILabel1.spacingX = 2;
            contentUILabel1.color = new Color(1f, 1f,1f);
            contentUILabel1.fontStyle = FontStyle.Bold;
            contentUILabel1.text = "Do you want to undo\r\nyour last clear?";
            contentUILabel1.transform.localPosition = new Vector3(-123.4f, 51.2f, 0f);

            contentUILabel2 = bg.AddTTLabel("contentUILabel2", Res.Arial, 22, new Vector2(0, 0), 12,
              UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic, UIWidget.Pivot.Left);
            contentUILabel2.spacingY = 2;
            contentUILabel2.spacingX = 2;
            contentUILabel2.color = new Color(1f, 1f, 1f);
            contentUILabel2.fontStyle = FontStyle.Bold;
            contentUILabel2.text = "Cost";
            contentUILabel2.transform.localPosition = new Vector3(-89.3f, 7.4f, 0f);

            contentUILabel3 = bg.AddTTLabel("contentUILabel3", Res.Arial, 22, new Vector2(0, 0), 12,
              UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic, UIWidget.Pivot.Left);
            contentUILabel3.spacingY = 2;
            contentUILabel3.spacingX = 2;
            contentUILabel3.color = new Color(1f, 1f, 1f);
            contentUILabel3.fontStyle = FontStyle.Bold;
            contentUILabel3.text = "Total coins ";
            contentUILabel3.transform.localPosition = new Vector3(-122.9f, -32.3f, 0f);

            var cancelBtn = bg.gameObject.AddGo("btnCancel").AddComponent<ButtonEle>();
            cancelBtn.Initialize(2, new Vector2(-77.8f, -101.6f), Res.SpriteGet("GameScreen", "btn_cancel"),
                Res.SpriteGet("GameScreen", "btn_cancel_on"), null, true);
            cancelBtn.OnRelease += OnCancelRelease;

            var okBtn = bg.gameObject.AddGo("btnOk").AddComponent<ButtonEle>();
            okBtn.Initialize(2, new Vector2(77.8f, -101.6f), Res.SpriteGet("GameScreen", "btn_ok"),
                Res.SpriteGet("GameScreen", "btn_ok_on"), null, true);
            okBtn.OnRelease += OnOkRelease;

        }

        public override void Show(bool autoClose = true)
        {
            base.Show(autoClose);
            this.contentCostUILabel.text = this.Cost.ToString();
            this.contentUILabel3.text = "Total coins " + PlayerData.Instance.Coins;

            // Starts at y 700 and moves in three 0.2 s steps chained by delays: first to 41 - 80 =
            // -39, then up to 51, then settling at 41.
            bg.transform.localPosition = new Vector3(0f, 700f, 0f);
            bg.transform.DOLocalMoveY(bgPosition.y - 80f, 0.2f);
            bg.transform.DOLocalMoveY(bgPosition.y + 10f, 0.2f).SetDelay(0.2f);
            bg.transform.DOLocalMoveY(bgPosition.y, 0.2f).SetDelay(0.4f);
        }

        /// <summary>
        /// Does not close at once. The dialog slides back to y 700 in 0.2 s, and CloseComplete runs
        /// the base close when that tween completes.
        /// </summary>
        public override void Close()
        {
            bg.transform.DOLocalMoveY(700, 0.2f).OnComplete(CloseComplete);
        }

        public void CloseComplete()
        {
            base.Close();
        }

        void OnCancelRelease(GameObject go)
        {
            this.Close();
        }

        /// <summary>
        /// OkAction runs right after the slide-out starts, before CloseComplete has closed the
        /// popup. OkAction is never cleared, so it stays set for later openings.
        /// </summary>
        void OnOkRelease(GameObject go)
        {
            this.Close();
            if(OkAction != null)
            {
                OkAction();
            }
        }


        protected override void Update()
        {
            base.Update();
        }


    }
}
