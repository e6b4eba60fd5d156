/*
 * Runs one play session of a tap-to-pop block game on a grid whose hard-coded bounds are rows and
 * columns 0 to 9. It builds the HUD, drops a board in row by row, pops equal-colour groups of two
 * or more on a confirming second tap, compacts the board, and ends the level when no two
 * orthogonal neighbours share a colour. GameUpdate drives control each frame from
 * GameData.Instance.state: LevelClear leads to handleNextLevel and levelClear, Start runs
 * HandJewelsAndPosition until every row exists, and Playing runs achievements and
 * LevelOverDetection. jewels_Intial keeps every roundy at its original slot for the whole level,
 * while jewels_ is the live grid by current Row and Col; jewels_Refresh rebuilds the second from
 * the first. Each step appends to GameData's per-roundy traces and to its score and coin lists so
 * that Undo can reverse exactly one step. LevelSave and LevelGet persist the board so a later
 * session can resume it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Util;
using Assets.Scripts.Component.Element;
using Assets.Scripts.Data;
using Assets.Scripts.Component.Popup;
using Assets.Scripts.Component.Effect;

namespace Assets.Scripts.Component.Page
{
    /// <summary>
    /// Page component kept as a single instance under the UI root and reached through Instance.
    /// </summary>
    public class GamePage : BaseGamePage
    {
        /// <summary>
        /// Raised by Show(true) and cleared by Show(false), so other code can test whether the page
        /// is up without reading Instance, whose getter would create the page.
        /// </summary>
        public static bool IsGamePageShow = false;
        
        private static GamePage _instance;

		public GamePage()
		{
		}

		/// <summary>
		/// Creates the page lazily on first access: it adds a GameObject under the first UIRoot,
		/// attaches this component and builds every widget through Initialize. Show(false) clears
		/// _instance, so the next access builds a fresh page.
		/// </summary>
		public static GamePage Instance
		{
			get
			{
				if (_instance != null)
				{
					return _instance;
				}

                _instance = UIRoot.list[0].gameObject.AddGo("GamePage", "UI").AddComponent<GamePage>();

                _instance.Initialize();

				return _instance;
			}
		}

		/// <summary>
		/// Parent for most HUD widgets. Popups and effects go on frontContainer, and roundies go
		/// under gameContainerGo.
		/// </summary>
		public UI2DSprite bg;
       
        UI2DSprite levelBg;
        ButtonEle btnLevel;
        NumberEle levelEle;

        UI2DSprite tarScoreBg;
        UILabel tarScoreLabel;
        NumberEle tarScoreEle;
        /// <summary>
        /// Makes the target-star effect play only once per level. GameUpdate sets it, and
        /// levelClear and LevelGet clear it.
        /// </summary>
        bool tarScoreStarElePlayed = false;
        TarScoreStarEle tarScoreStarEle;

        public NumberEle curScoreEle;

        ButtonEle btnSound;

        NumberEle curCoinEle;
        ButtonEle btnStore;
        /// <summary>
        /// Bomb mode: the next roundy tap removes only that roundy, for coins, instead of selecting
        /// a group. While it is on, undo is disabled, and handleStepMove uses a fixed fall delay.
        /// </summary>
        public bool IsBomb = false;
        Sprite btnBomb_Sprite;
        Sprite btnBomb_off_Sprite;
        Sprite btnBomb_on_Sprite;
        ButtonEle btnBomb;
        Sprite btnUndo_Sprite;
        Sprite btnUndo_off_Sprite;
        Sprite btnUndo_on_Sprite;
        ButtonEle btnUndo;
        /// <summary>
        /// Next row that HandJewelsAndPosition fills. It counts down from 9 to 0 and reaches -1
        /// once the board is full, which switches that method over to its closing wait.
        /// </summary>
        int generateRow = 9;
        /// <summary>
        /// Seconds left before the next row appears, or, once generateRow is negative, before play
        /// starts.
        /// </summary>
        float generateRowDelay = 0.1f;
        /// <summary>
        /// Number of colours the picker draws from for the current cell. HandJewelsAndPosition
        /// changes it per level band and per cell, and HandIntial resets it to 5.
        /// </summary>
        int roundyNum = 5;
	    
        /// <summary>
        /// Every roundy of the level, indexed by original slot (OriRow, OriCol). Removed roundies
        /// stay here with Row and Col of -1, so Undo can bring them back.
        /// </summary>
        RoundyEle[,] jewels_Intial;
        /// <summary>
        /// Live board indexed by current Row and Col. A null cell is empty, and roundies are packed
        /// toward row 9 and column 0.
        /// </summary>
        RoundyEle[,] jewels_ ;

        GetScoreEle getScoreEle;
        TargetClearedEle targetClearedEle;
        PlayCostContainerEle playCostContainerEle;
        PlayAddContainerEle playAddContainerEle;

        NiceEle niceEle;
        NExcellentEle nExcellentEle;
        NPerfectEle nPerfectEle;
        NImpossibleEle nImpossibleEle;
        NGodEle nGodEle;

        TonadoEle tonadoEle;
        GetScoreLeftBonusEle getScoreLeftBonusEle;
        /// <summary>
        /// Cell ids of the form row * COLUMN + col that get the band's extra colour outright. It is
        /// filled only in the level ranges HandIntial checks.
        /// </summary>
        List<Int32> newRoundyList = new List<Int32>();
        int roundIndex = 0;

        int DisappearSerial;
        /// <summary>
        /// Positions in findJewelsClick that are not yet popped. They are drained in random order
        /// when a group pops.
        /// </summary>
        List<Int32> DisappearList = new List<Int32>();
        /// <summary>
        /// Mean local position of the roundies just popped. The score popup appears there, and coin
        /// rewards start their flight from it.
        /// </summary>
        Vector3 averagePosition = Vector3.zero;
        /// <summary>
        /// Current selection: the tapped roundy plus every equal-colour roundy the flood fill
        /// reaches. A second tap on any member pops the whole group.
        /// </summary>
        List<RoundyEle> findJewelsClick = new List<RoundyEle>();
        /// <summary>
        /// Scratch list for the move check. It holds the seed, and a count above one means the seed
        /// has a matching neighbour.
        /// </summary>
        List<RoundyEle> findJewelsAutoDetech = new List<RoundyEle>();
        public List<RoundyEle> RoundyEle_ROW = new List<RoundyEle>();
        public List<Int32> RoundyEle_COLUMN = new List<Int32>();

        /// <summary>
        /// Coins granted by the latest step. Rewards_Effect records this value in coinsSteps so
        /// that Undo can take it back.
        /// </summary>
        int CoinAdd;

        /// <summary>
        /// Live roundies counted when no move remains. It sets the level-end bonus and the one-left
        /// achievement.
        /// </summary>
        int levelOverLeftCount;
        bool isLevelOver;
        /// <summary>
        /// Set once the tornado clear, the bonus effect and the score counter have all finished,
        /// after isLevelOver.
        /// </summary>
        bool isLevelOverComplete;
        /// <summary>
        /// Wait before the next roundy is handed to the tornado effect: 0.036 s at first, then 0.1
        /// s per roundy.
        /// </summary>
        float effectDelay = 0.036f;
        /// <summary>
        /// Becomes true for good only when LevelOverEffect finds no roundy left to hand to the
        /// tornado.
        /// </summary>
        bool isTonadoItemClear;
        /// <summary>
        /// Save-me state: the popup was shown, the player answered it, and whether they paid.
        /// isSaveMe stays true from SaveAction until the replayed drop finishes.
        /// </summary>
        bool isSaveMeShow;
        bool isSaveMeShowComplete;
        bool isSaveMe;
        /// <summary>
        /// Game-over sequence flags. Each popup shows once, and the step popup must close before
        /// the game-over popup opens.
        /// </summary>
        bool isLevelOverStepOverEffect;
        bool isLevelOverStepOverEffectComplete;
        bool isLevelOverGameOver;

#region Intial GameObject
        /// <summary>
        /// Builds every widget once per page object; positions, depths and sprite names are layout
        /// data. This must run before Show, because the handlers and refresh methods below use
        /// these fields.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            //BackGround
            bg = backContainer.gameObject.AddUISprite("bg","Background", "bg_beijing", 0);

            levelBg = bg.gameObject.AddUISprite("levelBg","TRoot", "bg_black", 1, new Vector2(0f, 0f),
                new Vector4(5f, 5f, 5f, 5f), new Vector2(140f, 40f), false);
            levelBg.color = new Color(1f, 1f, 1f, 1f);
            levelBg.transform.localPosition = new Vector3(-162.3f, 369, 0);

            btnLevel = bg.gameObject.AddGo("btnLevel").AddComponent<ButtonEle>();
            btnLevel.Initialize(4, Vector2.zero, Res.SpriteGet("GameScreen", "btn_level"), Res.SpriteGet("GameScreen", "btn_level_on"), null, true);
            // The level button opens the step popup in its "Look" mode, with no completion
            // callback.
            btnLevel.OnRelease += OnLevelRelease;
            btnLevel.gameObject.AddComponent<ShakeEff>();
            btnLevel.transform.localPosition = new Vector3(-193f, 367, 0f);

            levelEle = bg.gameObject.AddGo("levelEle").AddComponent<NumberEle>();
            levelEle.Initialize();
            levelEle.numberLabel.pivot = UIWidget.Pivot.Left;
            levelEle.numberLabel.depth = 4;
            levelEle.numberLabel.fontStyle = FontStyle.Normal;
            levelEle.numberLabel.trueTypeFont = Res.RockoUltraFLF;
            levelEle.numberLabel.fontSize = 30;
            levelEle.numberLabel.color = new Color(0.96f, 0.96f, 0.96f);
            levelEle.numberLabel.effectStyle = UILabel.Effect.Shadow;
            levelEle.numberLabel.transform.localPosition = new Vector3(0, 0, 0);
            levelEle.SetNumber(1);
            levelEle.transform.localPosition = new Vector3(-154f, 368.7f, 0);


            tarScoreBg = bg.gameObject.AddUISprite("tarScoreBg","TRoot", "bg_black", 1, new Vector2(0f, 0f),
                new Vector4(5f, 5f, 5f, 5f), new Vector2(220f, 40f), false);
            tarScoreBg.color = new Color(1f, 1f, 1f, 1f);
            tarScoreBg.transform.localPosition = new Vector3(29.9f, 369, 0);
            tarScoreLabel = bg.gameObject.AddTTLabel("tarScoreLabel", Res.Arial, 20f, new Vector2(-75f, 366f), 4,
                UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic, UIWidget.Pivot.Left);
            tarScoreLabel.spacingY = 2;
            tarScoreLabel.color = new Color(255f / 255f, 155f / 255f, 93f / 255f);
            tarScoreLabel.fontStyle = FontStyle.Bold;
            tarScoreLabel.effectStyle = UILabel.Effect.Shadow;
            tarScoreLabel.text = "Target";
            tarScoreLabel.transform.localPosition = new Vector3(-75f, 366, 0f);

            tarScoreEle = bg.gameObject.AddGo("tarScoreEle").AddComponent<NumberEle>();
            tarScoreEle.Initialize();
            tarScoreEle.numberLabel.pivot = UIWidget.Pivot.Left;
            tarScoreEle.numberLabel.depth = 4;
            tarScoreEle.numberLabel.fontStyle = FontStyle.Normal;
            tarScoreEle.numberLabel.trueTypeFont = Res.RockoUltraFLF;
            tarScoreEle.numberLabel.fontSize = 36;
            tarScoreEle.numberLabel.color = new Color(0.96f, 0.96f, 0.96f);
            tarScoreEle.numberLabel.effectStyle = UILabel.Effect.Shadow;
            tarScoreEle.numberLabel.transform.localPosition = new Vector3(0, 0, 0);
            tarScoreEle.SetNumber(1000);
            tarScoreEle.transform.localPosition = new Vector3(0f, 368.7f, 0);

            tarScoreStarEle = bg.gameObject.AddGo("tarScoreStarEle").AddComponent<TarScoreStarEle>();
            tarScoreStarEle.Initialize();
            tarScoreStarEle.gameObject.transform.localPosition = new Vector3(15.8f, 0f, 0f);

            curScoreEle = bg.gameObject.AddGo("curScoreEle").AddComponent<NumberEle>();
            curScoreEle.Initialize();
            curScoreEle.numberLabel.pivot = UIWidget.Pivot.Left;
            curScoreEle.numberLabel.depth = 103;
            curScoreEle.numberLabel.fontStyle = FontStyle.Normal;
            curScoreEle.numberLabel.trueTypeFont = Res.RockoUltraFLF;
            curScoreEle.numberLabel.fontSize = 46;
            curScoreEle.numberLabel.color = new Color(0.96f, 0.96f, 0.96f);
            curScoreEle.numberLabel.effectStyle = UILabel.Effect.Shadow;
            curScoreEle.numberLabel.transform.localPosition = new Vector3(0, 0, 0);
            curScoreEle.SetNumber(0);
            curScoreEle.transform.localPosition = new Vector3(-224f, 318, 0);


            btnSound = bg.gameObject.AddGo("btnSound").AddComponent<ButtonEle>();
            btnSound.Initialize(4, Vector2.zero, Res.SpriteGet("PauseScreen", "btn_sound"), null, null, true);
            btnSound.OnRelease += OnSoundRelease;
            btnSound.transform.localScale = new Vector3(0.66f, 0.66f, 0.66f);
            btnSound.transform.localPosition = new Vector3(193f, 358);
            // btnSound must already be assigned here, because BtnSoundRefresh sets its sprite from
            // the sound setting.
            BtnSoundRefresh();

            curCoinEle = bg.gameObject.AddGo("curCoinEle").AddComponent<NumberEle>();
            curCoinEle.Initialize();
            curCoinEle.transform.localPosition = new Vector3(-176f, -282f, 0);
            curCoinEle.numberLabel.pivot = UIWidget.Pivot.Left;
            curCoinEle.numberLabel.depth = 4;
            curCoinEle.numberLabel.fontStyle = FontStyle.Bold;
            curCoinEle.numberLabel.trueTypeFont = Res.Arial;
            curCoinEle.numberLabel.fontSize = 30;
            curCoinEle.numberLabel.color = new Color(255f / 255f, 191f / 255f, 37f / 255f);
            curCoinEle.numberLabel.effectStyle = UILabel.Effect.Shadow;
            curCoinEle.numberLabel.transform.localPosition = new Vector3(0, 0, 0);
            curCoinEle.ChangeDelaySet = 0;
            // SetNumber shows the saved balance at once. Later coin changes assign tarNumber so
            // that the counter moves toward the new value.
            curCoinEle.SetNumber(PlayerData.Instance.Coins);

            btnStore = bg.gameObject.AddGo("btnStore").AddComponent<ButtonEle>();
            btnStore.Initialize(4, new Vector2(-25f, -281f), Res.SpriteGet("GameScreen", "btn_cion"), Res.SpriteGet("GameScreen", "btn_cion_on"), null, true);
            btnStore.OnRelease += OnStoreRelease;

            btnBomb_Sprite = Res.SpriteGet("GameScreen", "btn_bomb");
            btnBomb_off_Sprite = Res.SpriteGet("GameScreen", "btn_bomb_off");
            btnBomb_on_Sprite = Res.SpriteGet("GameScreen", "btn_bomb_on");
            btnBomb = bg.gameObject.AddGo("btnBomb").AddComponent<ButtonEle>();
            // Only the normal sprite is given here. BtnBombRefresh swaps in the on sprite while
            // bomb mode is active.
            btnBomb.Initialize(4, Vector2.zero, btnBomb_Sprite, null, null, true);
            btnBomb.OnRelease += OnBombRelease;
            btnBomb.transform.localPosition = new Vector3(88, -280);

            btnUndo_Sprite = Res.SpriteGet("GameScreen", "btn_undo");
            btnUndo_off_Sprite = Res.SpriteGet("GameScreen", "btn_undo_off");
            btnUndo_on_Sprite = Res.SpriteGet("GameScreen", "btn_undo_on");
            btnUndo = bg.gameObject.AddGo("btnUndo").AddComponent<ButtonEle>();
            btnUndo.Initialize(4, new Vector2(185f, -281f), btnUndo_Sprite, btnUndo_on_Sprite, null, true);
            btnUndo.OnRelease += OnUndoRelease;
            // BtnBombRefresh ends by calling BtnUndoRefresh, so this call has to come after
            // btnUndo exists.
            BtnBombRefresh();

            getScoreEle = bg.gameObject.AddGo("getScoreEle").AddComponent<GetScoreEle>();
            getScoreEle.Initialize();

            targetClearedEle = frontContainer.gameObject.AddGo("targetCleared").AddComponent<TargetClearedEle>();
            targetClearedEle.Initialize();

            playCostContainerEle = frontContainer.gameObject.AddGo("playCostContainerEle").AddComponent<PlayCostContainerEle>();
            playCostContainerEle.Initialize();

            playAddContainerEle = frontContainer.gameObject.AddGo("playAddContainerEle").AddComponent<PlayAddContainerEle>();
            playAddContainerEle.Initialize();

            niceEle = frontContainer.gameObject.AddGo("niceEle").AddComponent<NiceEle>();
            niceEle.Initialize();
            niceEle.Intial();

            nExcellentEle = this.gameObject.AddGo("nExcellentEle").AddComponent<NExcellentEle>();
            nExcellentEle.Initialize();
            nExcellentEle.Intial();

            nPerfectEle = this.gameObject.AddGo("nPerfectEle").AddComponent<NPerfectEle>();
            nPerfectEle.Initialize();
            nPerfectEle.Intial();

            nImpossibleEle = this.gameObject.AddGo("nImpossibleEle").AddComponent<NImpossibleEle>();
            nImpossibleEle.Initialize();
            nImpossibleEle.Intial();

            nGodEle = this.gameObject.AddGo("nGodEle").AddComponent<NGodEle>();
            nGodEle.Initialize();
            nGodEle.Intial();

            // Holds every roundy and the tornado element. levelClear destroys and recreates it
            // between levels, except on a save-me replay.
            gameContainerGo = gameContainer.gameObject.AddGo("gameContainerGo");

            tonadoEle = gameContainerGo.AddGo("tonadoEle").AddComponent<TonadoEle>();
            tonadoEle.Initialize(60, new Vector3(0, 0f, 0f));

            getScoreLeftBonusEle = frontContainer.gameObject.AddGo("getScoreLeftBonusEle").AddComponent<GetScoreLeftBonusEle>();
            getScoreLeftBonusEle.Initialize();
        }
#endregion

        /// <summary>
        /// Showing the page stops the background music and starts or resumes a game. Hiding it
        /// saves the board and destroys the page.
        /// </summary>
        public override void Show(bool dispaly)
        {
            base.Show(dispaly);

            if (dispaly)
            {
                IsGamePageShow = true;

                if (GameRoot.Instance.BgMusic.isPlaying)
                {
                    GameRoot.Instance.BgMusic.Stop();
                }

                IntialGame();
            }
            else
            {
                IsGamePageShow = false;
                // The board is written to GameData before the object is destroyed, so that a later
                // IntialGame with IsContinue can rebuild it through LevelGet.
                LevelSave();
                if (_instance != null)
                {
                    _instance.gameObject.SetActive(false);
                    // Clearing _instance makes the next Instance access build a new page.
                    _instance = null;
                    Destroy(this.gameObject);
                }
            }
        }
       
        /// <summary>
        /// On the continue path the saved board is rebuilt, and play resumes at once in Playing.
        /// Otherwise game data is reset and the next-level guard is cleared. Priming
        /// handleNextLevelDelay to 1 makes GameUpdate's LevelClear branch pass its wait on the
        /// first frame it runs.
        /// </summary>
        public override void IntialGame()
        {
            base.IntialGame();

            if (GameData.Instance.IsContinue)
            {
                GameConfig.Intial();
                LevelGet();
            }
            else
            {
                GameConfig.Intial();
                GameData.Instance.Intial();

                handleNextLevelDelay = 1f;

                ishandleNextLevel = false;
            }
        }

#region Input Action
        protected override void OnPressed()
        {

        }
        protected override void OnMoved()
        {

        }
        protected override void OnPauseRelease(GameObject go)
        {
            base.OnPauseRelease(go);

            // Replay from the pause popup restarts the run from scratch through ReStartGameOk.
            PausePop.Instance.ReplayAction = ReStartGameOk;
            PausePop.Instance.Show(true);
        }
        void OnLevelRelease(GameObject go)
        {
            StepPop.Instance.CompleteAction = null;
            StepPop.Instance.Show_Type(true, "Look");
        }
        void OnSoundRelease(GameObject go)
        {
            CommonSetting.Instance.IsSound = !CommonSetting.Instance.IsSound;
            BtnSoundRefresh();
        }
        void BtnSoundRefresh()
        {
            if (CommonSetting.Instance.IsSound)
            {
                btnSound.Sprite = Res.SpriteGet("PauseScreen", "btn_sound");
            }
            else
            {
                btnSound.Sprite = Res.SpriteGet("PauseScreen", "btn_sound_off");
            }
        }
        void OnStoreRelease(GameObject go)
        {

            StorePop.Instance.Show(true);
            // CoinRefresh is hooked so that purchases made in the store update the coin counter on
            // this page.
            StorePop.Instance.BalanceChangedAction = CoinRefresh;
        }
        void OnBombRelease(GameObject go)
        {
            // Toggling also refreshes the undo button, which stays disabled while bomb mode is on.
            IsBomb = !IsBomb;
            BtnBombRefresh();
        }
        void BtnBombRefresh()
        {
            if (IsBomb)
            {
                btnBomb.Sprite = btnBomb_on_Sprite;
            }
            else
            {
                btnBomb.Sprite = btnBomb_Sprite;
            }
            BtnUndoRefresh();
        }
        void OnUndoRelease(GameObject go)
        {
            if (GameData.Instance.steps <= 0)
            {
                return;
            }
            // Each undo doubles the price: COIN_UNDO * 2^undoTimes, so the third undo (undoTimes
            // 2) costs four times COIN_UNDO. This check only chooses which popup to show; Undo
            // checks again when the confirm popup calls it.
            int tarUndoCost = Convert.ToInt32(GameConfig.COIN_UNDO * Math.Pow(2, GameData.Instance.undoTimes));
            if (PlayerData.Instance.Coins < tarUndoCost)
            {
                NeedMoreCoinPop.Instance.CoinsNeedMore = tarUndoCost - PlayerData.Instance.Coins;
                NeedMoreCoinPop.Instance.Show(true);
                return;
            }
            UndoComfirmPop.Instance.Cost = tarUndoCost;
            UndoComfirmPop.Instance.OkAction = Undo;
            UndoComfirmPop.Instance.Show(true);
        }
        void BtnUndoRefresh()
        {
            // Undo is unavailable before the first step of the level and while bomb mode waits for
            // a target.
            if (GameData.Instance.steps <= 0 || IsBomb)
            {
                btnUndo.Sprite = btnUndo_off_Sprite;
                btnUndo.enabled = false;
            }
            else
            {
                btnUndo.Sprite = btnUndo_Sprite;
                btnUndo.enabled = true;
            }
        }
        public void CoinRefresh()
        {
            // Assigns the value the counter moves toward rather than setting it at once.
            curCoinEle.tarNumber = PlayerData.Instance.Coins;
        }
        public void ReStartGameOk()
        {
            // Clearing IsContinue makes IntialGame take the fresh-game branch instead of loading
            // the saved board.
            GameData.Instance.IsContinue = false;
            IntialGame();
        }
#endregion

#region levelClear
        /// <summary>
        /// Target score per level. Levels 1 to 9 have fixed values, followed by linear runs whose
        /// ends meet: level 10 is 24000, 60 is 224000, 61 is 227000, 100 is 344000, 101 is 346000,
        /// 130 is 404000 and 131 is 407000. Any level below 1 also falls into the last branch.
        /// </summary>
        void setLevelScore(int level)
        {
            if (level == 1)
            {
                GameConfig.levelScore = 1000;
            }
            else if (level == 2)
            {
                GameConfig.levelScore = 3000;
            }
            else if (level == 3)
            {
                GameConfig.levelScore = 6000;
            }
            else if (level == 4)
            {
                GameConfig.levelScore = 8000;
            }
            else if (level == 5)
            {
                GameConfig.levelScore = 10000;
            }
            else if (level == 6)
            {
                GameConfig.levelScore = 13000;
            }
            else if (level == 7)
            {
                GameConfig.levelScore = 15000;
            }
            else if (level == 8)
            {
                GameConfig.levelScore = 17000;
            }
            else if (level == 9)
            {
                GameConfig.levelScore = 20000;
            }
            else if (level >= 10 && level <= 60)
            {
                GameConfig.levelScore = 20000 + (level - 9) * 4000;
            }
            else if (level >= 61 && level <= 100)
            {
                GameConfig.levelScore = 224000 + (level - 60) * 3000;
            }
            else if (level >= 101 && level <= 130)
            {
                GameConfig.levelScore = 344000 + (level - 100) * 2000;
            }
            else
            {
                GameConfig.levelScore = 404000 + (level - 130) * 3000;
            }
        }

        public void handleMaxLevel()
        {
            if (GameData.Instance.level > GameData.Instance.maxLevel)
            {
                GameData.Instance.maxLevel = GameData.Instance.level;
            }
        }
        /// <summary>
        /// Guard so that handleNextLevel runs only once per LevelClear. LevelOverPass, SaveAction
        /// and a fresh IntialGame clear it.
        /// </summary>
        public bool ishandleNextLevel = false;
        /// <summary>
        /// The level is raised before LevelIntial and levelClear run, because levelClear and
        /// HandIntial read GameData.Instance.level to set the target and the colour rules.
        /// </summary>
        public void handleNextLevel(bool isLevelUp)
        {
            if (ishandleNextLevel)
            {
                return;
            }
            ishandleNextLevel = true;

            if (isLevelUp)
            {
                GameData.Instance.level++;
            }
            
            handleMaxLevel();

            GameData.Instance.LevelIntial();

            levelClear();
        }

        /// <summary>
        /// Prepares the board for the level in GameData.Instance.level and starts the drop.
        /// Normally the whole roundy container is destroyed and rebuilt with a new tornado element
        /// and an empty jewels_Intial. After a save-me, the old roundies are moved under the
        /// current container and jewels_Intial is kept, so HandSaveRoundy can reuse them. The level
        /// popup's completion then switches the state to Start.
        /// </summary>
        void levelClear()
        {
            if (gameContainerGo != null)
            {
                if (!isSaveMe)
                {
                    gameContainerGo.SetActive(false);
                    Destroy(gameContainerGo);
                }
                else
                {
                    for (int a = 0; a < GameConfig.ROW; a++)
                    {
                        for (int b = 0; b < GameConfig.COLUMN; b++)
                        {
                            // This relies on jewels_Intial still being full from the failed
                            // attempt. Some of those roundies sit under the tornado element after
                            // the level-end effect.
                            jewels_Intial[a, b].transform.parent = gameContainerGo.transform;
                        }
                    }
                }
            }

            if (!isSaveMe)
            {
                gameContainerGo = gameContainer.gameObject.AddGo("gameContainerGo");

                tonadoEle = gameContainerGo.gameObject.AddGo("tonadoEle").AddComponent<TonadoEle>();
                tonadoEle.Initialize(60, new Vector3(0, 0f, 0f));
            }
            
            tonadoEle.Intial();

            if (!isSaveMe)
            {
                jewels_Intial = new RoundyEle[GameConfig.ROW, GameConfig.COLUMN];
            }
            
            // The live grid always starts empty, because HandJewelsAndPosition refills it row by
            // row.
            jewels_ = new RoundyEle[GameConfig.ROW, GameConfig.COLUMN];

            levelEle.tarNumber = GameData.Instance.level;

            setLevelScore(GameData.Instance.level);

            tarScoreEle.SetNumber(GameConfig.levelScore);
            tarScoreStarElePlayed = false;

            targetClearedEle.Intial();
            
            curScoreEle.SetNumber(GameData.Instance.score);

            BtnUndoRefresh();

            HandIntial();
            // Clears every level-over and save-me flag, so the new attempt starts with detection
            // armed.
            LevelOverIntial();

            // The popup plays before play starts, and its completion sets state Start, which
            // begins the drop.
            LevelPop.Instance.CompleteAction = levelClearComplete;
            LevelPop.Instance.Show(false);
        }
        public void levelClearComplete()
        {
            // Start makes GameUpdate call HandJewelsAndPosition every frame until the board is
            // full.
            GameData.Instance.state = GameState.Start;
        }

        /// <summary>
        /// Writes every slot of jewels_Intial into GameData.RoundyBanks and saves it. A slot with
        /// no roundy yet, as when the page closes during the drop, gets a colour from the same
        /// picker the drop uses, with the band's colour count (5 below level 50, 6 from 50 to 99, 7
        /// from 100). This gives a continued game a full board. It returns early when no board
        /// exists.
        /// </summary>
        public void LevelSave()
        {
            if (jewels_Intial == null)
            {
                return;
            }
            int ranNum = 5;
            if (GameData.Instance.level < 50)
            {
                ranNum = 5;
            }
            else if (GameData.Instance.level > 49 && GameData.Instance.level < 100)
            {
                ranNum = 6;
            }
            else
            {
                ranNum = 7;
            }
            int realIndex = 0;
            string jewName = "pink";
            for (int row = 0; row < GameConfig.ROW; row++)
            {
                for (int col = 0; col < GameConfig.COLUMN; col++)
                {
                    RoundyEle r = jewels_Intial[row, col];
                    if (GameData.Instance.RoundyBanks[row][col] == null)
                    {
                        GameData.Instance.RoundyBanks[row][col] = new RoundyBank();
                    }
                    if (r != null)
                    {
                        GameData.Instance.RoundyBanks[row][col].OriRow = r.OriRow;
                        GameData.Instance.RoundyBanks[row][col].OriCol = r.OriCol;
                        GameData.Instance.RoundyBanks[row][col].Row = r.Row;
                        GameData.Instance.RoundyBanks[row][col].Col = r.Col;
                        GameData.Instance.RoundyBanks[row][col].jewName = r.jewName;
                        GameData.Instance.RoundyBanks[row][col].IsDisappear = r.IsDisappear;
                    }
                    else
                    {
                        realIndex = getRealIndex(generateRow, col, ranNum);
                        // The index-to-colour mapping matches getRoundyIndex, from 0 yellow to 6
                        // white. Any other index picks one of the first five colours at random.
                        switch (realIndex)
                        {
                            case 0:
                                jewName = "yellow";
                                break;
                            case 1:
                                jewName = "blue";
                                break;
                            case 2:
                                jewName = "pink";
                                break;
                            case 3:
                                jewName = "green";
                                break;
                            case 4:
                                jewName = "red";
                                break;
                            case 5:
                                jewName = "lpurple";
                                break;
                            case 6:
                                jewName = "white";
                                break;
                            default:
                                int randomA = UnityEngine.Random.Range(0, 5);
                                switch (randomA)
                                {
                                    case 0:
                                        jewName = "yellow";
                                        break;
                                    case 1:
                                        jewName = "blue";
                                        break;
                                    case 2:
                                        jewName = "pink";
                                        break;
                                    case 3:
                                        jewName = "green";
                                        break;
                                    case 4:
                                        jewName = "red";
                                        break;
                                }
                                break;
                        }
                        GameData.Instance.RoundyBanks[row][col].OriRow = row;
                        GameData.Instance.RoundyBanks[row][col].OriCol = col;
                        GameData.Instance.RoundyBanks[row][col].Row = row;
                        GameData.Instance.RoundyBanks[row][col].Col = col;
                        GameData.Instance.RoundyBanks[row][col].jewName = jewName;
                        GameData.Instance.RoundyBanks[row][col].IsDisappear = false;
                    }
                }
            }
            GameData.Instance.Save();
        }
       
        /// <summary>
        /// Rebuilds the board from RoundyBanks with one roundy per original slot, placed straight
        /// at its target position with no drop. Roundies saved as removed keep their slot in
        /// jewels_Intial but get Row and Col of -1, zero scale and an inactive object, so
        /// jewels_Refresh leaves them out of the live grid.
        /// </summary>
        public void LevelGet()
        {
            jewels_Intial = new RoundyEle[GameConfig.ROW, GameConfig.COLUMN];
            jewels_ = new RoundyEle[GameConfig.ROW, GameConfig.COLUMN];

            for (int row = 0; row < GameConfig.ROW; row++)
            {
                for (int col = 0; col < GameConfig.COLUMN; col++)
                {
                    RoundyBank rb = GameData.Instance.RoundyBanks[row][col];

                    RoundyEle r = ((GameObject)Instantiate(Res.GameObjects["Roundy"], new Vector3(0, 600F, 0), Quaternion.identity)).GetComponent<RoundyEle>();
                    r.Initialize(rb.jewName);

                    r.Intial(rb.OriRow, rb.OriCol);
                    r.ChangeState(RoundyState.Normal);

                    r.OriRow = rb.OriRow;
                    r.OriCol = rb.OriCol;
                    r.Row = rb.Row;
                    r.Col = rb.Col;
                    r.IsDisappear = rb.IsDisappear;

                    if (r.IsDisappear)
                    {
                        r.Row = -1;
                        r.Col = -1;
                        r.gameObject.transform.localScale = new Vector3(0, 0, 0);
                        r.gameObject.SetActive(false);
                    }
                    // LevelOverDetection waits while this static count is above zero, so it is
                    // zeroed for the freshly loaded board.
                    RoundyEle.DisappearCount = 0;
                    r.ResetTarPosition();
                    // Starting at the target position means the loaded roundies appear in place
                    // instead of animating in.
                    r.CurPosition = r.TarPosition;
                    r.SelectAction = RoundySelect;
                    jewels_Intial[rb.OriRow, rb.OriCol] = r;
                    gameContainerGo.AddGo(r.gameObject, rb.OriRow + "_" + rb.OriCol);
                    r.transform.localPosition = r.CurPosition;
                }
            }

            jewels_Refresh();

            levelEle.tarNumber = GameData.Instance.level;

            setLevelScore(GameData.Instance.level);

            tarScoreEle.SetNumber(GameConfig.levelScore);
            tarScoreStarElePlayed = false;

            targetClearedEle.Intial();

            // overBonus is the level-end bonus already added to the score before the page closed.
            // It is taken back because the resumed level can earn it again.
            GameData.Instance.scoreLevel -= GameData.Instance.overBonus;
            GameData.Instance.score -= GameData.Instance.overBonus;
            GameData.Instance.overBonus = 0;
            curScoreEle.SetNumber(GameData.Instance.score);
            
            // A loaded board skips the level popup and the drop and goes straight to play.
            GameData.Instance.state = GameState.Playing;

            BtnBombRefresh();
            BtnUndoRefresh();
        }

#endregion

#region Hand Game

        /// <summary>
        /// Resets the drop state and draws newRoundyList: distinct cell ids from 0 to 99, taken
        /// without replacement. Range(int, int) excludes its maximum, so levels 50-60 and 100-110
        /// get 2 to 4 ids, 61-70 and 111-120 get 5 to 7, and 71-80 and 121-130 get 7 to 9. Every
        /// other level gets none.
        /// </summary>
        void HandIntial()
        {
            generateRow = 9;
            generateRowDelay = 0.1f;
            roundyNum = 5;
            roundIndex = 0;

            newRoundyList.Clear();
            List<Int32> intIds = new List<Int32>();
            for (int i = 0; i < 100; i++)
            {
                intIds.Add(i);
            }
            int newJewelsNum = 0;
            // && binds tighter than ||, so each test reads as two separate level ranges.
            if (GameData.Instance.level > 49 && GameData.Instance.level < 61 || GameData.Instance.level > 99 && GameData.Instance.level < 111)
            {
                newJewelsNum = UnityEngine.Random.Range(2, 5);
            }
            else if (GameData.Instance.level > 60 && GameData.Instance.level < 71 || GameData.Instance.level > 110 && GameData.Instance.level < 121)
            {
                newJewelsNum = UnityEngine.Random.Range(5, 8);
            }
            else if (GameData.Instance.level > 70 && GameData.Instance.level < 81 || GameData.Instance.level > 120 && GameData.Instance.level < 131)
            {
                newJewelsNum = UnityEngine.Random.Range(7, 10);
            }
            for (int i = 0; i < newJewelsNum; i++)
            {
                int nowIndex = intIds[UnityEngine.Random.Range(0, intIds.Count)];
                newRoundyList.Add(nowIndex);
                intIds.Remove(nowIndex);
            }
        }

        /// <summary>
        /// Called every frame in Start. Every 0.1 s it creates one full row, from row 9 down to row
        /// 0, and writes each roundy to both arrays so that getRealIndex can read the neighbours
        /// made before it. After row 0 it waits one more second, then ends any save-me replay and
        /// switches to Playing.
        /// </summary>
        void HandJewelsAndPosition()
        {
            if (generateRow >= 0)
            {
                /*更新Row的时间间隔*/
                if (generateRowDelay > 0)
                {
                    generateRowDelay -= Time.deltaTime;
                }
                else
                {
                    // Once the drop has begun, closing the page makes the next session resume this
                    // board through LevelGet instead of starting over.
                    GameData.Instance.IsContinue = true;

                    generateRowDelay = 0.1f;

                    //每行生成
                    for (int col = 0; col < GameConfig.COLUMN; col++)
                    {
                        RoundyEle r = null;

                        if (isSaveMe)
                        {
                            // A save-me replay drops the same roundies again instead of generating
                            // new colours.
                            r = HandSaveRoundy(generateRow, col);
                        }
                        else
                        {
                            /*前1-49关生成颜色逻辑*/
                            if (GameData.Instance.level < 50)
                            {
                                roundIndex = getRealIndex(generateRow, col, roundyNum);
                                r = generateRoundy(roundIndex, roundyNum);
                            }
                            /*50-99关生成颜色逻辑*/
                            else if (GameData.Instance.level > 49 && GameData.Instance.level < 100)
                            {
                                // With no forced cells (levels 81 to 99), lpurple enters the
                                // picker as a sixth colour. With forced cells, the picker uses
                                // five colours and lpurple appears only at the chosen ids.
                                if (newRoundyList.Count == 0)
                                {
                                    roundyNum = 6;
                                    roundIndex = getRealIndex(generateRow, col, roundyNum);
                                    r = generateRoundy(roundIndex, roundyNum);
                                }
                                else
                                {
                                    // A cell's id is its row times COLUMN plus its column, the
                                    // same scheme HandIntial drew from.
                                    if (newRoundyList.Contains(generateRow * GameConfig.COLUMN + col))
                                    {
                                        r = ((GameObject)Instantiate(Res.GameObjects["Roundy"], new Vector3(0, 600F, 0), Quaternion.identity)).GetComponent<RoundyEle>();
                                        r.Initialize("lpurple");
                                    }
                                    else
                                    {
                                        roundyNum = 5;
                                        roundIndex = getRealIndex(generateRow, col, roundyNum);
                                        r = generateRoundy(roundIndex, roundyNum);
                                    }
                                }
                            }
                            /*100+生成颜色逻辑*/
                            else
                            {
                                // The same rule one colour up: with no forced cells white is a
                                // seventh picker colour, and with forced cells the picker uses six
                                // and white appears only at the chosen ids.
                                if (newRoundyList.Count == 0)
                                {
                                    roundyNum = 7;
                                    roundIndex = getRealIndex(generateRow, col, roundyNum);
                                    r = generateRoundy(roundIndex, roundyNum);
                                }
                                else
                                {
                                    if (newRoundyList.Contains(generateRow * GameConfig.COLUMN + col))
                                    {
                                        r = ((GameObject)Instantiate(Res.GameObjects["Roundy"], new Vector3(0, 600F, 0), Quaternion.identity)).GetComponent<RoundyEle>();
                                        r.Initialize("white");
                                    }
                                    else
                                    {
                                        roundyNum = 6;
                                        roundIndex = getRealIndex(generateRow, col, roundyNum);
                                        r = generateRoundy(roundIndex, roundyNum);
                                    }
                                }
                            }
                        }                        
                        // Both arrays get the roundy at once, because getRealIndex reads jewels_
                        // for the next cells in this row and in the rows below it.
                        jewels_Intial[generateRow, col] = r;
                        jewels_[generateRow, col] = r;
                        gameContainerGo.AddGo(r.gameObject, generateRow.ToString() + col.ToString());

                        r.Intial(generateRow, col);
                        r.SelectAction = RoundySelect;
                        r.SetIntialPosition();
                    }
                    // When row 0 is done, the one-second wait before play starts is primed here.
                    generateRow--;
                    if (generateRow < 0)
                    {
                        generateRowDelay = 1f;
                    }
                }
            }
            else
            {
                /*用于Row都生成完后的延长显示时间*/
                if (generateRowDelay > 0)
                {
                    generateRowDelay -= Time.deltaTime;
                }
                else
                {
                    if (isSaveMe)
                    {
                        // The replay is over, so the next levelClear builds a fresh container
                        // again.
                        isSaveMe = false;
                    }
                    GameData.Instance.state = GameState.Playing;
                }
            }
        }

        /// <summary>
        /// Returns the roundy that held this slot in the failed attempt, readied by ResetStatus for
        /// another drop.
        /// </summary>
        RoundyEle HandSaveRoundy(int row, int col)
        {
            RoundyEle r = jewels_Intial[row, col];
            r.ResetStatus();
            return r;
        }
        /// <summary>
        /// Clamps the index to the last colour allowed for roundyNum (4, 5 or 6), then instantiates
        /// the Roundy prefab with that index's colour. The default branch chooses one of the first
        /// five colours at random.
        /// </summary>
        RoundyEle generateRoundy(int roundyIndex, int roundyNum)
        {
            RoundyEle r = null;
            if (roundyNum == 5)
            {
                if (roundyIndex > 4)
                {
                    roundyIndex = 4;
                }
            }
            else if (roundyNum == 6)
            {
                if (roundyIndex > 5)
                {
                    roundyIndex = 5;
                }
            }
            else if (roundyNum == 7)
            {
                if (roundyIndex > 6)
                {
                    roundyIndex = 6;
                }
            }
            switch (roundyIndex)
            {
                case 0:
                    r = ((GameObject)Instantiate(Res.GameObjects["Roundy"], new Vector3(0, 600F, 0), Quaternion.identity)).GetComponent<RoundyEle>();
                    r.Initialize("yellow");
                    break;
                case 1:
                    r = ((GameObject)Instantiate(Res.GameObjects["Roundy"], new Vector3(0, 600F, 0), Quaternion.identity)).GetComponent<RoundyEle>();
                    r.Initialize("blue");
                    break;
                case 2:
                    r = ((GameObject)Instantiate(Res.GameObjects["Roundy"], new Vector3(0, 600F, 0), Quaternion.identity)).GetComponent<RoundyEle>();
                    r.Initialize("pink");
                    break;
                case 3:
                    r = ((GameObject)Instantiate(Res.GameObjects["Roundy"])).GetComponent<RoundyEle>();
                    r.Initialize("green");
                    break;
                case 4:
                    r = ((GameObject)Instantiate(Res.GameObjects["Roundy"], new Vector3(0, 600F, 0), Quaternion.identity)).GetComponent<RoundyEle>();
                    r.Initialize("red");
                    break;
                case 5:
                    r = ((GameObject)Instantiate(Res.GameObjects["Roundy"], new Vector3(0, 600F, 0), Quaternion.identity)).GetComponent<RoundyEle>();
                    r.Initialize("lpurple");
                    break;
                case 6:
                    r = ((GameObject)Instantiate(Res.GameObjects["Roundy"], new Vector3(0, 600F, 0), Quaternion.identity)).GetComponent<RoundyEle>();
                    r.Initialize("white");
                    break;
                default:
                    r = ((GameObject)Instantiate(Res.GameObjects["Roundy"], new Vector3(0, 600F, 0), Quaternion.identity)).GetComponent<RoundyEle>();
                    int randomA = UnityEngine.Random.Range(0, 5);
                    switch (randomA)
                    {
                        case 0:
                            r.Initialize("yellow");
                            break;
                        case 1:
                            r.Initialize("blue");
                            break;
                        case 2:
                            r.Initialize("pink");
                            break;
                        case 3:
                            r.Initialize("green");
                            break;
                        case 4:
                            r.Initialize("red");
                            break;
                    }
                    break;
            }
            return r;
        }
        /// <summary>
        /// Draws a colour uniformly from 0 to roundyNum-1. If the draw repeats preIndex and a
        /// second draw exceeds diappearRate, it rerolls among the other roundyNum-1 colours: values
        /// below preIndex stand, and the rest shift up by one to skip it. The chance of a repeat is
        /// therefore (1/roundyNum) * diappearRate; with 5 colours and a rate of 0.5 it is 0.1
        /// instead of 0.2. A preIndex of -1 never matches, so the draw stays uniform.
        /// </summary>
        int getIndex(int roundyNum, int preIndex, float diappearRate)//颜色轮播
        {
            int index = UnityEngine.Random.Range(0, roundyNum);
            if (preIndex == index)//（预判上一个方块颜色）
            {
                if (UnityEngine.Random.Range(0f, 1f) > diappearRate)//（依几率判定要不要出现与上一个颜色一样的方块）
                {
                    int lastpreIndex = UnityEngine.Random.Range(0, roundyNum - 1);
                    if (lastpreIndex < preIndex)
                    {
                        index = lastpreIndex;
                    }
                    else
                    {
                        index = lastpreIndex + 1;
                    }
                }
            }
            return index;
        }
        /// <summary>
        /// Weighted pick between the colour above (weight diappearRateV), the colour to the left
        /// (weight diappearRateH) and each of the other roundyNum-2 colours (weight 1 each). With 5
        /// colours and both rates 0.5, the total weight is 4, so the colour above and the colour to
        /// the left each have 0.125 and the other three share 0.75. Callers pass two different
        /// colours, so removing both leaves exactly roundyNum-2 entries for the final pick.
        /// </summary>
        int getIndexByRegion(float diappearRateV, float diappearRateH, int roundyNum, int preIndexV1, int preIndexH1)
        {
            int index = -1;
            float tarV = diappearRateV / (diappearRateV + diappearRateH + roundyNum - 2);
            float tarH = diappearRateH / (diappearRateV + diappearRateH + roundyNum - 2);
            double randomIndex = UnityEngine.Random.Range(0, 1f);

            List<Int32> pool = new List<Int32>();
            for (int i = 0; i < roundyNum; i++)
            {
                pool.Add(i);
            }
            if (randomIndex < tarV)
            {
                index = preIndexV1;
            }
            else if (randomIndex >= tarV && randomIndex < tarV + tarH)
            {
                index = preIndexH1;
            }
            else
            {
                pool.Remove(preIndexV1);
                pool.Remove(preIndexH1);
                index = pool[UnityEngine.Random.Range(0, roundyNum - 2)];
            }
            return index;
        }
        /// <summary>
        /// Chooses a new cell's colour index from neighbours already in jewels_: the cells at row +
        /// 1 and row + 2 in the same column, and at col - 1 and col - 2 in the same row. Rows are
        /// generated from 9 downward and columns from left to right, so these cells always exist
        /// already. A neighbour pair of one colour selects the _MIN rate for that direction, and a
        /// mixed pair selects the _MAX rate. getIndex or getIndexByRegion turns that rate into the
        /// chance of repeating the neighbour's colour.
        /// </summary>
        int getRealIndex(int generateRow, int generateCol, int roundyNum)
        {
            int tarIndex = -1;
            // Rows 9 and 8 cannot look two rows back, so they use only the cells to the left. The
            // exception is column 0 of row 8, which looks only at row 9.
            if (generateRow == 9 || generateRow == 8)
            {
                if (generateRow == 9 && generateCol == 0)
                {
                    tarIndex = UnityEngine.Random.Range(0, roundyNum);
                }
                else if (generateRow == 8 && generateCol == 0)
                {
                    int UpV = getRoundyIndex(jewels_[generateRow + 1, 0]);
                    tarIndex = getIndex(roundyNum, UpV, GameConfig.DISAPPEAR_RATE_V_MIN);
                }
                else
                {
                    if (generateCol > 1)
                    {
                        int LeftV = getRoundyIndex(jewels_[generateRow, generateCol - 1]);
                        int LeftV1 = getRoundyIndex(jewels_[generateRow, generateCol - 2]);
                        if (LeftV == LeftV1)
                        {
                            tarIndex = getIndex(roundyNum, LeftV, GameConfig.DISAPPEAR_RATE_H_MIN);
                        }
                        else
                        {
                            tarIndex = getIndex(roundyNum, LeftV, GameConfig.DISAPPEAR_RATE_H_MAX);
                        }
                    }
                    else
                    {
                        // Column 1 has a single cell to its left, so that one cell is used with
                        // the low rate.
                        int LeftV = getRoundyIndex(jewels_[generateRow, generateCol - 1]);
                        tarIndex = getIndex(roundyNum, LeftV, GameConfig.DISAPPEAR_RATE_H_MIN);
                    }
                }
            }
            else
            {
                // Columns 0 and 1 lack two cells to the left, so only the two cells at row + 1 and
                // row + 2 are used.
                if (generateCol == 0 || generateCol == 1)
                {
                    int UpV = getRoundyIndex(jewels_[generateRow + 1, generateCol]);
                    int UpV1 = getRoundyIndex(jewels_[generateRow + 2, generateCol]);
                    if (UpV == UpV1)//（预判下一个方块是否与上2个方块颜色一样）
                    {
                        tarIndex = getIndex(roundyNum, UpV, GameConfig.DISAPPEAR_RATE_V_MIN);
                    }
                    else
                    {
                        tarIndex = getIndex(roundyNum, UpV, GameConfig.DISAPPEAR_RATE_V_MAX);
                    }
                }
                else
                {
                    int UpV = getRoundyIndex(jewels_[generateRow + 1, generateCol]);
                    int UpV1 = getRoundyIndex(jewels_[generateRow + 2, generateCol]);
                    int LeftV = getRoundyIndex(jewels_[generateRow, generateCol - 1]);
                    int LeftV1 = getRoundyIndex(jewels_[generateRow, generateCol - 2]);
                    if (UpV == UpV1 && LeftV == LeftV1)//（预判两个方向的2个方块颜色是否一样）
                    {
                        // Both pairs match and their colours differ, so each direction gets its
                        // low rate in a single weighted pick.
                        if (UpV != LeftV)
                        {
                            tarIndex = getIndexByRegion(GameConfig.DISAPPEAR_RATE_V_MIN, GameConfig.DISAPPEAR_RATE_H_MIN, roundyNum, UpV, LeftV);
                        }
                        else
                        {
                            // The two directions agree on one colour. getIndexByRegion needs two
                            // distinct colours, so getIndex handles that one colour with the
                            // horizontal low rate.
                            tarIndex = getIndex(roundyNum, LeftV, GameConfig.DISAPPEAR_RATE_H_MIN);
                        }
                    }
                    else if (UpV == UpV1 && LeftV != LeftV1)//（预判Up方向的2个方块颜色是否一样）
                    {
                        if (UpV == LeftV)
                        {
                            tarIndex = getIndex(roundyNum, LeftV, GameConfig.DISAPPEAR_RATE_H_MIN);
                        }
                        else
                        {
                            tarIndex = getIndexByRegion(GameConfig.DISAPPEAR_RATE_V_MIN, GameConfig.DISAPPEAR_RATE_H_MAX, roundyNum, UpV, LeftV);
                        }
                    }
                    else if (UpV != UpV1 && LeftV == LeftV1)//（预判Left方向的2个方块颜色是否一样）
                    {
                        if (UpV == LeftV)
                        {
                            tarIndex = getIndex(roundyNum, LeftV, GameConfig.DISAPPEAR_RATE_H_MIN);
                        }
                        else
                        {
                            tarIndex = getIndexByRegion(GameConfig.DISAPPEAR_RATE_V_MAX, GameConfig.DISAPPEAR_RATE_H_MIN, roundyNum, UpV, LeftV);
                        }
                    }
                    else
                    {
                        if (UpV == LeftV)
                        {
                            tarIndex = getIndex(roundyNum, LeftV, GameConfig.DISAPPEAR_RATE_H_MIN);
                        }
                        else
                        {
                            tarIndex = getIndexByRegion(GameConfig.DISAPPEAR_RATE_V_MAX, GameConfig.DISAPPEAR_RATE_H_MAX, roundyNum, UpV, LeftV);
                        }
                    }
                }
            }
            return tarIndex;
        }
        /// <summary>
        /// Maps a colour name to the index the pickers use. An empty cell or an unknown name gives
        /// -1, which getIndex never matches.
        /// </summary>
        int getRoundyIndex(RoundyEle r)
        {
            int index = -1;
            if (r == null)
            {

            }
            else
            {
                if ("yellow".Equals(r.jewName))
                {
                    index = 0;
                }
                else if ("blue".Equals(r.jewName))
                {
                    index = 1;
                }
                else if ("pink".Equals(r.jewName))
                {
                    index = 2;
                }
                else if ("green".Equals(r.jewName))
                {
                    index = 3;
                }
                else if ("red".Equals(r.jewName))
                {
                    index = 4;
                }
                else if ("lpurple".Equals(r.jewName))
                {
                    index = 5;
                }
                else if ("white".Equals(r.jewName))
                {
                    index = 6;
                }
            }
            return index;
        }
