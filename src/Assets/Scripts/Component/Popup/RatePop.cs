/*
 * Shows the rating prompt: a dimmed mask, a background panel that drops in with a bounce, and four
 * buttons. Show records in CommonSetting that the prompt has appeared, and swaps the message
 * sprite depending on whether the player has rated yet. The rate button grants a one-time coin
 * reward before opening the store listing, and the mail button opens a support mail draft. Every
 * button ends in Close, which slides the panel up and only then runs the base Close.
 */
using System;
using Assets.Scripts.Component.Element;
using Assets.Scripts.Data;
using Assets.Scripts.Util;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Component.Popup
{
	public class RatePop : Pop
	{
		private static RatePop _instance;

		public static RatePop Instance
		{
			get
			{
				if (_instance != null)
				{
					return _instance;
				}
				
				_instance = UIRoot.list[0].gameObject.AddGo("RatePop", "POP").AddComponent<RatePop>();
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

            bgPosition = new Vector3(0, 21, 0);

            bg = gameObject.AddUISprite("bg", "RateScreen", "bg_rating", 1, Vector2.zero);

            // This is a thin white bar: a width of 10 scaled by 0.2 gives 2 units by 400. It is
            // anchored at its bottom, 240 units above the panel centre.
            bgL = bg.gameObject.AddUISprite("bgL", "TRoot", "white10_10", 2, Vector2.zero, new Vector4(2, 2, 2, 2), new Vector2(10, 400));
            bgL.pivot = UIWidget.Pivot.Bottom;
            bgL.transform.localScale = new Vector3(0.2f, 1, 1);
            bgL.transform.localPosition = new Vector3(0, 240 - 0, 0);

            contentPosition1 = new Vector3(0, -28, 0);
            contentPosition2 = new Vector3(0, 9, 0);
            content2DSprite = bg.gameObject.AddUISprite("content2DSprite", "RateScreen", "word_common", 1, Vector2.zero);
            content2DSprite.pivot = UIWidget.Pivot.Bottom;
            content2DSprite.transform.localPosition = contentPosition1;

            // close按钮
            ButtonEle btnClose = bg.gameObject.AddGo("btnClose", string.Empty).AddComponent<ButtonEle>();
            btnClose.Initialize(2, new Vector2(159, 237), Res.SpriteGet("TRoot", "btn_close"), Res.SpriteGet("TRoot", "btn_close_on"));
            btnClose.OnRelease += OnCancelRelease;

            // Rate按钮
            ButtonEle btnRate = bg.gameObject.AddGo("btnRate", string.Empty).AddComponent<ButtonEle>();
            btnRate.Initialize(2, new Vector2(0, -30), Res.SpriteGet("RateScreen", "btn_great"));
            btnRate.OnRelease += OnRateRelease;

            // RateMail按钮
            ButtonEle btnRateMail = bg.gameObject.AddGo("btnRateMail", string.Empty).AddComponent<ButtonEle>();
            btnRateMail.Initialize(2, new Vector2(0, -30 - 82), Res.SpriteGet("RateScreen", "btn_worse"));
            btnRateMail.OnRelease += OnRateMailRelease;

            // NoRemind按钮
            ButtonEle btnNoRemind = bg.gameObject.AddGo("btnNoRemind", string.Empty).AddComponent<ButtonEle>();
            btnNoRemind.Initialize(2, new Vector2(0, -30 - 165), Res.SpriteGet("RateScreen", "btn_nolonger"));
            btnNoRemind.OnRelease += OnNoRemindRelease;
        }
        /// <summary>
        /// The resting position that the bounce-in animation settles on.
        /// </summary>
        private Vector3 bgPosition;
        private UI2DSprite bg;
        private UI2DSprite bgL;
        private Vector3 contentPosition1;
        private Vector3 contentPosition2;
        private UI2DSprite content2DSprite;

		public override void Show(bool autoClose = true)
		{
			base.Show(autoClose);
			CommonSetting.Instance.IsRateScreenShow = true;

            // Once the player has rated, the plain message sits at y -28; otherwise the
            // coin-reward message sits at y 9. MakePixelPerfect resizes the widget to match the
            // newly assigned sprite.
            if (CommonSetting.Instance.IsRated)
            {
                content2DSprite.sprite2D = Res.SpriteGet("RateScreen", "word_common");
                content2DSprite.MakePixelPerfect();
                content2DSprite.transform.localPosition = contentPosition1;
            }
            else
            {
                content2DSprite.sprite2D = Res.SpriteGet("RateScreen", "word_coins");
                content2DSprite.MakePixelPerfect();
                content2DSprite.transform.localPosition = contentPosition2;
            }

            // The bounce-in starts the panel at y 700. It reaches y -59 (21 - 80) after 0.2 s,
            // rises to 31 at 0.4 s and settles on 21 at 0.6 s; the delays chain the three tweens.
            bg.transform.localPosition = new Vector3(0, 700, 0);
            bg.transform.DOLocalMoveY(bgPosition.y - 80f, 0.2f);
            bg.transform.DOLocalMoveY(bgPosition.y + 10f, 0.2f).SetDelay(0.2f);
            bg.transform.DOLocalMoveY(bgPosition.y, 0.2f).SetDelay (0.4f);
		}

		public override void Close()
		{
			// Slides the panel back to y 700 and calls the base Close only when that tween
			// completes. As a result, the popup stays visible for 0.2 s after any button is
			// released.
			bg.transform.DOLocalMoveY(700, 0.2f).OnComplete(CloseComplete);
		}

		public void CloseComplete()
		{
			base.Close();
		}

		//取消
		private void OnCancelRelease(GameObject go)
		{
			Close();
		}

		//Rate
		private void OnRateRelease(GameObject go)
		{
			// IsRated guards the reward, so 100 coins are added to the player and to the
			// achievement total only once. Later presses just open the store page.
			if (!CommonSetting.Instance.IsRated)
			{
				CommonSetting.Instance.IsRated = true;
				PlayerData.Instance.Coins += 100;
				AchievementData.Instance.coinGetAll += 100;
			}

			Application.OpenURL("market://details?id=com.example.puzzle.game");

			Close();
		}

		//RateMail
		private void OnRateMailRelease(GameObject go)
		{
            // The subject joins a fixed name, the OS string and the device identifier (spaces
            // turned into dots), an empty field and the game version, using dots, a colon and
            // dashes. The body stays empty.
            string appInfo = string.Format("{0}.{1}.support:{2}-{3}-{4}", "RoundyPop", SystemInfo.operatingSystem.Replace(" ", "."), SystemInfo.deviceUniqueIdentifier.Replace(" ", "."), string.Empty, GameConfig.Version);
            string content = string.Empty;
            Application.OpenURL("mailto:support@mail.example?subject=" + appInfo + "&body=" + content);

			Close();
		}

		//NoRemind
		private void OnNoRemindRelease(GameObject go)
		{
			// Sets the same flag that Show already set, then closes without any reward.
			CommonSetting.Instance.IsRateScreenShow = true;

			Close();
		}

		protected override void Update()
		{
			base.Update();
		}
	}
}
