/*
 * Builds and runs the end-of-game popup. A lazily created singleton lays out a dimmed mask and a
 * panel with coin, level, best pop, score, best score and name rows, plus four buttons. Show fills
 * the labels from GameData and PlayerData, raises MaxLevel and HighScore when they are beaten
 * (submitting a new high score), drops the panel in with three chained tweens and counts the game
 * over for achievements. When the drop ends, ShowComplete plays the new-record effect and may open
 * the 100-games achievement popup. Close slides the panel up and then either invokes ReStartAction
 * or returns to the home page.
 */
namespace Assets.Scripts.Component.Popup
{
	using DG.Tweening;
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	using Assets.Scripts.Component.Element;
	using Assets.Scripts.Data;
	using Assets.Scripts.Util;
	using Assets.Scripts.Component.Page;

	public class GameOverPop : Pop
	{
		#region 字段区

		/// <summary>
		/// Set on first use of Instance and kept afterwards, so the same widgets are reused for
		/// every game; Show must therefore reset per-game state such as IsReStart, isNewRecord and
		/// the record badge.
		/// </summary>
		private static GameOverPop _instance;

		/// <summary>
		/// Resting local position of the panel; only its y (41) is used, as the final target of the
		/// drop tweens in Show.
		/// </summary>
		private Vector3 bgPosition;

		// 背景层
		private UI2DSprite bg;

		// 左背景条1
		private UI2DSprite bgL;
		// 右背景条2
		private UI2DSprite bgLR;

		// coin
		private UILabel coinLabel;

		// coin 加号按钮
		private ButtonEle btnCoinAdd;

		// 等级文本左
		private UILabel levelLLabel;
		// 等级文本右
		private UILabel levelRLabel;

		// 最大泡泡爆破数文本左
		private UILabel bestPopLLabel;
		// 最大泡泡爆破数文本右
		private UILabel bestPopRLabel;

		// 本次游戏得分文本左
		private UILabel totalScoreLLabel;
		// 本次游戏得分文本右
		private UILabel totalScoreRLabel;
		// 是否创下新纪录
		private bool isNewRecord;
		// 刷新新纪录
		private GameObject newRecordGo;

		// 最高积分文本左
		private UILabel bestScoreLLabel;
		// 最高积分文本右
		private UILabel bestScoreRLabel;

		// 用户名标签
		private UILabel NameLabel;

		// 返回菜单按钮
		private ButtonEle btnMenu;
		private ButtonEle btnLeaderBoard;
		// 再玩一局按钮
		private ButtonEle btnReStart;
		/// <summary>
		/// Set only by the restart button and cleared in Show; CloseComplete reads it after the
		/// slide-out to choose between restarting and going home.
		/// </summary>
		private bool IsReStart;

		/// <summary>
		/// Invoked by CloseComplete when restart was pressed; if it is null, closing after restart
		/// does nothing further.
		/// </summary>
		public Action ReStartAction;
		/// <summary>
		/// Called at the end of CoinRefresh, after the coin label is updated, so other screens can
		/// resync their own coin display.
		/// </summary>
		public Action CoinRefreshAction;

		#endregion

		#region 属性方法

		/// <summary>
		/// The first access creates a "GameOverPop" GameObject under the first UIRoot in
		/// UIRoot.list, attaches this component and builds its widgets; that list must already hold
		/// a root.
		/// </summary>
		public static GameOverPop Instance
		{
			get
			{
				if (_instance != null)
					return _instance;

				GameObject go = UIRoot.list[0].gameObject.AddGo("GameOverPop","POP");
				_instance = go.AddComponent<GameOverPop>();
				_instance.Initialize();
				return _instance;
			}
		}

		#endregion

		#region 方法区

		/// <summary>
		/// Runs the base Pop setup before Intial adds the widgets.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			this.Intial();
		}