#endregion

#region AllJewels
        /// <summary>
        /// Clears visit and selection marks on live roundies and empties the current selection,
        /// before a new flood fill or a bomb.
        /// </summary>
        void IntialFindJewels()
        {
            for (int row = 0; row < GameConfig.ROW; row++)
            {
                for (int col = 0; col < GameConfig.COLUMN; col++)
                {
                    RoundyEle jew = jewels_[row, col];
                    if (jew != null && !jew.IsDisappear)
                    {
                        jew.IsCheck = false;
                        jew.IsSelected = false;
                    }
                }
            }
            findJewelsClick.Clear();
        }
#endregion

#region Input Jewels

        /// <summary>
        /// Tap handler given to every roundy. In bomb mode a tap removes only that roundy, for
        /// coins. Otherwise the first tap selects the tapped roundy's equal-colour group, and a
        /// second tap on any member of a group of two or more pops it; a tap elsewhere starts a new
        /// selection. Every pop increments steps and appends to the score, coin and trace lists, so
        /// Undo can reverse it.
        /// </summary>
        public void RoundySelect(RoundyEle roundyEle)
        {
            // Taps are ignored while columns are still sliding toward column 0, and after the
            // level has ended.
            if (RoundyEle.LeftCount > 0 || isLevelOver)
            {
                return;
            }
            if (IsBomb)
            {
                // The bomb price doubles with each use: COIN_BOMB * 2^bombTimes, so the fourth
                // bomb (bombTimes 3) costs eight times COIN_BOMB.
                int tarBombCost = Convert.ToInt32(GameConfig.COIN_BOMB * Math.Pow(2, GameData.Instance.bombTimes));
                if (PlayerData.Instance.Coins < tarBombCost)
                {
                    NeedMoreCoinPop.Instance.CoinsNeedMore = tarBombCost - PlayerData.Instance.Coins;

                    NeedMoreCoinPop.Instance.Show(true);
                    return;
                }
                GameData.Instance.bombTimes++;
                PlayerData.Instance.Coins -= tarBombCost;
                curCoinEle.tarNumber = PlayerData.Instance.Coins;
                // Size of the coin-cost effect: after the increment, bombTimes 1 to 5 gives 5, 7,
                // 9, 11 and 13, and any later bomb gives 15.
                if (GameData.Instance.bombTimes < 6)
                {
                    playCostContainerEle.CoinCount += (3+GameData.Instance.bombTimes*2);
                }
                else
                {
                    playCostContainerEle.CoinCount += 15;
                }
                
                UpEle upEle = frontContainer.gameObject.AddGo("UpEle").AddComponent<UpEle>();
                upEle.Initialize_CoinCost("-"+ tarBombCost.ToString(), new Vector3(-138.5f, -254f, 0f));

                // Emptying findJewelsClick here means Rewards_Effect grants nothing for a bomb but
                // still records a zero coin entry for this step.
                IntialFindJewels();
                roundyEle.SetDisappear_Bomb();
                // steps rises before the trace is written, so the removal marker (-1, -1) belongs
                // to the new step.
                jewels_[roundyEle.Row, roundyEle.Col] = null;
                GameData.Instance.steps++;
                GameData.Instance.jewSteps[roundyEle.OriRow][roundyEle.OriCol].Add(new Vector3(-1, -1, GameData.Instance.steps));
                // A zero score entry keeps scoreSteps at one entry per step for Undo.
                GameData.Instance.scoreSteps.Add(0);
                handleStepMove();

                Rewards_Effect();
                // IsBomb is cleared only after handleStepMove, which reads it to choose the fall
                // delay.
                IsBomb = false;
                BtnBombRefresh();
                BtnUndoRefresh();
                return;
            }
            // Drops members that were removed or moved off the grid since the selection was made.
            for (int i = findJewelsClick.Count - 1; i >= 0; i--)
            {
                RoundyEle rTemp = findJewelsClick[i];
                if (rTemp == null || rTemp.IsDisappear || rTemp.Row < 0 || rTemp.Col < 0)
                {
                    findJewelsClick.Remove(rTemp);
                }
            }
            // A second tap pops the group only if the earlier selection still has two or more
            // members after pruning and contains the tapped roundy.
            if (findJewelsClick.Count >= 2)
            {
                if (findJewelsClick.Contains(roundyEle))
                {
                    GameData.Instance.steps++;
                    DisappearSerial = 0;
                    DisappearList.Clear();
                    for (int i = 0; i < findJewelsClick.Count; i++)
                    {
                        DisappearList.Add(i);
                    }
                    averagePosition = Vector3.zero;
                    // Members are popped in random order, and each SetDisappear receives the
                    // member's position in the selection plus one.
                    while (DisappearList.Count > 0)
                    {
                        int randomIndex = UnityEngine.Random.Range(0, DisappearList.Count);
                        RoundyEle rTemp = findJewelsClick[DisappearList[randomIndex]];
                        rTemp.SetDisappear(DisappearList[randomIndex] + 1);
                        jewels_[rTemp.Row, rTemp.Col] = null;
                        GameData.Instance.jewSteps[rTemp.OriRow][rTemp.OriCol].Add(new Vector3(-1, -1, GameData.Instance.steps));
                        averagePosition = averagePosition + rTemp.transform.localPosition;
                        DisappearList.Remove(DisappearList[randomIndex]);
                        DisappearSerial++;
                    }
                    averagePosition = averagePosition / findJewelsClick.Count;
                    // A group of n scores n * n * 5: 4 blocks give 80 and 10 blocks give 500.
                    GameData.Instance.scoreLevel += findJewelsClick.Count * findJewelsClick.Count * 5;
                    GameData.Instance.score += findJewelsClick.Count * findJewelsClick.Count * 5;
                    curScoreEle.tarNumber = GameData.Instance.score;

                    GetScoreItemAllEle getScoreItemAllEle = frontContainer.gameObject.AddGo("GetScoreItemAllEle").AddComponent<GetScoreItemAllEle>();
                    getScoreItemAllEle.Initialize();
                    getScoreItemAllEle.transform.localPosition = averagePosition;
                    getScoreItemAllEle.PlayEffect((findJewelsClick.Count * findJewelsClick.Count * 5).ToString());
                    if (findJewelsClick.Count > PlayerData.Instance.BestPop)
                    {
                        PlayerData.Instance.BestPop = findJewelsClick.Count;
                    }
                    GameData.Instance.scoreSteps.Add(findJewelsClick.Count * findJewelsClick.Count * 5);

                    handleStepMove();

                    Rewards_Effect();
                    BtnUndoRefresh();
                    return;
                }
            }
            // No pop happened, so this tap starts a fresh selection from the tapped roundy.
            IntialFindJewels();

            findJewelsClick.Add(roundyEle);
            // A fromI of -1 makes the flood fill check all four neighbours of the seed.
            FindCanDecJewels(roundyEle, -1, false);
            if (findJewelsClick.Count >= 2)
            {
                for (int i = 0; i < findJewelsClick.Count; i++)
                {
                    RoundyEle rTemp = findJewelsClick[i];
                    rTemp.IsSelected = true;
                }
                if (CommonSetting.Instance.IsSound)
                {
                    if (CommonSetting.Instance.IsWaSound)
                    {
                        // Random.Range(0, 2) with ints gives 0 or 1, so one of two select clips
                        // plays at random.
                        AudioSource.PlayClipAtPoint(Res.AudioClips[string.Format("select{0}", UnityEngine.Random.Range(0, 2))], new Vector3(0f, 0f, 0f));
                    }
                    else
                    {
                        AudioSource.PlayClipAtPoint(Res.AudioClips[String.Format("select{0}", "2")], new Vector3(0f, 0f, 0f));
                    }
                }
                // The preview shows the points the group would score if it were popped.
                String getScoreText = findJewelsClick.Count + " blocks + " + findJewelsClick.Count * findJewelsClick.Count * 5 + " points";
                getScoreEle.PlayEffect(getScoreText);
            }
        }
        /// <summary>
        /// Flood fill from jew across same-colour orthogonal neighbours; IsCheck marks each visited
        /// roundy. fromI is the direction just moved (0 toward row + 1, 1 toward row - 1, 2 toward
        /// col + 1, 3 toward col - 1, -1 for the seed), and the neighbour back in the opposite
        /// direction is skipped. In auto-detect mode a check only records a match, and the method
        /// stops at the first one, so it only answers whether jew has an equal-colour neighbour.
        /// </summary>
        void FindCanDecJewels(RoundyEle jew, int fromI, bool isAutoDetech)
        {
            if (jew.IsCheck)
            {
                return;
            }
            jew.IsCheck = true;
            switch (fromI)
            {
                case 0://isUp
                    if (jew.Row < 9)
                    {
                        bool haveIt = checkThisJewels(jewels_[jew.Row + 1, jew.Col], jew.jewName, 0, isAutoDetech);
                        if (isAutoDetech)
                        {
                            if (haveIt)
                            {
                                // break leaves the switch, so the remaining directions are not
                                // checked once a match is found.
                                break;
                            }
                        }
                    }
                    if (jew.Col < 9)
                    {
                        bool haveIt = checkThisJewels(jewels_[jew.Row, jew.Col + 1], jew.jewName, 2, isAutoDetech);
                        if (isAutoDetech)
                        {
                            if (haveIt)
                            {
                                break;
                            }
                        }
                    }
                    if (jew.Col > 0)
                    {
                        checkThisJewels(jewels_[jew.Row, jew.Col - 1], jew.jewName, 3, isAutoDetech);
                    }
                    break;
                case 1://isDown
                    if (jew.Row > 0)
                    {
                        bool haveIt = checkThisJewels(jewels_[jew.Row - 1, jew.Col], jew.jewName, 1, isAutoDetech);
                        if (isAutoDetech)
                        {
                            if (haveIt)
                            {
                                break;
                            }
                        }
                    }
                    if (jew.Col < 9)
                    {
                        bool haveIt = checkThisJewels(jewels_[jew.Row, jew.Col + 1], jew.jewName, 2, isAutoDetech);
                        if (isAutoDetech)
                        {
                            if (haveIt)
                            {
                                break;
                            }
                        }
                    }
                    if (jew.Col > 0)
                    {
                        checkThisJewels(jewels_[jew.Row, jew.Col - 1], jew.jewName, 3, isAutoDetech);
                    }

                    break;
                case 2://isRight
                    if (jew.Row < 9)
                    {
                        bool haveIt = checkThisJewels(jewels_[jew.Row + 1, jew.Col], jew.jewName, 0, isAutoDetech);
                        if (isAutoDetech)
                        {
                            if (haveIt)
                            {
                                break;
                            }
                        }
                    }
                    if (jew.Row > 0)
                    {
                        bool haveIt = checkThisJewels(jewels_[jew.Row - 1, jew.Col], jew.jewName, 1, isAutoDetech);
                        if (isAutoDetech)
                        {
                            if (haveIt)
                            {
                                break;
                            }
                        }
                    }
                    if (jew.Col < 9)
                    {
                        checkThisJewels(jewels_[jew.Row, jew.Col + 1], jew.jewName, 2, isAutoDetech);
                    }
                    break;
                case 3://isLeft
                    if (jew.Row < 9)
                    {
                        bool haveIt = checkThisJewels(jewels_[jew.Row + 1, jew.Col], jew.jewName, 0, isAutoDetech);
                        if (isAutoDetech)
                        {
                            if (haveIt)
                            {
                                break;
                            }
                        }
                    }
                    if (jew.Row > 0)
                    {
                        bool haveIt = checkThisJewels(jewels_[jew.Row - 1, jew.Col], jew.jewName, 1, isAutoDetech);
                        if (isAutoDetech)
                        {
                            if (haveIt)
                            {
                                break;
                            }
                        }
                    }
                    if (jew.Col > 0)
                    {
                        checkThisJewels(jewels_[jew.Row, jew.Col - 1], jew.jewName, 3, isAutoDetech);
                    }
                    break;
                default:
                    if (jew.Row < 9)
                    {
                        bool haveIt = checkThisJewels(jewels_[jew.Row + 1, jew.Col], jew.jewName, 0, isAutoDetech);
                        if (isAutoDetech)
                        {
                            if (haveIt)
                            {
                                break;
                            }
                        }
                    }
                    if (jew.Row > 0)
                    {
                        bool haveIt = checkThisJewels(jewels_[jew.Row - 1, jew.Col], jew.jewName, 1, isAutoDetech);
                        if (isAutoDetech)
                        {
                            if (haveIt)
                            {
                                break;
                            }
                        }
                    }
                    if (jew.Col < 9)
                    {
                        bool haveIt = checkThisJewels(jewels_[jew.Row, jew.Col + 1], jew.jewName, 2, isAutoDetech);
                        if (isAutoDetech)
                        {
                            if (haveIt)
                            {
                                break;
                            }
                        }
                    }
                    if (jew.Col > 0)
                    {
                        checkThisJewels(jewels_[jew.Row, jew.Col - 1], jew.jewName, 3, isAutoDetech);
                    }
                    break;
            }
        }

        /// <summary>
        /// Tests one neighbour cell, which must be live, on the grid and of the same colour. In
        /// auto-detect mode a match is appended to findJewelsAutoDetech without recursing. In click
        /// mode the neighbour must also be in Normal state and not yet selected; it is then added
        /// to findJewelsClick, and the flood fill continues from it in direction fromI.
        /// </summary>
        bool checkThisJewels(RoundyEle jew, string jewName, int fromI, bool isAutoDetech)
        {
            bool haveIt = false;
            if (null != jew && !jew.IsDisappear && jew.Row >= 0 && jew.Col >= 0 && jew.jewName.Equals(jewName))
            {
                if (isAutoDetech)
                {
                    findJewelsAutoDetech.Add(jew);
                    haveIt = true;
                    return haveIt;
                }
                if (jew.state == RoundyState.Normal)
                {

                    if (!findJewelsClick.Contains(jew))
                    {
                        findJewelsClick.Add(jew);
                        haveIt = true;
                        FindCanDecJewels(jew, fromI, isAutoDetech);
                    }
                }
            }
            return haveIt;
        }

        /// <summary>
        /// Answers whether any move remains, returning true as soon as some live roundy has an
        /// equal-colour orthogonal neighbour. IsCheck flags are cleared first, because the click
        /// flood fill leaves them set.
        /// </summary>
        bool FindCanDecJewels()
        {
            if (jewels_ == null)
            {
                return false;
            }

            for (int row = 0; row < GameConfig.ROW; row++)
            {
                for (int col = 0; col < GameConfig.COLUMN; col++)
                {
                    RoundyEle jew = jewels_[row, col];
                    if (jew != null && !jew.IsDisappear)
                    {
                        jew.IsCheck = false;
                    }
                }
            }
            // Each column is scanned from row 9 and stops at the first gap. handleStepMove packs
            // every column toward row 9, so no live roundy lies past a gap.
            for (int col = 9; col >= 0; col--)
            {
                for (int row = 9; row >= 0; row--)
                {
                    RoundyEle jew = jewels_[row, col];
                    if (jew == null || jew.IsDisappear)
                    {
                        break;
                    }
                    else
                    {
                        if (jew.IsCheck)
                        {
                            continue;
                        }
                        findJewelsAutoDetech.Clear();
                        findJewelsAutoDetech.Add(jew);
                        FindCanDecJewels(jew, -1, true);
                        // The seed itself is the first entry, so a count above one means a match
                        // was found.
                        if (findJewelsAutoDetech.Count > 1)
                        {
                            return true;
                           
                        }
                    }
                }
            }
            return false;
        }
