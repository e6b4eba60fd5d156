/*
 * Boots the game from the scene root. Awake picks the UI fit mode and starts ads; Start sets the
 * static Instance, loads resources, builds the music and sound sources, initializes services and
 * the store, shows the home page, and fetches ad timing settings. CurLayer chooses which UI layer
 * the camera takes input from, and BUSY acts as a short lock that Update lifts after 0.2 s by
 * assigning RESET. DataSave writes the data singletons to PlayerPrefs and runs on pause. Instance
 * is set only in Start, so reads of it before Start runs get null.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Util;
using UnityEngine;
using Assets.Scripts.Component.Page;
using Assets.Scripts.Component.Popup;
using DG.Tweening;
using Soomla.Store;
using Net.Permebility.Helpers;
using Grow.Highway;
using Grow.Insights;
using System;
using Assets.Scripts.Component.Element;

namespace Assets.Scripts
{
    public class GameRoot : MonoBehaviour
    {
        /// <summary>
        /// Shared store description, created in Start and handed to SoomlaStore.Initialize.
        /// </summary>
        public static StoreData StoreData;

        private static StoreEventHandler _storeEventHandler;

        [HideInInspector]
        public UICamera Camera;

        /// <summary>
        /// Seconds left before a BUSY lock is lifted; counted down in Update.
        /// </summary>
        private float _busyTimer;
        /// <summary>
        /// Last non-BUSY layer name, which RESET restores.
        /// </summary>
        private string _curLayer;

        public const string UI = "UI";
        public const string POP = "POP";
        public const string BUSY = "BUSY";
        public const string RESET = "RESET";

        [HideInInspector]
        public AudioSource BgMusic;

        [HideInInspector]
        public AudioClip BgClipMain;

        [HideInInspector]
        public AudioSource Sound;

        public static GameRoot Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// The event mask is one bit per layer: if "UI" is layer 5, the mask becomes 1 &lt;&lt; 5 =
        /// 32. BUSY changes the mask but not _curLayer, so the getter still reports the earlier
        /// layer while locked. The value must be non-null.
        /// </summary>
        public string CurLayer
        {
            get
            {
                return _curLayer;
            }

            set
            {
                if (value.Equals(RESET))
                {
                    Camera.eventReceiverMask = 1 << LayerMask.NameToLayer(_curLayer);
                }
                else
                {
                    Camera.eventReceiverMask = 1 << LayerMask.NameToLayer(value);
                    if (!value.Equals(BUSY))
                    {
                        _curLayer = value;
                    }
                    else {

                        // Each BUSY assignment restarts the lock at 0.2 s.
                        _busyTimer = 0.2f;
                    }
                }
            }
        }

        public Pop CurPop { get; set; }

        private void Awake()
        {
            Application.targetFrameRate = 60;
            AdHub.Initialize();
            AdHub.RequestInterstitial();

            // Height/width ratio: 1080×1920 gives 1.78, so width is fitted; 1536×2048 gives 1.33,
            // below 1.6, so height is fitted.
            if (Convert.ToSingle(Screen.height) / Convert.ToSingle(Screen.width) < 1.6f)
            {
                UIRoot.list[0].fitWidth = false;
                UIRoot.list[0].fitHeight = true;
            }
            else
            {
                UIRoot.list[0].fitWidth = true;
                UIRoot.list[0].fitHeight = false;
            }
        }

        protected void Start()
        {
            Instance = this;
            Camera = GetComponentInChildren<UICamera>();

            OldDataConfig.RetrieveDataFromOldVersion();

            // _curLayer must be set before RESET, because the RESET branch reads it to build the
            // mask.
            _curLayer = UI;
            CurLayer = RESET;

            DOTween.Init();
            Res.Intial();
            ParticleEleContainerData.Intial();
            // Depends on Res.Intial having filled AudioClips just above.
            BgClipMain = Res.AudioClips["background"];

            BgMusic = gameObject.AddGo("BgMusic").AddComponent<AudioSource>();
            BgMusic.clip = BgClipMain;
            BgMusic.loop = true;
            BgMusic.playOnAwake = false;

            if (CommonSetting.Instance.IsMusic)
                BgMusic.Play();

            Sound = gameObject.AddGo("Sound").AddComponent<AudioSource>();
            Sound.clip = Res.AudioClips["pop_star"];
            Sound.loop = false;
            Sound.playOnAwake = false;
            Sound.pan = -1;

            GrowHighway.Initialize();
            GrowInsights.Initialize();

            Social.Initialize();

            //Init AppStore
            _storeEventHandler = new StoreEventHandler();
            StoreData = new StoreData();
            SoomlaStore.Initialize(StoreData);

            // Incremented on every start; the first-launch check at the end compares against 1
            // after this increment.
            CommonSetting.Instance.LaunchCount = CommonSetting.Instance.LaunchCount + 1;
            HomePage.Instance.Show(true);

            // ip
            Social.GetUserIP(null);

            //http
            Http.DownloadStringAsync("http://adconfig.example/bubble/ad", new DownloadStringCompleted((System.Exception error, String content) =>
            {
                // Expects four comma-separated integers: pause interval, pause delay in ms, prop
                // interval, prop delay in ms. For "5,3000,2,500" the results are interval 3, delay
                // 2.0 s, interval 2, delay 0.5 s.
                if (error != null || string.IsNullOrEmpty(content))
                    return;

                string[] data = content.Split(',');
                // Any other field count leaves all four defaults in place.
                if (data.Length != 4)
                    return;

                // A static field passed as out is set to 0 when parsing fails; the delays parse
                // into temp and so stay unchanged on failure.
                if (int.TryParse(data[0], out PauseAdInterval))
                    PauseAdInterval = Math.Min(PauseAdInterval, 3);

                int temp = 0;
                if (int.TryParse(data[1], out temp))
                    PauseAdDelay = Math.Min(temp, 2000) / 1000.0f;

                if (int.TryParse(data[2], out PropAdInterval))
                    PropAdInterval = Math.Min(PropAdInterval, 9);

                if (int.TryParse(data[3], out temp))
                    PropAdDelay = Math.Min(temp, 2000) / 1000.0f;
            }), null);

            // ae-tracker
            AeTracker.Initialize(GameConfig.Version);
            // The 200 reported here equals the starting coins set by PlayerData.Intial.
            if (CommonSetting.Instance.LaunchCount == 1)
            {
                AeTracker.GetCurrency(StoreData.COIN_CURRENCY.Name, 200, PlayerData.Instance.Coins, "GameInitial");
            }
        }


        #region life method

        private void OnApplicationFocus(bool focusStatus)
        {
        }

        private void OnApplicationPause(bool pausetatus)
        {
            // Saves only when the app goes to the background, not when it resumes.
            if (pausetatus)
                DataSave();
        }

        private void OnApplicationQuit()
        {

        }

        #endregion

        #region data

        /// <summary>
        /// type is matched by substring: "PlayerData,GameData" saves both, and empty saves
        /// everything. PlayerPrefs.Save always runs last to flush whatever was written.
        /// </summary>
        public void DataSave(string type = "")
        {
            if (string.IsNullOrEmpty(type) || type.Contains("PlayerData"))
                PlayerData.Instance.Save();

            if (string.IsNullOrEmpty(type) || type.Contains("AchievementData"))
                AchievementData.Instance.Save();

            if (string.IsNullOrEmpty(type) || type.Contains("GameData"))
            {
                // The current level's state is stored only while the game page is showing.
                if (GamePage.IsGamePageShow && GamePage.Instance != null)
                    GamePage.Instance.LevelSave();

                GameData.Instance.Save();
            }

            if (string.IsNullOrEmpty(type) || type.Contains("CommonSetting"))
                CommonSetting.Instance.Save();

            PlayerPrefs.Save();
        }


        #endregion

        protected void Update()
        {
            if (_busyTimer > 0)
            {
                _busyTimer -= Time.deltaTime;
                // Once the timer drops below zero, RESET puts input back on the saved layer.
                if (_busyTimer < 0)
                {
                    CurLayer = RESET;
                }
            }
        }


        /// <summary>
        /// Defaults used until the downloaded ad config overrides them.
        /// </summary>
        public static int PauseAdInterval = 1, PropAdInterval = 3;
        public static float PauseAdDelay = 1.0f, PropAdDelay = 1.0f;
    }
}