		/// <summary>
		/// Builds every widget once, with all rows parented to bg so they move with its tweens;
		/// Show overwrites the coin label and every value label each time the popup opens.
		/// </summary>
		public void Intial()
		{
			// 掩蔽层
			UI2DSprite bgMask = gameObject.AddUISprite("bgMask", "TRoot", "white10_10", 0, new Vector2(0, 0), new Vector4(2, 2, 2, 2), 
															new Vector2(UIRoot.list[0].manualWidth, UIRoot.list[0].manualHeight), false);
			// The mask is sized from the root's manual width and height so it spans the screen;
			// alpha 0.7 dims the game behind it.
			bgMask.color = new Color(0f / 255, 0f / 255, 0f / 255, 0.7f);

			// 背景层
			bgPosition = new Vector3(0f, 41, 0f);
			this.bg = gameObject.AddUISprite("bg", "Background", "by_gameover", 1, new Vector2(0, 0), false);

			// With a bottom pivot the 10x400 bar grows upward from y 282, and the x scale of 0.2
			// narrows it to 2 units wide.
			this.bgL = bg.gameObject.AddUISprite("bgL", "TRoot", "white10_10", 2, new Vector2(0, 0),new Vector4(2, 2, 2, 2), new Vector2(10, 400), false);
			this.bgL.pivot = UIWidget.Pivot.Bottom;
			this.bgL.transform.localScale = new Vector3(0.2f, 1f, 1f);
			this.bgL.transform.localPosition = new Vector3(-166, 282f, 0f);

			// Mirrors bgL on the right side of the panel, at x 159 instead of -166.
			this.bgLR = bg.gameObject.AddUISprite("bgLR", "TRoot", "white10_10", 2, new Vector2(0, 0),new Vector4(2, 2, 2, 2), new Vector2(10, 400), false);
			this.bgLR.pivot = UIWidget.Pivot.Bottom;
			this.bgLR.transform.localScale = new Vector3(0.2f, 1f, 1f);
			this.bgLR.transform.localPosition = new Vector3(159, 282f, 0f);

			// coin
			this.coinLabel = bg.gameObject.AddTTLabel("coinLabel", Res.Arial, 26, new Vector2(0, 0), 12, UILabel.Overflow.ResizeFreely,NGUIText.Alignment.Automatic, UIWidget.Pivot.Center);
			this.coinLabel.spacingY = 2;
			this.coinLabel.spacingX = 2;
			this.coinLabel.color = new Color(255f/255, 213f/255, 0);
			this.coinLabel.fontStyle = UnityEngine.FontStyle.Bold;
			this.coinLabel.pivot = UIWidget.Pivot.Center;
			this.coinLabel.transform.localPosition = new Vector3(-5.5f, 83.8f, 0f);
			// Also refreshed by Show and by CoinRefresh after a store purchase.
			this.coinLabel.text = PlayerData.Instance.Coins.ToString();

			// coin 增加按钮
			this.btnCoinAdd = bg.gameObject.AddGo("btnCoinAdd", string.Empty).AddComponent<ButtonEle>();
			this.btnCoinAdd.Initialize(2, new Vector2(96.3f, 86.6f), Res.SpriteGet("GameOver", "btn_buy", false),
															Res.SpriteGet("GameOver", "btn_buy_on", false), null, true);
			// Opens the store; see OnCoinAddRelease.
			this.btnCoinAdd.OnRelease += OnCoinAddRelease;

			// levelLabel
			this.levelLLabel = bg.gameObject.AddTTLabel("levelLLabel", Res.Arial, 24, new Vector2(0, 0), 12, UILabel.Overflow.ResizeFreely,NGUIText.Alignment.Automatic, UIWidget.Pivot.Left);
			this.levelLLabel.spacingY = 0;
			this.levelLLabel.spacingX = 0;
			this.levelLLabel.color = new Color(255f/255, 191f/255, 37f/255);
			this.levelLLabel.fontStyle = UnityEngine.FontStyle.Bold;
			this.levelLLabel.pivot = UIWidget.Pivot.Left;
			this.levelLLabel.transform.localPosition = new Vector3(-142f, 32.7f, 0f);
			this.levelLLabel.text = "Level";

			// levelLabel
			this.levelRLabel = bg.gameObject.AddTTLabel("levelRLabel", Res.Arial, 24, new Vector2(0, 0), 12, UILabel.Overflow.ResizeFreely,NGUIText.Alignment.Automatic, UIWidget.Pivot.Left);
			this.levelRLabel.spacingY = 2;
			this.levelRLabel.spacingX = 2;
			this.levelRLabel.color = new Color(255f/255, 255f/255, 255f/255);
			this.levelRLabel.fontStyle = UnityEngine.FontStyle.Bold;
			this.levelRLabel.pivot = UIWidget.Pivot.Left;
			this.levelRLabel.transform.localPosition = new Vector3(9f, 32.7f, 0f);
			this.levelRLabel.text = "3";

			// bestPopLabel
			this.bestPopLLabel = bg.gameObject.AddTTLabel("bestPopLLabel", Res.Arial, 24, new Vector2(0, 0), 12, UILabel.Overflow.ResizeFreely,NGUIText.Alignment.Automatic, UIWidget.Pivot.Left);
			this.bestPopLLabel.spacingY = 0;
			this.bestPopLLabel.spacingX = 0;
			this.bestPopLLabel.color = new Color(255f/255, 191f/255, 37f/255);
			this.bestPopLLabel.fontStyle = UnityEngine.FontStyle.Bold;
			this.bestPopLLabel.pivot = UIWidget.Pivot.Left;
			this.bestPopLLabel.transform.localPosition = new Vector3(-142f, -4.4f, 0f);
			this.bestPopLLabel.text = "Best Pop";

			// bestPopLabel
			this.bestPopRLabel = bg.gameObject.AddTTLabel("bestPopRLabel", Res.Arial, 24, new Vector2(0, 0), 12, UILabel.Overflow.ResizeFreely,NGUIText.Alignment.Automatic, UIWidget.Pivot.Left);
			this.bestPopRLabel.spacingY = 0;
			this.bestPopRLabel.spacingX = 0;
			this.bestPopRLabel.color = new Color(255f/255, 255f/255, 255f/255);
			this.bestPopRLabel.fontStyle = UnityEngine.FontStyle.Bold;
			this.bestPopRLabel.pivot = UIWidget.Pivot.Left;
			this.bestPopRLabel.transform.localPosition = new Vector3(9f, -4.4f, 0f);
			this.bestPopRLabel.text = "33";

			// totalScoreLabel
			this.totalScoreLLabel = bg.gameObject.AddTTLabel("totalScoreLLabel", Res.Arial, 24, new Vector2(0, 0), 12, UILabel.Overflow.ResizeFreely,NGUIText.Alignment.Automatic, UIWidget.Pivot.Left);
			this.totalScoreLLabel.spacingY = 0;
			this.totalScoreLLabel.spacingX = 0;
			this.totalScoreLLabel.color = new Color(255f/255, 191f/255, 37f/255);
			this.totalScoreLLabel.fontStyle = UnityEngine.FontStyle.Bold;
			this.totalScoreLLabel.pivot = UIWidget.Pivot.Left;
			this.totalScoreLLabel.transform.localPosition = new Vector3(-142f, -44.7f, 0f);
			this.totalScoreLLabel.text = "Total Score";

			// totalScoreRLabel
			this.totalScoreRLabel = bg.gameObject.AddTTLabel("totalScoreRLabel", Res.Arial, 24, new Vector2(0, 0), 12, UILabel.Overflow.ResizeFreely,NGUIText.Alignment.Automatic, UIWidget.Pivot.Left);
			this.totalScoreRLabel.spacingY = 0;
			this.totalScoreRLabel.spacingX = 0;
			this.totalScoreRLabel.color = new Color(255f/255, 255f/255, 255f/255);
			this.totalScoreRLabel.fontStyle = UnityEngine.FontStyle.Bold;
			this.totalScoreRLabel.pivot = UIWidget.Pivot.Left;
			this.totalScoreRLabel.transform.localPosition = new Vector3(9f, -44.7f, 0f);
			this.totalScoreRLabel.text = "4775";

			// 创下新纪录特效
			var ui = bg.gameObject.AddUISprite("newRecordGo", "GameOver", "newrecord", 16, new Vector2(0f, 0f), true);
			// The badge is hidden in Show and only revealed by NewRecordEffect once the panel has
			// landed.
			this.newRecordGo = ui.gameObject;
			this.newRecordGo.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
			this.newRecordGo.transform.localPosition = new Vector3(124f, -60f, 0f);

			// bestScoreLLabel
			this.bestScoreLLabel = bg.gameObject.AddTTLabel("bestScoreLLabel", Res.Arial, 24, new Vector2(0, 0), 12, UILabel.Overflow.ResizeFreely,NGUIText.Alignment.Automatic, UIWidget.Pivot.Left);
			this.bestScoreLLabel.spacingY = 0;
			this.bestScoreLLabel.spacingX = 0;
			this.bestScoreLLabel.color = new Color(255f/255, 191f/255, 37f/255);
			this.bestScoreLLabel.fontStyle = UnityEngine.FontStyle.Bold;
			this.bestScoreLLabel.pivot = UIWidget.Pivot.Left;
			this.bestScoreLLabel.transform.localPosition = new Vector3(-142f, -83.2f, 0f);
			this.bestScoreLLabel.text = "Best Score";

			// bestScoreRLabel
			this.bestScoreRLabel = bg.gameObject.AddTTLabel("bestScoreRLabel", Res.Arial, 24, new Vector2(0, 0), 12, UILabel.Overflow.ResizeFreely,NGUIText.Alignment.Automatic, UIWidget.Pivot.Left);
			this.bestScoreRLabel.spacingY = 0;
			this.bestScoreRLabel.spacingX = 0;
			this.bestScoreRLabel.color = new Color(255f/255, 255f/255, 255f/255);
			this.bestScoreRLabel.fontStyle = UnityEngine.FontStyle.Bold;
			this.bestScoreRLabel.pivot = UIWidget.Pivot.Left;
			this.bestScoreRLabel.transform.localPosition = new Vector3(9.0f, -83.2f, 0f);
			this.bestScoreRLabel.text = "51080";

			// 用户名
			this.NameLabel = bg.gameObject.AddTTLabel("NameLabel", Res.Arial, 28, new Vector2(0, 0), 12, UILabel.Overflow.ResizeFreely,NGUIText.Alignment.Automatic, UIWidget.Pivot.Center);
			this.NameLabel.spacingY = 0;
			this.NameLabel.spacingX = 0;
			this.NameLabel.color = new Color(255f/255, 255f/255, 255f/255);
			this.NameLabel.fontStyle = UnityEngine.FontStyle.Bold;
			this.NameLabel.pivot = UIWidget.Pivot.Center;
			this.NameLabel.transform.localPosition = new Vector3(0, -136f, 0f);
			this.NameLabel.text = "Player1";

			// 返回菜单按钮
			this.btnMenu = bg.gameObject.AddGo("btnMenu", string.Empty).AddComponent<ButtonEle>();
			this.btnMenu.Initialize(2, new Vector2(-113f, -230.3f), Res.SpriteGet("GameOver", "btn_menu", false),
															Res.SpriteGet("GameOver", "btn_menu_on", false), null, true);
			this.btnMenu.OnRelease += OnMenuRelease;

			// Opens the leaderboard on top of this popup; see OnLeaderBoardRelease.
			this.btnLeaderBoard = bg.gameObject.AddGo("btnLeaderBoard", string.Empty).AddComponent<ButtonEle>();
			this.btnLeaderBoard.Initialize(2, new Vector2(0f, -230.3f), Res.SpriteGet("GameOver", "btn_submit", false),
															Res.SpriteGet("GameOver", "btn_submit_on", false), null, true);
			this.btnLeaderBoard.OnRelease += OnLeaderBoardRelease;

			this.btnReStart = bg.gameObject.AddGo("btnReStart", string.Empty).AddComponent<ButtonEle>();
			this.btnReStart.Initialize(2, new Vector2(113f, -230.3f), Res.SpriteGet("GameOver", "btn_newgame", false),
															Res.SpriteGet("GameOver", "btn_newgame_on", false), null, true);
			this.btnReStart.OnRelease += OnReStartRelease;
		}
		//让GameOverPop显示在界面中
		public override void Show(bool autoClose = true)
		{
			base.Show(autoClose);
			GameData.Instance.IsContinue = false;
			// Clears a flag left over from the previous game, so that a later Close does not
			// restart by mistake.
			this.IsReStart = false;
			coinLabel.text = PlayerData.Instance.Coins.ToString();
			levelRLabel.text = GameData.Instance.level.ToString();
			// MaxLevel only ever grows; a lower level leaves it as it is.
			if (GameData.Instance.level > PlayerData.Instance.MaxLevel)
			{
				PlayerData.Instance.MaxLevel = GameData.Instance.level;
			}
			bestPopRLabel.text = PlayerData.Instance.BestPop.ToString();

			totalScoreRLabel.text = GameData.Instance.score.ToString();
			isNewRecord = false;
			// Only a strictly higher score counts: with HighScore 51080, a score of 51080 is no
			// record, while 51081 becomes the new HighScore and is submitted to the "endless"
			// board.
			if (GameData.Instance.score > PlayerData.Instance.HighScore)
			{
				PlayerData.Instance.HighScore = GameData.Instance.score;

				isNewRecord = true;
				Social.SubmitScore("endless", PlayerData.Instance.HighScore);
			}
			bestScoreRLabel.text = PlayerData.Instance.HighScore.ToString();

			// Hidden before the drop so a badge from an earlier record does not show on a normal
			// game.
			newRecordGo.gameObject.SetActive(false);

			// The panel starts above the screen at y 700. The delays chain three 0.2s tweens: down
			// to 41-80 = -39, back up to 51, then settling at 41 at 0.6s, when ShowComplete runs.
			bg.transform.localPosition = new Vector3(0, 700f);
			//掉落过程要更真实，需要有弹跳，上跳再下落，分阶段进行。
			bg.transform.DOLocalMoveY(bgPosition.y - 80f, 0.2f);
			bg.transform.DOLocalMoveY(bgPosition.y + 10f, 0.2f).SetDelay(0.2f);
			bg.transform.DOLocalMoveY(bgPosition.y, 0.2f).SetDelay(0.4f).OnComplete(ShowComplete);

			NameLabel.text = PlayerData.Instance.Name;
			// Counted on every Show; the 100-games check happens later in ShowComplete.
			AchievementData.Instance.gameOverAll += 1; //为游戏结束成就进行计数

			// 播放声音
			if (CommonSetting.Instance.IsSound)
				AudioSource.PlayClipAtPoint(Res.AudioClips["gameover"], new Vector3(0, 0, 0));
		}