#endregion

#region HandelJewelsPosition
        /// <summary>
        /// Compacts the live grid after a pop in two passes and records each move in GameData's
        /// traces for the current step. First, each column's live roundies are packed toward row 9
        /// in their existing order, with a fall delay that grows with the number just popped (two
        /// units after a bomb). Then empty columns are dropped and the remaining columns shift
        /// toward column 0.
        /// </summary>
        void handleStepMove()
        {
            for (int col = 0; col < GameConfig.COLUMN; col++)
            {
                RoundyEle_ROW.Clear();

                for (int row = 9; row >= 0; row--)
                {
                    RoundyEle r = jewels_[row, col];
                    if (r != null && !r.IsDisappear)
                    {
                        RoundyEle_ROW.Add(r);
                    }
                }
                //RowVerify Begin
                for (int row = 9; row >= 0; row--)
                {
                    RoundyEle rOb = null;
                    if (RoundyEle_ROW.Count > 0)
                    {
                        rOb = RoundyEle_ROW[0];
                        RoundyEle_ROW.RemoveAt(0);
                    }
                    jewels_[row, col] = rOb;
                    if (jewels_[row, col] != null && !jewels_[row, col].IsDisappear)
                    {
                        if (jewels_[row, col].Row != row)
                        {
                            jewels_[row, col].Row = row;
                            jewels_[row, col].IsNormal = false;
                            jewels_[row, col].IsFall = true;
                            jewels_[row, col].FallDelay = findJewelsClick.Count * RoundyEle.DisappearDelayDefault;
                            if (IsBomb)
                            {
                                jewels_[row, col].FallDelay = 2 * RoundyEle.DisappearDelayDefault;
                            }
                            jewels_[row, col].ResetTarPosition();
                            GameData.Instance.jewSteps[jewels_[row, col].OriRow][jewels_[row, col].OriCol].Add(new Vector3(jewels_[row, col].Row, jewels_[row, col].Col, GameData.Instance.steps));
                        }
                    }
                }
                //RowVerify Over
            }
            // A column counts as filled if any of its cells is non-null.
            RoundyEle_COLUMN.Clear();
            for (int col = 0; col < GameConfig.COLUMN; col++)
            {
                for (int row = 9; row >= 0; row--)
                {
                    if (jewels_[row, col] != null)
                    {
                        RoundyEle_COLUMN.Add(col);
                        break;
                    }
                }
            }
            // Columns only shift when at least one column emptied out.
            if (RoundyEle_COLUMN.Count < GameConfig.COLUMN)
            {
                for (int colNew = 0; colNew < GameConfig.COLUMN; colNew++)
                {
                    if (RoundyEle_COLUMN.Count > 0)
                    {
                        // RoundyEle_COLUMN is in ascending order, so colRe is never less than
                        // colNew, and each source column is read before this loop overwrites it.
                        int colRe = RoundyEle_COLUMN[0];
                        RoundyEle_COLUMN.RemoveAt(0);

                        for (int row = 9; row >= 0; row--)
                        {
                            jewels_[row, colNew] = jewels_[row, colRe];
                            if (jewels_[row, colNew] != null && !jewels_[row, colNew].IsDisappear)
                            {
                                if (jewels_[row, colNew].Col != colNew)
                                {
                                    jewels_[row, colNew].Col = colNew;
                                    jewels_[row, colNew].IsNormal = false;
                                    jewels_[row, colNew].IsLeft = true;
                                    jewels_[row, colNew].ResetTarPosition();
                                    // A roundy that also fell in this step already has a trace
                                    // entry for it. That entry is rewritten with the final row and
                                    // column, so each roundy has at most one entry per step, which
                                    // is what Undo pops.
                                    if (GameData.Instance.jewSteps[jewels_[row, colNew].OriRow][jewels_[row, colNew].OriCol][GameData.Instance.jewSteps[jewels_[row, colNew].OriRow][jewels_[row, colNew].OriCol].Count - 1].z == GameData.Instance.steps)
                                    {
                                        Vector3 courRCS = GameData.Instance.jewSteps[jewels_[row, colNew].OriRow][jewels_[row, colNew].OriCol][GameData.Instance.jewSteps[jewels_[row, colNew].OriRow][jewels_[row, colNew].OriCol].Count - 1];
                                        courRCS.x = jewels_[row, colNew].Row;
                                        courRCS.y = jewels_[row, colNew].Col;
                                        courRCS.z = GameData.Instance.steps;
                                        GameData.Instance.jewSteps[jewels_[row, colNew].OriRow][jewels_[row, colNew].OriCol][GameData.Instance.jewSteps[jewels_[row, colNew].OriRow][jewels_[row, colNew].OriCol].Count - 1] = courRCS;
                                    }
                                    else
                                    {
                                        GameData.Instance.jewSteps[jewels_[row, colNew].OriRow][jewels_[row, colNew].OriCol].Add(new Vector3(jewels_[row, colNew].Row, jewels_[row, colNew].Col, GameData.Instance.steps));
                                    }
                                }
                            }
                            else
                            {
                                jewels_[row, colNew] = null;
                            }
                        }
                    }
                    else
                    {
                        // Columns past the last filled one are emptied.
                        for (int row = 9; row >= 0; row--)
                        {
                            jewels_[row, colNew] = null;
                        }
                    }
                }
            }
        }
