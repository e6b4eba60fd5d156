/*
 * Asks whether to start a new game and reports the answer through IsOk and OkAction. Show drops
 * the panel in with a bounce and resets IsOk. The OK and Cancel handlers set IsOk and call Close,
 * which slides the panel out. Once that tween ends, the popup closes and OkAction runs only if OK
 * was chosen; Escape acts as Cancel.
 */
using System;
using Assets.Scripts.Component.Element;
using Assets.Scripts.Util;
using DG.Tweening;
using UnityEngine;
using Extension = Assets.Scripts.Util.Extension;

namespace Assets.Scripts.Component.Popup
{
	public class ReStartPop : Pop
	{
		private static ReStartPop _instance;
		private Vector3 bgPosition;
        private UI2DSprite bg;
        private UI2DSprite bgL;
        private UILabel contentUILabel;
        private ButtonEle btnCancel;
        private ButtonEle btnOk;
        /// <summary>
		/// 是否点击OK.
		/// </summary>
		public bool IsOk;

		/// <summary>
		/// Ok.
		/// </summary>
		public Action OkAction;

		public static ReStartPop Instance
		{
			get
			{
				if (_instance != null)
				{
					return _instance;
				}

                _instance = UIRoot.list[0].gameObject.AddGo("ReStartPop", "POP").AddComponent<ReStartPop>();
                _instance.Initialize();

				return _instance;
			}
		}

        public override void Initialize()
        {
            base.Initialize();
            // 遮罩
            var bgmask2DSprite = gameObject.AddUISprite("bgMask", "TRoot", "white10_10", 0, Vector2.zero, new Vector4(2, 2, 2, 2), new Vector2(UIRoot.list[0].manualWidth, UIRoot.list[0].manualHeight));
            bgmask2DSprite.color = new Color(0, 0, 0, 0.7f);

            bgPosition = new Vector3(0, 9, 0);

            // The panel starts off-screen at y 700, and Show moves it back there before each
            // bounce-in.
            bg = gameObject.AddUISprite("bg", "Background", "bg_start", 1, new Vector3(0, 700, 0));

            bgL = bg.gameObject.AddUISprite("bgL", "TRoot", "white10_10", 2, Vector2.zero, new Vector4(2, 2, 2, 2), new Vector2(10, 400));
            bgL.pivot = UIWidget.Pivot.Bottom;
            bgL.transform.localScale = new Vector3(0.2f, 1, 1);
            bgL.transform.localPosition = new Vector3(0, 160 - 0.4f, 0);

            contentUILabel = bg.gameObject.AddTTLabel("contentUILabel", Res.Arial, 26, new Vector2(-200, 185 + 36), 12, UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic, UIWidget.Pivot.Left);
            contentUILabel.spacingY = 4;
            contentUILabel.spacingX = 2;
            contentUILabel.color = new Color(1, 1, 1);
            contentUILabel.fontStyle = FontStyle.Bold;
            contentUILabel.text = "Do you want to start\r\na new game?";
            // This overrides the position passed to AddTTLabel. With a left pivot, the text starts
            // at x -145.6 (-200 + 54.4).
            contentUILabel.transform.localPosition = new Vector3(-200 + 54.4f, 26.7f, 0);

            btnCancel = bg.gameObject.AddGo("btnCancel", string.Empty).AddComponent<ButtonEle>();
            btnCancel.Initialize(2, new Vector2(-76.9f, -67.4f), Res.SpriteGet("GameScreen", "btn_cancel"), Res.SpriteGet("GameScreen", "btn_cancel_on"));
            btnCancel.OnRelease += OnCancelRelease;

            btnOk = bg.gameObject.AddGo("btnOk", string.Empty).AddComponent<ButtonEle>();
            btnOk.Initialize(2, new Vector2(70.1f, -67.4f), Res.SpriteGet("GameScreen", "btn_ok"), Res.SpriteGet("GameScreen", "btn_ok_on"));
            btnOk.OnRelease += OnOkRelease;

        }

		public override void Show(bool autoClose)
		{
			base.Show(autoClose);

            // The panel moves from y 700 to -71 (9 - 80) at 0.2 s, then to 19 at 0.4 s, and rests
            // at 9 at 0.6 s.
            bg.transform.localPosition = new Vector3(0, 700, 0);
            bg.transform.DOLocalMoveY(bgPosition.y - 80f, 0.2f);
            bg.transform.DOLocalMoveY(bgPosition.y + 10f, 0.2f).SetDelay(0.2f);
            bg.transform.DOLocalMoveY(bgPosition.y, 0.2f).SetDelay(0.4f);

			IsOk = false;
		}

		public override void Close()
		{
			bg.transform.DOLocalMoveY(700, 0.2f).OnComplete(CloseComplete);
		}

		public void CloseComplete()
		{
			// DOKill stops any tweens still queued on the panel, such as an unfinished bounce-in,
			// so they cannot move it after the popup has closed.
			bg.transform.DOKill();
			base.Close();
			if (IsOk && OkAction != null)
			{
				OkAction();
			}
		}

		//取消
		private void OnCancelRelease(GameObject go)
		{
			IsOk = false;
			Close();
		}

		//OK
		private void OnOkRelease(GameObject go)
		{
			// IsOk is set while the 0.2 s close tween is still running, before CloseComplete reads
			// it.
			IsOk = true;
			Close();
		}

		protected override void Update()
		{
			base.Update();
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				// Escape is handled like the Cancel button, so OkAction does not run.
				OnCancelRelease(null);
			}
		}
	}
}