		/// <summary>
		/// Runs once the drop finishes. The achi_complete_100 flag keeps the achievement popup from
		/// appearing again once gameOverAll has passed 100.
		/// </summary>
		private void ShowComplete()
		{
			this.NewRecordEffect();
			if(!AchievementData.Instance.achi_complete_100 && AchievementData.Instance.gameOverAll >= 100)
			{
				AchievementData.Instance.achi_complete_100 = true;
				AchievementData.Instance.achievementType = AchievementData.COMPLETE_100; //成就类型，图片对应
				// Cleared so that no callback left over from an earlier achievement runs when this
				// one closes.
				AchievementPop.Instance.CompleteAction = null;
				AchievementPop.Instance.Show(false);
			}
		}

		//让GameOverPop从界面中关闭
		public override void Close()
		{
			// Defers base.Close until the 0.2s slide back up to y 700 has finished.
			bg.transform.DOLocalMoveY(700, 0.2f).OnComplete(CloseComplete);
		}

		/// <summary>
		/// After the slide-out, base.Close runs; then either the restart callback fires or control
		/// goes to the home page through the menu handler.
		/// </summary>
		public void CloseComplete()
		{
			base.Close();
			if(IsReStart)
			{
				if(ReStartAction != null)
				{
					ReStartAction();
				}
			}
			else
			{
				OnMenuRelease(null);
			}
		}