#endregion

#region Undo
        /// <summary>
        /// Reverses the latest step after charging COIN_UNDO * 2^undoTimes. The last entries of
        /// coinsSteps and scoreSteps take back that step's coins and score. Each roundy whose trace
        /// ends with an entry for that step drops the entry and returns to the row and column of
        /// the entry before it, which therefore must exist. jewels_Refresh then rebuilds the live
        /// grid from the restored positions.
        /// </summary>
        void Undo()
        {
            // The checks run again because the confirm popup calls this after the earlier check in
            // OnUndoRelease.
            if (GameData.Instance.steps <= 0)
            {
                return;
            }
            int tarUndoCost = Convert.ToInt32(GameConfig.COIN_UNDO * Math.Pow(2, GameData.Instance.undoTimes));
            if (PlayerData.Instance.Coins < tarUndoCost)
            {
                NeedMoreCoinPop.Instance.CancelAction = null;
                NeedMoreCoinPop.Instance.CoinsNeedMore = tarUndoCost - PlayerData.Instance.Coins;
                NeedMoreCoinPop.Instance.Show(true);
                return;
            }
            GameData.Instance.undoTimes++;
            PlayerData.Instance.Coins -= tarUndoCost;
            curCoinEle.tarNumber = PlayerData.Instance.Coins;
            int nowStep = GameData.Instance.steps;
            int lastStep = nowStep - 1;
            GameData.Instance.steps--;
            //undo score
            int extraCoin = GameData.Instance.coinsSteps[GameData.Instance.coinsSteps.Count - 1];
            GameData.Instance.coinsSteps.RemoveAt(GameData.Instance.coinsSteps.Count - 1);
            if (extraCoin > 0)
            {
                PlayerData.Instance.Coins -= extraCoin;
                curCoinEle.tarNumber = PlayerData.Instance.Coins;
                playCostContainerEle.CoinCount = 3;
                UpEle upEle = frontContainer.gameObject.AddGo("UpEle").AddComponent<UpEle>();
                upEle.Initialize_CoinCost("-" + extraCoin.ToString(), new Vector3(-138.5f, -254f, 0f));
            }
            int extraScore = GameData.Instance.scoreSteps[GameData.Instance.scoreSteps.Count - 1];
            GameData.Instance.scoreSteps.RemoveAt(GameData.Instance.scoreSteps.Count - 1);
            if (extraScore > 0)
            {
                GameData.Instance.scoreLevel -= extraScore;
                GameData.Instance.score -= extraScore;
                curScoreEle.tarNumber = GameData.Instance.score;
            }
            // Falling back under the target resets the target-cleared effect, so it can play again
            // when the target is reached a second time.
            if (GameData.Instance.score < GameConfig.levelScore)
            {
                targetClearedEle.Intial();
            }

            // Resove jewels trace.
            for (int i = 0; i < GameConfig.ROW; i++)
            {
                for (int j = 0; j < GameConfig.COLUMN; j++)
                {
                    List<Vector3> traceStep = GameData.Instance.jewSteps[i][j];
                    // Only roundies that were removed or moved in the step being undone have a
                    // last entry stamped with nowStep.
                    if (Convert.ToInt32(traceStep[traceStep.Count - 1].z) == nowStep)
                    {
                        //位移撤销 或 消除撤销
                        Vector3 tempTarget = traceStep[traceStep.Count - 1];
                        traceStep.RemoveAt(traceStep.Count - 1);
                        Vector3 courTemp = traceStep[traceStep.Count - 1];
                        jewels_Intial[i, j].Row = Convert.ToInt32(courTemp.x);
                        jewels_Intial[i, j].Col = Convert.ToInt32(courTemp.y);

                        // A removal marker means the roundy was popped in that step. It reappears
                        // by scaling up from zero at its restored cell instead of sliding back.
                        if (Convert.ToInt32(tempTarget.x) == -1 && Convert.ToInt32(tempTarget.y) == -1)
                        {
                            jewels_Intial[i, j].ResetStatus();
                            jewels_Intial[i, j].IsUndo_Scale = true;
                            jewels_Intial[i, j].ResetTarPosition();
                            jewels_Intial[i, j].CurPosition = jewels_Intial[i, j].TarPosition;
                            jewels_Intial[i, j].gameObject.transform.localScale = new Vector3(0, 0, 0);
                        }
                        else
                        {
                            jewels_Intial[i, j].ResetStatus();
                            jewels_Intial[i, j].IsUndo_Move = true;
                            jewels_Intial[i, j].ResetTarPosition();
                        }
                    }
                }
            }
            jewels_Refresh();
            BtnUndoRefresh();

            //底层数据修正
            AchievementData.Instance.undoTimesAll++;
        }
        /// <summary>
        /// Rebuilds jewels_ from jewels_Intial: each roundy goes to the cell named by its Row and
        /// Col, and those with -1 are left out. Every slot of jewels_Intial must hold a roundy,
        /// because it is read without a null check.
        /// </summary>
        void jewels_Refresh()
        {
            for (int row = 0; row < GameConfig.ROW; row++)
            {
                for (int col = 0; col < GameConfig.COLUMN; col++)
                {
                    jewels_[row, col] = null;
                }
            }
            for (int row = 0; row < GameConfig.ROW; row++)
            {
                for (int col = 0; col < GameConfig.COLUMN; col++)
                {
                    RoundyEle jewel = jewels_Intial[row, col];
                    if (jewel.Row != -1 && jewel.Col != -1)
                    {
                        jewels_[jewel.Row, jewel.Col] = jewel;
                    }
                }
            }
        }
