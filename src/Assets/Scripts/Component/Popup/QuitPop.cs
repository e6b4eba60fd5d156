/*
 * Runs the quit-confirmation popup, which is created once under the first UIRoot and reused.
 * Initialize lays out a dimming mask, a background sprite and four buttons. The button handlers
 * open a store page and close, close only, or save data and quit the application. Pressing Escape
 * takes the same save-and-quit path as the exit button.
 */
using Assets.Scripts.Component.Element;
using Assets.Scripts.Util;
using UnityEngine;

namespace Assets.Scripts.Component.Popup
{
	public class QuitPop : Pop
	{
		private static QuitPop _instance;

		/// <summary>
		/// The first access creates a child object under UIRoot.list[0], attaches this component
		/// and initializes it. Later accesses return that same instance, so the layout is built
		/// only once.
		/// </summary>
		public static QuitPop Instance
		{
			get
			{
				if (_instance != null)
				{
					return _instance;
				}
				
				_instance = UIRoot.list[0].gameObject.AddGo("QuitPop", "POP").AddComponent<QuitPop>();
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
			// The mask is stretched to the root's manual width and height, and black at 70% alpha
			// dims everything behind the popup.
			bgmask2DSprite.color = new Color(0, 0, 0, 0.7f);

            UI2DSprite bg2DSprite = gameObject.AddUISprite("bg", "QuitScreen", "quit_bg", 2, Vector2.zero);

            // Recommend按钮
            ButtonEle btnRecommend = bg2DSprite.gameObject.AddGo("btnRecommend", string.Empty).AddComponent<ButtonEle>();
			// The buttons are parented to the background sprite so they move with it. This one
			// sits 59 units below its centre and is scaled down to 95%.
			btnRecommend.Initialize(2, new Vector2(0, -59), Res.SpriteGet("QuitScreen", "quit_rec"));
            btnRecommend.transform.localScale = new Vector3(0.95f, 0.95f, 1);
            btnRecommend.OnRelease += OnRecommendRelease;

            // 重试按钮
            ButtonEle btnReplay = bg2DSprite.gameObject.AddGo("btnReplay", string.Empty).AddComponent<ButtonEle>();
            btnReplay.Initialize(2, new Vector2(-128, -179), Res.SpriteGet("QuitScreen", "button_try"), Res.SpriteGet("QuitScreen", "button_try_on"));
            btnReplay.OnRelease += OnTryRelease;

            // 退出按钮
            ButtonEle btnMenu = bg2DSprite.gameObject.AddGo("btnMenu", string.Empty).AddComponent<ButtonEle>();
            btnMenu.Initialize(2, new Vector2(0, -179), Res.SpriteGet("QuitScreen", "button_exit"), Res.SpriteGet("QuitScreen", "button_exit_on"));
            btnMenu.OnRelease += OnExitRelease;

            // 继续按钮
            ButtonEle btnContinue = bg2DSprite.gameObject.AddGo("btnContinue", string.Empty).AddComponent<ButtonEle>();
            btnContinue.Initialize(2, new Vector2(128, -179), Res.SpriteGet("QuitScreen", "button_cancel"), Res.SpriteGet("QuitScreen", "button_cancel_on"));
            btnContinue.OnRelease += OnCancelRelease;
        }

		public override void Show(bool autoClose = true)
		{
			base.Show(autoClose);
		}

		public override void Close()
		{
			base.Close();
		}

		//推荐
		private void OnRecommendRelease(GameObject go)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.puzzle.game");
			Close();
		}

		//重试
		private void OnTryRelease(GameObject go)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.puzzle.game");
			Close();
		}

		//退出
		private void OnExitRelease(GameObject go)
		{
			// Close runs first, then DataSave with an empty string, then Application.Quit ends the
			// session. Quit has no effect inside the editor.
			Close();

			GameRoot.Instance.DataSave(string.Empty);

			Application.Quit();
		}

		//取消
		private void OnCancelRelease(GameObject go)
		{
			Close();
		}

		protected override void Update()
		{
			// Escape goes straight to the exit handler, so data is saved and the game quits
			// without a button press. Passing null works because the handler ignores its argument.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				OnExitRelease(null);
			}
		}
	}
}
