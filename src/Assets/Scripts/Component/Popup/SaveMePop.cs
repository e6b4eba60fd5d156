/*
 * Offers to continue for a coin cost, with a five-second countdown bar. Show refreshes the cost
 * and coin labels, restarts the countdown, bounces the panel in and may play a sound. Update
 * drains the bar only while this is GameRoot's current popup, and treats running out as Cancel.
 * Confirming with too few coins opens StorePop and leaves this popup up. Otherwise OK or Cancel
 * sets IsOk and Close slides the panel out, after which CloseComplete runs OkAction or
 * CancelAction accordingly.
 */
using System;
using Assets.Scripts.Component.Element;
using Assets.Scripts.Component.Page;
using Assets.Scripts.Data;
using Assets.Scripts.Util;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Component.Popup
{
	public class SaveMePop : Pop
	{
		/// <summary>
		/// Countdown length in seconds; the bar's fill is timeLeft divided by this value.
		/// </summary>
		private const float timeLeftAll = 5f;
		private static SaveMePop _instance;
        
        /// <summary>
        /// Price in coins, set by the caller before Show. Show writes it into the label, and
        /// OnOkRelease compares it with the player's coins.
        /// </summary>
        public int Cost;
        private Vector3 bgPosition;
        private UI2DSprite bg;
        private UI2DSprite bgL;
        private UI2DSprite bgLR;
        private UILabel costUILabel;
        private UILabel contentUILabel1;
        private UILabel contentUILabel2;

        /// <summary>
        /// True whenever the countdown must not advance. Close and the timeout set it; Show clears
        /// it.
        /// </summary>
        private bool timeComplete;
        private float timeLeft;
        private UI2DSprite timeBg2DSprite;
        private UI2DSprite time2DSprite;

		/// <summary>
		/// OK
		/// </summary>
		public Action OkAction;

		/// <summary>
		/// 取消
		/// </summary>
		public Action CancelAction;

		/// <summary>
		/// 是否点击OK.
		/// </summary>
		public bool IsOk;

		public static SaveMePop Instance
		{
			get
			{
				if (_instance != null)
				{
					return _instance;
				}
				
				_instance = UIRoot.list[0].gameObject.AddGo("SaveMePop", "POP").AddComponent<SaveMePop>();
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
            // 遮罩
            UI2DSprite bgmask2DSprite = gameObject.AddUISprite("bgMask", "TRoot", "white10_10", 0, Vector2.zero, new Vector4(2, 2, 2, 2), new Vector2(UIRoot.list[0].manualWidth, UIRoot.list[0].manualHeight));
            bgmask2DSprite.color = new Color(0, 0, 0, 0.7f);

            bgPosition = new Vector3(0, 41, 0);
            bg = gameObject.AddUISprite("bg", "Background", "bg_saveme", 1, Vector2.zero);

            bgL = bg.gameObject.AddUISprite("bgL", "TRoot", "white10_10", 2, Vector2.zero, new Vector4(2, 2, 2, 2), new Vector2(10, 400));
            bgL.pivot = UIWidget.Pivot.Bottom;
            bgL.transform.localScale = new Vector3(0.2f, 1, 1);
            bgL.transform.localPosition = new Vector3(-5.9f - 0, 142.6f, 0);

            bgLR = bg.gameObject.AddUISprite("bgLR", "TRoot", "white10_10", 2, Vector2.zero, new Vector4(2, 2, 2, 2), new Vector2(10, 400));
            bgLR.pivot = UIWidget.Pivot.Bottom;
            bgLR.transform.localScale = new Vector3(0.2f, 1, 1);
            bgLR.transform.localPosition = new Vector3(54.4f + 60.8f, 113.4f, 0);

            costUILabel = bg.gameObject.AddTTLabel("contentCostUILabel", Res.Arial, 22, Vector2.zero, 12, UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic, UIWidget.Pivot.Center);
            costUILabel.spacingY = 2;
            costUILabel.spacingX = 2;
            costUILabel.color = new Color(1, 160 / 255f, 36 / 255f);
            costUILabel.fontStyle = FontStyle.Bold;
            // Cost may still hold its default value here; Show rewrites this label with the
            // current value.
            costUILabel.text = Cost.ToString();
            costUILabel.transform.localPosition = new Vector3(-5.9f, 71.75f, 0);

            contentUILabel1 = bg.gameObject.AddTTLabel("contentUILabel1", Res.Arial, 22, Vector2.zero, 12, UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic, UIWidget.Pivot.Center);
            contentUILabel1.spacingY = 2;
            contentUILabel1.spacingX = 2;
            contentUILabel1.color = new Color(1, 1, 1);
            contentUILabel1.fontStyle = FontStyle.Bold;
            contentUILabel1.text = "Cost";
            contentUILabel1.transform.localPosition = new Vector3(-5.4f, 98.8f, 0);

            contentUILabel2 = bg.gameObject.AddTTLabel("contentUILabel2", Res.Arial, 22, Vector2.zero, 12, UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic, UIWidget.Pivot.Center);
            contentUILabel2.spacingY = 2;
            contentUILabel2.spacingX = 2;
            contentUILabel2.color = new Color(1, 1, 1);
            contentUILabel2.fontStyle = FontStyle.Bold;
            contentUILabel2.text = "Total coins ";
            contentUILabel2.transform.localPosition = new Vector3(-5.4f - 2, 29.2f, 0);

            // TimeBg
            timeBg2DSprite = bg.gameObject.AddUISprite("timeBg2DSprite", "GameScreen", "time1", 21, Vector2.zero);
            timeBg2DSprite.gameObject.transform.localPosition = new Vector3(0, -90 + 79.2f, 0);

            time2DSprite = timeBg2DSprite.gameObject.AddUISprite("time2DSprite", "GameScreen", "time2", 24, Vector2.zero);
            time2DSprite.pivot = UIWidget.Pivot.Left;
            time2DSprite.fillAmount = 1;
            // A horizontal filled sprite, so fillAmount sets what share of the bar is drawn.
            time2DSprite.type = UIBasicSprite.Type.Filled;
            time2DSprite.fillDirection = UIBasicSprite.FillDirection.Horizontal;

            timeComplete = false;

            // Cancel按钮
            ButtonEle btnCancel = bg.gameObject.AddGo("btnCancel", string.Empty).AddComponent<ButtonEle>();
            btnCancel.Initialize(2, new Vector2(108 + 10.4f, 82.9f), Res.SpriteGet("GameScreen", "btn_ship"), Res.SpriteGet("GameScreen", "btn_ship"));
            btnCancel.OnRelease += OnCancelRelease;
            this.IsOk = false;

            // OK按钮
            ButtonEle btnOk = bg.gameObject.AddGo("btnSaveMe", string.Empty).AddComponent<ButtonEle>();
            btnOk.Initialize(2, new Vector2(-4.2f, -90.2f), Res.SpriteGet("GameScreen", "btn_saveme"), Res.SpriteGet("GameScreen", "btn_saveme_on"));
            btnOk.OnRelease += OnOkRelease;
        }

		public override void Show(bool autoClose = true)
		{
			base.Show(autoClose);

            costUILabel.text = this.Cost.ToString();

            contentUILabel2.text = "Total coins " + PlayerData.Instance.Coins;

            // Each Show restarts the timer with the full five seconds and a full bar.
            timeComplete = false;
            timeLeft = timeLeftAll;
            time2DSprite.fillAmount = 1;

            this.time2DSprite.fillAmount = this.timeLeft / timeLeftAll;

			IsOk = false;
			bg.transform.localPosition = new Vector3(0, 700, 0);
            bg.transform.DOLocalMoveY(bgPosition.y - 80f, 0.2f);
            bg.transform.DOLocalMoveY(bgPosition.y + 10f, 0.2f).SetDelay(0.2f);
            bg.transform.DOLocalMoveY(bgPosition.y, 0.2f).SetDelay(0.4f);

            // The sound plays only when the sound setting is on.
            if (CommonSetting.Instance.IsSound) {
                AudioSource.PlayClipAtPoint(Res.AudioClips["saveme"],  new Vector3(0, 0, 0));
            }

		}

		public override void Close()
		{
			// Setting this first stops Update from counting down, or firing a second cancel, while
			// the panel slides out.
			timeComplete = true;
			bg.transform.DOLocalMoveY(700, 0.2f).OnComplete(CloseComplete);
		}

		public void CloseComplete()
		{
			bg.transform.DOKill();
			base.Close();
			// IsOk selects exactly one of the two callbacks; a null callback is skipped.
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

		//取消
		private void OnCancelRelease(GameObject go)
		{
			// Close only starts a 0.2 s tween, so IsOk is assigned right after it and still before
			// CloseComplete reads the flag.
			Close();
			IsOk = false;
		}

		//OK
		private void OnOkRelease(GameObject go)
		{
			// With too few coins (for example, Cost 50 with 30 coins), the store popup opens and
			// this popup is not closed.
			if (PlayerData.Instance.Coins < Cost)
			{
                StorePop.Instance.Show(false);
				return;
			}
			Close();
			IsOk = true;
		}

		protected override void Update()
		{
			base.Update();
			if (timeComplete)
			{
				return;
			}
			// The countdown pauses whenever GameRoot reports any other popup as the current one.
			if (GameRoot.Instance.CurPop != this)
			{
				return;
			}
			// Each frame subtracts the frame time; after 2 s the fill is 3 / 5 = 0.6. At zero or
			// below, the countdown is marked complete and the cancel path runs, which leads to
			// CancelAction.
			if (this.timeLeft > 0)
			{
				this.timeLeft -= Time.deltaTime;
			    this.time2DSprite.fillAmount = this.timeLeft / timeLeftAll;
			}
			else
			{
				timeComplete = true;
				OnCancelRelease(null);
			}
		}
	}
}