#endregion

#region Rewards
        /// <summary>
        /// Coin reward by the size of the group just popped: 8-11 gives 5, 12-15 gives 15, 16-19
        /// gives 30, 20-23 gives 50, and 24 or more gives 100. Each tier has its own banner and
        /// achievement counter, and the banner's argument grows with size (10 blocks give 1.6).
        /// CoinAdd is pushed to coinsSteps on every call, including 0 for smaller groups and bombs,
        /// so the list keeps one entry per step for Undo.
        /// </summary>
        void Rewards_Effect()
        {
            CoinAdd = 0;
            if (findJewelsClick.Count >= 8 && findJewelsClick.Count <= 11)
            {
                CoinAdd = 5;
                PlayerData.Instance.Coins += CoinAdd;
                AchievementData.Instance.coinGetAll += CoinAdd;
                curCoinEle.tarNumber = PlayerData.Instance.Coins;

                UpEle upEle = frontContainer.gameObject.AddGo("UpEle").AddComponent<UpEle>();
                upEle.Initialize_CoinCost("+5", new Vector3(-138.5f, -254f, 0f));

                playAddContainerEle.CurPosition = averagePosition;
                playAddContainerEle.TarPosition = new Vector3(-206f, -260f, 0);
                playAddContainerEle.CoinCount += 3;

                AchievementData.Instance.niceTimesAll++;
                
                // When the banner finishes it runs AchievementDetection, so combo achievements are
                // checked after the banner has played.
                niceEle.CompleteAction = AchievementDetection;
                niceEle.PlayEffect(findJewelsClick.Count * 0.1f + 0.6f);
            }
            else if (findJewelsClick.Count >= 12 && findJewelsClick.Count <= 15)
            {
                CoinAdd = 15;
                PlayerData.Instance.Coins += CoinAdd;
                AchievementData.Instance.coinGetAll += CoinAdd;
                curCoinEle.tarNumber = PlayerData.Instance.Coins;

                UpEle upEle = frontContainer.gameObject.AddGo("UpEle").AddComponent<UpEle>();
                upEle.Initialize_CoinCost("+15", new Vector3(-138.5f, -254f, 0f));

                playAddContainerEle.CurPosition = averagePosition;
                playAddContainerEle.TarPosition = new Vector3(-206f, -260f, 0);
                playAddContainerEle.CoinCount += 5;

                AchievementData.Instance.excellentTimesAll++;
                
                nExcellentEle.CompleteAction = AchievementDetection;
                nExcellentEle.PlayEffect(findJewelsClick.Count * 0.1f + 0.6f);
            }
            else if (findJewelsClick.Count >= 16 && findJewelsClick.Count <= 19)
            {
                CoinAdd = 30;
                PlayerData.Instance.Coins += CoinAdd;
                AchievementData.Instance.coinGetAll += CoinAdd;
                curCoinEle.tarNumber = PlayerData.Instance.Coins;

                UpEle upEle = frontContainer.gameObject.AddGo("UpEle").AddComponent<UpEle>();
                upEle.Initialize_CoinCost("+30", new Vector3(-138.5f, -254f, 0f));

                playAddContainerEle.CurPosition = averagePosition;
                playAddContainerEle.TarPosition = new Vector3(-206f, -260f, 0);
                playAddContainerEle.CoinCount += 8;

                AchievementData.Instance.perfectTimesAll++;

                nPerfectEle.CompleteAction = AchievementDetection;
                nPerfectEle.PlayEffect(findJewelsClick.Count * 0.1f + 0.6f);
            }
            else if (findJewelsClick.Count >= 20 && findJewelsClick.Count <= 23)
            {
                CoinAdd = 50;
                PlayerData.Instance.Coins += CoinAdd;
                AchievementData.Instance.coinGetAll += CoinAdd;
                curCoinEle.tarNumber = PlayerData.Instance.Coins;

                UpEle upEle = frontContainer.gameObject.AddGo("UpEle").AddComponent<UpEle>();
                upEle.Initialize_CoinCost("+50", new Vector3(-138.5f, -254f, 0f));

                playAddContainerEle.CurPosition = averagePosition;
                playAddContainerEle.TarPosition = new Vector3(-206f, -260f, 0);
                playAddContainerEle.CoinCount += 11;

                AchievementData.Instance.impossibleTimesAll++;

                nImpossibleEle.CompleteAction = AchievementDetection;
                nImpossibleEle.PlayEffect(findJewelsClick.Count * 0.1f + 0.6f);
            }
            else if (findJewelsClick.Count >= 24)
            {
                CoinAdd = 100;
                PlayerData.Instance.Coins += CoinAdd;
                AchievementData.Instance.coinGetAll += CoinAdd;
                curCoinEle.tarNumber = PlayerData.Instance.Coins;

                UpEle upEle = frontContainer.gameObject.AddGo("UpEle").AddComponent<UpEle>();
                upEle.Initialize_CoinCost("+100", new Vector3(-138.5f, -254f, 0f));

                playAddContainerEle.CurPosition = averagePosition;
                playAddContainerEle.TarPosition = new Vector3(-206f, -260f, 0);
                playAddContainerEle.CoinCount += 13;

                AchievementData.Instance.ohMyGodTimesAll++;

                nGodEle.CompleteAction = AchievementDetection;
                nGodEle.PlayEffect(findJewelsClick.Count * 0.1f + 0.6f);
            }
            GameData.Instance.coinsSteps.Add(CoinAdd);
        }

        /// <summary>
        /// Unlocks at most one combo achievement per call: the first whose counter has passed its
        /// threshold. Disabling the component stops Unity from calling Update and GameUpdate until
        /// the popup calls AchievementComplete.
        /// </summary>
        void AchievementDetection()
        {
            if (!AchievementData.Instance.achi_excellent_500 && AchievementData.Instance.excellentTimesAll >= 500)
            {
                AchievementData.Instance.achi_excellent_500 = true;
                AchievementData.Instance.achievementType = AchievementData.Excellent_500;

                this.enabled = false;
                AchievementPop.Instance.CompleteAction = AchievementComplete;
                AchievementPop.Instance.Show(false);
            }
            else if (!AchievementData.Instance.achi_perfect_100 && AchievementData.Instance.perfectTimesAll >= 100)
            {
                AchievementData.Instance.achi_perfect_100 = true;
                AchievementData.Instance.achievementType = AchievementData.Perfect_100;

                this.enabled = false;
                AchievementPop.Instance.CompleteAction = AchievementComplete;
                AchievementPop.Instance.Show(false);
            }
            else if (!AchievementData.Instance.achi_impossible_50 && AchievementData.Instance.impossibleTimesAll >= 50)
            {
                AchievementData.Instance.achi_impossible_50 = true;
                AchievementData.Instance.achievementType = AchievementData.Impossible_50;

                this.enabled = false;
                AchievementPop.Instance.CompleteAction = AchievementComplete;
                AchievementPop.Instance.Show(false);
            }
            else if (!AchievementData.Instance.achi_ohmygod_10 && AchievementData.Instance.ohMyGodTimesAll >= 10)
            {
                AchievementData.Instance.achi_ohmygod_10 = true;
                AchievementData.Instance.achievementType = AchievementData.OhMyGod_10;

                this.enabled = false;
                AchievementPop.Instance.CompleteAction = AchievementComplete;
                AchievementPop.Instance.Show(false);
            }
            else if (!AchievementData.Instance.achi_ohmygod_200 && AchievementData.Instance.ohMyGodTimesAll >= 200)
            {
                AchievementData.Instance.achi_ohmygod_200 = true;
                AchievementData.Instance.achievementType = AchievementData.OhMyGod_200;

                this.enabled = false;
                AchievementPop.Instance.CompleteAction = AchievementComplete;
                AchievementPop.Instance.Show(false);
            }
        }
        void TargetClearedAction()
        {
        }

        void AchievementComplete()
        {
            this.enabled = true;
        }