		/// <summary>
		/// Hooked as the store's BalanceChangedAction by OnCoinAddRelease, so the label follows
		/// purchases made while the store is open over this popup.
		/// </summary>
		public void CoinRefresh()
		{
			this.coinLabel.text = PlayerData.Instance.Coins.ToString();
			if (CoinRefreshAction != null)
				CoinRefreshAction();
		}

		/// <summary>
		/// Without a record it only hides the badge. With one, the badge starts at scale 8, shrinks
		/// to 1.2 between 0.1s and 0.3s, which triggers the particles, and settles at 1 between
		/// 0.4s and 0.5s.
		/// </summary>
		private void NewRecordEffect()
		{
			if (!isNewRecord)
			{
				newRecordGo.gameObject.SetActive(false);
				return;
			}
			newRecordGo.gameObject.SetActive(true);
			newRecordGo.gameObject.transform.localScale = new Vector3(8f, 8f, 8f);
			newRecordGo.transform.DOScale(1.2f, 0.2f).SetDelay(0.1f).OnComplete(NewRecordEffectComplete);
			newRecordGo.transform.DOScale(1f, 0.1f).SetDelay(0.4f);
		}

		/// <summary>
		/// Each call adds a new particle container under bg at the badge's world position, using
		/// the "GameOverNewRecord" settings and a single yellow sprite.
		/// </summary>
		private void NewRecordEffectComplete()
		{
			List<Sprite> ss = new List<Sprite>();
			ss.Add(Res.SpriteGet("TRoot", "yellow", false));

			var particleEleContainer = bg.gameObject.AddGo("ParticleEleContainer", string.Empty).AddComponent<ParticleEleContainer>();
			particleEleContainer.gameObject.transform.position = newRecordGo.transform.position;
			particleEleContainer.Initialize(ParticleEleContainerData.ParticleEleContainerDatas["GameOverNewRecord"], ss);
			particleEleContainer.AddParticles(Vector2.zero, true);

			// 播放声音
			if (CommonSetting.Instance.IsSound)
				AudioSource.PlayClipAtPoint(Res.AudioClips["candy"], new Vector3(0, 0, 0));
		}

		/// <summary>
		/// The assignment replaces any earlier BalanceChangedAction, so only this popup is told of
		/// balance changes.
		/// </summary>
		void OnCoinAddRelease(GameObject go)
		{
			StorePop.Instance.Show(false);
			StorePop.Instance.BalanceChangedAction = CoinRefresh;
		}

		/// <summary>
		/// Closes at once without the slide-out tween, then shows the home page; CloseComplete also
		/// reaches it with a null argument.
		/// </summary>
		void OnMenuRelease(GameObject go)
		{
			base.Close();
			HomePage.Instance.Show(true);
		}

		/// <summary>
		/// The leaderboard opens on top; this popup stays open beneath it.
		/// </summary>
		void OnLeaderBoardRelease(GameObject go)
		{
			LeaderboardPop.Instance.Show(false);
		}

		/// <summary>
		/// The flag must be set before Close, because CloseComplete reads it only after the
		/// slide-out ends.
		/// </summary>
		void OnReStartRelease(GameObject go)
		{
			IsReStart = true;
			this.Close();
		}

		/// <summary>
		/// Adds nothing to the base per-frame update.
		/// </summary>
		protected override void Update()
		{
			base.Update();
		}

		#endregion
	}
}
