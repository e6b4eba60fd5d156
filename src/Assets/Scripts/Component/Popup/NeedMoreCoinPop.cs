/*
 * Tells the player how many more coins are needed and offers cancel or ok. Show pops the panel in
 * by scaling it from 0 to 1, clears IsOk and formats the message from CoinsNeedMore. Cancel and
 * Escape shrink the panel back to 0, and CloseComplete then does the base close and runs OkAction
 * or CancelAction according to IsOk. Ok instead hides the popup at once through the base close,
 * which skips the shrink and both callbacks, and opens StorePop without closing other pops.
 */
using Assets.Scripts.Component.Element;
using Assets.Scripts.Component.Page;
using Assets.Scripts.Data;
using Assets.Scripts.Util;
using DG.Tweening;
using System;
using UnityEngine;

namespace Assets.Scripts.Component.Popup
{
    public class NeedMoreCoinPop : Pop
    {
        private static NeedMoreCoinPop _instance;

        private Vector3 bgPosition;

        private UI2DSprite bg;

        private UI2DSprite bgTitle;

        /// <summary>
        /// Set by the caller before Show; Show reads it to build the message.
        /// </summary>
        public int CoinsNeedMore;

        public string content;

        private UILabel contentUILabel;

        private ButtonEle btnCancel;

        private ButtonEle btnOk;

        /// <summary>
        /// Chooses which callback CloseComplete runs; Show resets it to false each time.
        /// </summary>
        public bool IsOk;

        public Action OkAction;

        public Action CancelAction;

        public NeedMoreCoinPop()
        {

        }

        public static NeedMoreCoinPop Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }

                _instance = UIRoot.list[0].gameObject.AddGo("NeedMoreCoinPop", "POP").AddComponent<NeedMoreCoinPop>();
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

            var bgMask = this.gameObject.AddUISprite("bgMask", "TRoot", "white10_10", 0, new Vector2(0f, 0f), new Vector4(2f, 2f, 2f, 2f), new Vector2(UIRoot.list[0].manualWidth, UIRoot.list[0].manualHeight));
            bgMask.color = new Color(0f, 0f, 0f, 0.7f);

            bgPosition = new Vector3(0f, 77f, 0f);
            // Placed directly at its resting position, because the entrance animates scale, not
            // position.
            bg = this.gameObject.AddUISprite("bg", "Background", "bg_needmorecoin", 1, bgPosition);

            bgTitle = bg.gameObject.AddUISprite("bgTitle", "GameScreen", "bg_biaoti", 1, new Vector2(0f, 124f));

            // {0} takes CoinsNeedMore.
            content = "You don't have enough\r\ncoins!\r\nNeed {0} coins more.";

            contentUILabel = bg.gameObject.AddTTLabel("contentUILabel", Res.Arial, 26f,
                 new Vector2(-200f, 108f + 113f), 12, UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic, UIWidget.Pivot.Left);



            contentUILabel.spacingY = 10; contentUILabel.spacingX = 1;

            contentUILabel.color = new Color(1, 1, 1);

            contentUILabel.fontStyle = FontStyle.Bold;

            // At Initialize this uses whatever CoinsNeedMore holds then; Show reformats the text
            // with the current value.
            contentUILabel.text = string.Format(content, this.CoinsNeedMore.ToString());
            // The label has a left pivot, so this position of (-153, -8) is its left edge within
            // the panel.
            contentUILabel.transform.localPosition = new Vector3(-200 + 47, 0 + 8 - 8 - 8, 0);

            btnCancel = bg.gameObject.AddGo("btnCancel", string.Empty).AddComponent<ButtonEle>();
            // Cancel sits left at x -76.9 and Ok right at x 70.1, both at y -151, each with a
            // normal and a pressed sprite.
            btnCancel.Initialize(2, new Vector2(-76.9f, -151f + 0f), Res.SpriteGet("GameScreen", "btn_cancel"), Res.SpriteGet("GameScreen", "btn_cancel_on"), null, true);
            btnCancel.OnRelease += this.OnCancelRelease;

            btnOk = bg.gameObject.AddGo("btnOk", string.Empty).AddComponent<ButtonEle>();
            btnOk.Initialize(2, new Vector2(70.1f, -151f + 0f), Res.SpriteGet("GameScreen", "btn_ok"), Res.SpriteGet("GameScreen", "btn_ok_on"), null, true);
            btnOk.OnRelease += this.OnOkRelease;
        }

        public override void Show(bool autoClose)
        {
            base.Show(autoClose);

            bg.transform.localScale = new Vector3(0f, 0f, 0f);
            bg.transform.DOScale(1f, 0.2f);

            IsOk = false;
            // Reformatted on every Show so a new CoinsNeedMore value appears.
            this.contentUILabel.text = string.Format(content, this.CoinsNeedMore.ToString());
        }

        public override void Close()
        {
            // The callbacks run only after the 0.2 s shrink completes.
            bg.transform.DOScale(0f, 0.2f).OnComplete(CloseComplete);
        }

        public void CloseComplete()
        {
            base.Close();

            if (IsOk)
            {
                if (OkAction != null)
                {
                    OkAction();
                }
            }
            else
            {
                if (CancelAction != null)
                {
                    CancelAction();
                }
            }

        }


        private void OnCancelRelease(GameObject go)
        {
            IsOk = false;
            this.Close();
        }

        private void OnOkRelease(GameObject go)
        {
            // base.Close removes this popup from PopList and hides it, so StorePop, shown with
            // autoClose false, stacks above whatever pops remain.
            base.Close();
            StorePop.Instance.Show(false);
        }

        /// <summary>
        /// 更新。
        /// </summary>
        protected override void Update()
        {
            base.Update();

            // Escape takes the cancel path, so CloseComplete runs CancelAction.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnCancelRelease(null);
            }
        }
    }
}