#endregion

#region LevelOver
        /// <summary>
        /// Resets all level-end state. levelClear calls it, so detection and the save-me offer are
        /// armed again for each attempt.
        /// </summary>
        void LevelOverIntial()
        {
            levelOverLeftCount = 0;
            isLevelOver = false;
            isLevelOverComplete = false;
            effectDelay = 0.036f;

            isTonadoItemClear = false;

            isSaveMeShow = false;
            isSaveMeShowComplete = false;

            isLevelOverStepOverEffect = false;
            isLevelOverStepOverEffectComplete = false;

            isLevelOverGameOver = false;
        }
        /// <summary>
        /// Runs each frame in Playing until the level is over. It waits until no roundy is
        /// disappearing, falling, sliding or undoing, then asks FindCanDecJewels whether a move
        /// remains. With none left, it marks the level over, swaps each survivor to its textureOver
        /// sprite and starts the bonus effect.
        /// </summary>
        void LevelOverDetection()
        {
            if (isLevelOver || isLevelOverComplete)
            {
                return;
            }
            // Counts every frame before the level ends, including frames spent waiting on
            // animations.
            GameData.Instance.targetClearedTime += Time.deltaTime;
            if (RoundyEle.DisappearCount > 0 || RoundyEle.FallCount > 0 || RoundyEle.LeftCount > 0 || RoundyEle.UndoCount_Move > 0 || RoundyEle.UndoCount_Scale > 0)
            {
                return;
            }
            if (jewels_Intial == null || jewels_ == null)
            {
                return;
            }
            bool haveEle = FindCanDecJewels();
            
            if (!haveEle)
            {
                levelOverLeftCount = 0;
                isLevelOver = true;
                isLevelOverComplete = false;
                for (int row = 0; row < GameConfig.ROW; row++)
                {
                    for (int col = 0; col < GameConfig.COLUMN; col++)
                    {
                        if (jewels_[row, col] != null && !jewels_[row, col].IsDisappear)
                        {
                            levelOverLeftCount++;
                            jewels_[row, col].RoundySprite.sprite2D = jewels_[row, col].textureOver;
                        }
                    }
                }
                // The bonus is SCORE_BONUS minus 20 times the square of the roundies left. Three
                // left cost 180, and enough left drives the bonus below zero, where it is clamped
                // to 0.
                getScoreLeftBonusEle.Bonus = GameConfig.SCORE_BONUS - levelOverLeftCount * levelOverLeftCount * 20;
                if (getScoreLeftBonusEle.Bonus < 0)
                {
                    getScoreLeftBonusEle.Bonus = 0;
                }
                getScoreLeftBonusEle.CompleteAction = LevelOverEffectComplete;
                // A zero bonus is shown in place instead of flying to the score.
                if (getScoreLeftBonusEle.Bonus == 0)
                {
                    getScoreLeftBonusEle.CurPosition = new Vector2(0, 100f);
                    getScoreLeftBonusEle.TarPosition = getScoreLeftBonusEle.CurPosition;
                }
                else
                {
                    getScoreLeftBonusEle.TarPosition = curScoreEle.transform.localPosition + new Vector3(curScoreEle.numberLabel.width * 0.5f, -curScoreEle.numberLabel.height * 0.1f, 0f);
                }
                getScoreLeftBonusEle.PlayEffect();
                isTonadoItemClear = false;

                if (levelOverLeftCount <= 0)
                {
                    AchievementData.Instance.clearAllTimesAll++;
                }
                if (GameData.Instance.score >= GameConfig.levelScore)
                {
                    // The 30-second check comes first, so the 10-second achievement is reached
                    // only once the 30-second one is already unlocked.
                    if (GameData.Instance.targetClearedTime <= 30 && !AchievementData.Instance.achi_pass_in_one_minute)
                    {
                        AchievementData.Instance.achi_pass_in_one_minute = true;
                        AchievementData.Instance.achievementType = AchievementData.PASS_IN_ONE_MINUTE;

                        this.enabled = false;
                        AchievementPop.Instance.CompleteAction = AchievementComplete;
                        AchievementPop.Instance.Show(false);
                    }
                    else if (GameData.Instance.targetClearedTime <= 10 && !AchievementData.Instance.achi_pass_in_half_minute)
                    {
                        AchievementData.Instance.achi_pass_in_half_minute = true;
                        AchievementData.Instance.achievementType = AchievementData.PASS_IN_HALF_MINUTE;

                        this.enabled = false;
                        AchievementPop.Instance.CompleteAction = AchievementComplete;
                        AchievementPop.Instance.Show(false);
                    }
                }
            }
        }
        /// <summary>
        /// Hands the remaining roundies to the tornado effect one at a time. After the first 0.036
        /// s wait, each call that finds one still outside moves it under tonadoEle, plays the
        /// effect and waits 0.1 s. isTonadoItemClear stays true only when none are left; the
        /// tornado is then told to scale, and later calls return at once.
        /// </summary>
        void LevelOverEffect()
        {
            if (isTonadoItemClear)
            {
                return;
            }
            if (effectDelay > 0)
            {
                effectDelay -= Time.deltaTime;

                return;
            }
            effectDelay = 0.1f;
            isTonadoItemClear = true;
            RoundyEle r = null;
            for (int row = 0; row < GameConfig.ROW; row++)
            {
                for (int col = 0; col < GameConfig.COLUMN; col++)
                {
                    if (jewels_[row, col] != null && !jewels_[row, col].IsDisappear && !jewels_[row, col].IsTonado)
                    {
                        jewels_[row, col].IsTonado = true;
                        r = jewels_[row, col];
                        r.gameObject.transform.parent = tonadoEle.gameObject.transform;
                        r.IntialCurPosition = r.gameObject.transform.localPosition;
                        r.CurPosition = r.gameObject.transform.localPosition;
                        r.transform.localScale = new Vector3(1f, 1f, 1f);
                        
                        isTonadoItemClear = false;

                        tonadoEle.PlayEffect();

                        return;
                    }
                }
            }
            tonadoEle.IsScale = true;
        }
        /// <summary>
        /// overBonus is tracked separately so that LevelGet can take the bonus back if this level
        /// is resumed from a save.
        /// </summary>
        void LevelOverEffectComplete()
        {
            GameData.Instance.scoreLevel += getScoreLeftBonusEle.Bonus;
            GameData.Instance.score += getScoreLeftBonusEle.Bonus;
            GameData.Instance.overBonus += getScoreLeftBonusEle.Bonus;
            curScoreEle.tarNumber = GameData.Instance.score;
        }
        

        /// <summary>
        /// Used for levels 49 and 99: a "Pass" popup shows first with the component disabled, and
        /// LevelOverPass runs when it closes.
        /// </summary>
        void LevelOverPassEffect()
        {
            this.enabled = false;
            StepPop.Instance.CompleteAction = LevelOverPass;
            StepPop.Instance.Show_Type(true, "Pass");
        }
        
        /// <summary>
        /// Sets up GameUpdate to call handleNextLevel(true) on its next frame by clearing the guard
        /// and priming the delay to 1.
        /// </summary>
        void LevelOverPass()
        {
            this.enabled = true;
            GameData.Instance.state = GameState.LevelClear;
            ishandleNextLevel = false;
            handleNextLevelDelay = 1f;
        }

        /// <summary>
        /// Offers a paid replay once per failed attempt, and only if at least one step was made.
        /// The price doubles per use: COIN_SAVEME * 2^undoTimesSave. The component stays disabled
        /// while the popup is up.
        /// </summary>
        void LevelOverSaveMeShow()
        {
            if (GameData.Instance.steps <= 0)
            {
                return;
            }
            if (isSaveMeShow)
            {
                return;
            }
            int tarSaveMeCost = Convert.ToInt32(GameConfig.COIN_SAVEME * Math.Pow(2, GameData.Instance.undoTimesSave));
            isSaveMeShow = true;
            SaveMePop.Instance.Cost = tarSaveMeCost;
            SaveMePop.Instance.CancelAction = UnSaveAction;
            SaveMePop.Instance.OkAction = SaveAction;
            SaveMePop.Instance.Show(true);
            this.enabled = false;
        }
        /// <summary>
        /// Declining lets GameUpdate go on to the game-over sequence on the following frames.
        /// </summary>
        void UnSaveAction()
        {
            this.enabled = true;
            isSaveMeShowComplete = true;
            isSaveMe = false;
        }
        /// <summary>
        /// Pays for a replay of the same level. The level is lowered by one so that
        /// handleNextLevel(true) brings it back, and the level's score is taken off the total.
        /// isSaveMe makes levelClear and HandJewelsAndPosition reuse the current roundies instead
        /// of making new ones.
        /// </summary>
        void SaveAction()
        {
            this.enabled = true;
            int tarSaveMeCost = Convert.ToInt32(GameConfig.COIN_SAVEME * Math.Pow(2, GameData.Instance.undoTimesSave));
            PlayerData.Instance.Coins -= tarSaveMeCost;
            curCoinEle.tarNumber = PlayerData.Instance.Coins;
            GameData.Instance.undoTimesSave++;
            GameData.Instance.level--;
            GameData.Instance.score -= GameData.Instance.scoreLevel;
            GameData.Instance.state = GameState.LevelClear;
            ishandleNextLevel = false;
            handleNextLevelDelay = 1f;

            isSaveMeShowComplete = true;
            isSaveMe = true;

            AchievementData.Instance.undoTimesSaveAll++;//底层数据的修正
        }

        /// <summary>
        /// Shows the "GameOver" step popup once. Its completion lets LevelOverGameOver proceed.
        /// </summary>
        void LevelOverStepOverEffect()
        {
            if (isLevelOverStepOverEffect)
            {
                return;
            }
            isLevelOverStepOverEffect = true;
            StepPop.Instance.CompleteAction = LevelOverStepOverComplete;
            StepPop.Instance.Show_Type(true, "GameOver");
        }
        void LevelOverStepOverComplete()
        {
            isLevelOverStepOverEffectComplete = true;
        }

        /// <summary>
        /// Shows the game-over popup once, and only after the step popup has closed. Restarting
        /// from it begins a fresh run.
        /// </summary>
        void LevelOverGameOver()
        {
            if (!isLevelOverStepOverEffectComplete || isLevelOverGameOver)
            {
                return;
            }
            isLevelOverGameOver = true;

            GameOverPop.Instance.ReStartAction = ReStartGameOk;
            GameOverPop.Instance.CoinRefreshAction = CoinRefresh;
            GameOverPop.Instance.Show(true);
        }
#endregion

#region Common
        /// <summary>
        /// The Escape key opens the pause menu, but only while the UI layer is the current one.
        /// </summary>
        protected override void Update()
        {
            base.Update();

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (GameRoot.Instance != null)
                {
                    if (GameRoot.Instance.CurLayer == GameRoot.UI)
                    {
                        OnPauseRelease(null);
                    }
                }
            }
        }

        /// <summary>
        /// Seconds spent in LevelClear. handleNextLevel runs once this passes 1, and the value then
        /// resets to 0.
        /// </summary>
        float handleNextLevelDelay;
        /// <summary>
        /// Per-frame state machine on GameData.Instance.state. In Playing, each achievement popup
        /// returns early with the component disabled, so the remaining checks, including
        /// LevelOverDetection, wait until AchievementComplete re-enables it.
        /// </summary>
        protected override void GameUpdate()
        {
            base.GameUpdate();
            if (GameData.Instance.state == GameState.LevelClear)
            {
                handleNextLevelDelay += Time.deltaTime;
                if (handleNextLevelDelay > 1f)
                {
                    handleNextLevelDelay = 0;
                    handleNextLevel(true);
                }
            }
            if (GameData.Instance.state == GameState.Start)
            {
                HandJewelsAndPosition();
            }
                //根据当前游戏状态，决定下一步  
            if (GameData.Instance.state == GameState.Playing)
            {
                if (GameData.Instance.steps >= 0 && !tarScoreStarElePlayed)
                {
                    tarScoreStarElePlayed = true;
                    tarScoreStarEle.PlayEffect();
                }
                // Undo achievements wait until every undo animation has finished.
                if (RoundyEle.UndoCount_Scale <= 0 && RoundyEle.UndoCount_Move <= 0)
                {
                    if (!AchievementData.Instance.achi_undo_1 && AchievementData.Instance.undoTimesAll >= 1)
                    {
                        AchievementData.Instance.achi_undo_1 = true;
                        AchievementData.Instance.achievementType = AchievementData.UNDO_1;

                        this.enabled = false;
                        AchievementPop.Instance.CompleteAction = AchievementComplete;
                        AchievementPop.Instance.Show(false);
                        return;
                    }
                    else if (!AchievementData.Instance.achi_undo_100 && AchievementData.Instance.undoTimesAll >= 100)
                    {
                        AchievementData.Instance.achi_undo_100 = true;
                        AchievementData.Instance.achievementType = AchievementData.UNDO_100;

                        this.enabled = false;
                        AchievementPop.Instance.CompleteAction = AchievementComplete;
                        AchievementPop.Instance.Show(false);
                        return;
                    }
                }

                if (!AchievementData.Instance.achi_saveme_1 && AchievementData.Instance.undoTimesSaveAll >= 1)
                {
                    AchievementData.Instance.achi_saveme_1 = true;
                    AchievementData.Instance.achievementType = AchievementData.SAVEME_1;

                    this.enabled = false;
                    AchievementPop.Instance.CompleteAction = AchievementComplete;
                    AchievementPop.Instance.Show(false);
                    return;
                }
                else if (!AchievementData.Instance.achi_saveme_100 && AchievementData.Instance.undoTimesSaveAll >= 100)
                {
                    AchievementData.Instance.achi_saveme_100 = true;
                    AchievementData.Instance.achievementType = AchievementData.SAVEME_100;

                    this.enabled = false;
                    AchievementPop.Instance.CompleteAction = AchievementComplete;
                    AchievementPop.Instance.Show(false);
                    return;
                }

                if (!AchievementData.Instance.achi_have_10000_coin && AchievementData.Instance.coinGetAll >= 10000)
                {
                    AchievementData.Instance.achi_have_10000_coin = true;
                    AchievementData.Instance.achievementType = AchievementData.HAVE_10000_COIN;

                    this.enabled = false;
                    AchievementPop.Instance.CompleteAction = AchievementComplete;
                    AchievementPop.Instance.Show(false);
                    return;
                }
                // Accumulates seconds spent in Playing across the whole game, for the play-time
                // achievements.
                AchievementData.Instance.gameTimeAll += Time.deltaTime;
                if (!AchievementData.Instance.achi_cost_time_36000 && AchievementData.Instance.gameTimeAll >= 36000)
                {
                    AchievementData.Instance.achi_cost_time_36000 = true;
                    AchievementData.Instance.achievementType = AchievementData.COST_TIME_36000;

                    this.enabled = false;
                    AchievementPop.Instance.CompleteAction = AchievementComplete;
                    AchievementPop.Instance.Show(false);
                    return;
                }
                else if (!AchievementData.Instance.achi_cost_time_180000 && AchievementData.Instance.gameTimeAll >= 180000)
                {
                    AchievementData.Instance.achi_cost_time_180000 = true;
                    AchievementData.Instance.achievementType = AchievementData.COST_TIME_180000;

                    this.enabled = false;
                    AchievementPop.Instance.CompleteAction = AchievementComplete;
                    AchievementPop.Instance.Show(false);
                    return;
                }

                if (GameData.Instance.score >= GameConfig.levelScore)
                {
                    GameData.Instance.isTargetCleared = true;
                }
                // The target-cleared effect plays once the score display has caught up to the
                // target, no such effect is active, and at least one step was made.
                if (GameData.Instance.isTargetCleared && GameData.Instance.score >= GameConfig.levelScore && curScoreEle.curNumber >= GameConfig.levelScore && !targetClearedEle.gameObject.activeSelf)
                {
                    if (GameData.Instance.steps > 0)
                    {
                        targetClearedEle.PlayEffect();
                    }
                }

                LevelOverDetection();
                if (isLevelOver)
                {
                    LevelOverEffect();

                    // The level end counts as finished when every roundy has gone to the tornado,
                    // the tornado and bonus effects are hidden, and the score counter shows its
                    // final value.
                    if (isTonadoItemClear && !tonadoEle.gameObject.activeSelf && !getScoreLeftBonusEle.gameObject.activeSelf && curScoreEle.curNumber == curScoreEle.tarNumber)
                    {
                        isLevelOverComplete = true;
                    }
                    if (isLevelOverComplete)
                    {
                        // Stage and clear-all achievements each return to show their popup. Their
                        // flags are then set, so later frames fall through the chain to the pass
                        // logic.
                        if (GameData.Instance.score >= GameConfig.levelScore)
                        {
                            if (GameData.Instance.level == 1)
                            {
                                if (!AchievementData.Instance.achi_pass_stage_1)
                                {
                                    AchievementData.Instance.achi_pass_stage_1 = true;
                                    AchievementData.Instance.achievementType = AchievementData.PASS_STAGE_1;

                                    this.enabled = false;
                                    AchievementPop.Instance.CompleteAction = AchievementComplete;
                                    AchievementPop.Instance.Show(false);
                                    return;
                                }
                            }
                            else if (GameData.Instance.level == 10)
                            {
                                if (!AchievementData.Instance.achi_pass_stage_10)
                                {
                                    AchievementData.Instance.achi_pass_stage_10 = true;
                                    AchievementData.Instance.achievementType = AchievementData.PASS_STAGE_10;

                                    this.enabled = false;
                                    AchievementPop.Instance.CompleteAction = AchievementComplete;
                                    AchievementPop.Instance.Show(false);
                                    return;
                                }
                            }
                            else if (GameData.Instance.level == 30)
                            {
                                if (!AchievementData.Instance.achi_pass_stage_30)
                                {
                                    AchievementData.Instance.achi_pass_stage_30 = true;
                                    AchievementData.Instance.achievementType = AchievementData.PASS_STAGE_30;

                                    this.enabled = false;
                                    AchievementPop.Instance.CompleteAction = AchievementComplete;
                                    AchievementPop.Instance.Show(false);
                                    return;
                                }
                            }
                            else if (GameData.Instance.level == 50)
                            {
                                if (!AchievementData.Instance.achi_pass_stage_50)
                                {
                                    AchievementData.Instance.achi_pass_stage_50 = true;
                                    AchievementData.Instance.achievementType = AchievementData.PASS_STAGE_50;

                                    this.enabled = false;
                                    AchievementPop.Instance.CompleteAction = AchievementComplete;
                                    AchievementPop.Instance.Show(false);
                                    return;
                                }
                            }
                            else if (GameData.Instance.level == 60)
                            {
                                if (!AchievementData.Instance.achi_pass_stage_60)
                                {
                                    AchievementData.Instance.achi_pass_stage_60 = true;
                                    AchievementData.Instance.achievementType = AchievementData.PASS_STAGE_60;

                                    this.enabled = false;
                                    AchievementPop.Instance.CompleteAction = AchievementComplete;
                                    AchievementPop.Instance.Show(false);
                                    return;
                                }
                            }
                            else if (GameData.Instance.level == 80)
                            {
                                if (!AchievementData.Instance.achi_pass_stage_80)
                                {
                                    AchievementData.Instance.achi_pass_stage_80 = true;
                                    AchievementData.Instance.achievementType = AchievementData.PASS_STAGE_80;

                                    this.enabled = false;
                                    AchievementPop.Instance.CompleteAction = AchievementComplete;
                                    AchievementPop.Instance.Show(false);
                                    return;
                                }
                            }
                            else if (GameData.Instance.level == 100)
                            {
                                if (!AchievementData.Instance.achi_pass_stage_100)
                                {
                                    AchievementData.Instance.achi_pass_stage_100 = true;
                                    AchievementData.Instance.achievementType = AchievementData.PASS_STAGE_100;

                                    this.enabled = false;
                                    AchievementPop.Instance.CompleteAction = AchievementComplete;
                                    AchievementPop.Instance.Show(false);
                                    return;
                                }
                            }

                            if (!AchievementData.Instance.achi_clear_all_1 && AchievementData.Instance.clearAllTimesAll >= 1)
                            {
                                AchievementData.Instance.achi_clear_all_1 = true;
                                AchievementData.Instance.achievementType = AchievementData.CLEAR_ALL_1;

                                this.enabled = false;
                                AchievementPop.Instance.CompleteAction = AchievementComplete;
                                AchievementPop.Instance.Show(false);
                                return;
                            }
                            else if (!AchievementData.Instance.achi_clear_all_500 && AchievementData.Instance.clearAllTimesAll >= 500)
                            {
                                AchievementData.Instance.achi_clear_all_500 = true;
                                AchievementData.Instance.achievementType = AchievementData.CLEAR_ALL_500;

                                this.enabled = false;
                                AchievementPop.Instance.CompleteAction = AchievementComplete;
                                AchievementPop.Instance.Show(false);
                                return;
                            }
                            else if (!AchievementData.Instance.achi_clear_all_1000 && AchievementData.Instance.clearAllTimesAll >= 1000)
                            {
                                AchievementData.Instance.achi_clear_all_1000 = true;
                                AchievementData.Instance.achievementType = AchievementData.CLEAR_ALL_1000;

                                this.enabled = false;
                                AchievementPop.Instance.CompleteAction = AchievementComplete;
                                AchievementPop.Instance.Show(false);
                                return;
                            }
                            else if (levelOverLeftCount == 1 && !AchievementData.Instance.achi_left_1)
                            {
                                AchievementData.Instance.achi_left_1 = true;
                                AchievementData.Instance.achievementType = AchievementData.LEFT_1;

                                this.enabled = false;
                                AchievementPop.Instance.CompleteAction = AchievementComplete;
                                AchievementPop.Instance.Show(false);


                                return;
                            }

                            // Advancing waits for the target-cleared effect to report completion.
                            if (targetClearedEle.IsComplete)
                            {
                                if (GameData.Instance.level == 49 || GameData.Instance.level == 99)
                                {
                                    LevelOverPassEffect();
                                }
                                else
                                {
                                    LevelOverPass();
                                }
                                return;
                            }
                        }
                        else
                        {
                            // The target was missed: the save-me offer comes first, and the
                            // game-over sequence follows only if the player declined.
                            this.LevelOverSaveMeShow();
                            if (isSaveMeShowComplete)
                            {
                                if (!isSaveMe)
                                {
                                    this.LevelOverStepOverEffect();

                                    this.LevelOverGameOver();
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
