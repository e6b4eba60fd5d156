/*
 * Shows a leaderboard popup with a friends tab and a global tab, each a scroll view of reusable
 * LeaderboardEle rows. The popup is a lazily created singleton. Initialize builds the widgets and
 * subscribes to Social's score-loaded and logon events. Show hides the banner ad and opens the
 * friends tab when a login has finished, otherwise the global tab. Each tab handler first checks
 * the network and the login state through TipsPop prompts, then selects its tab and asks Social
 * for scores. A loading spinner is shown only while that tab has no rows yet. ScoreLoaded passes
 * the sorted results to the matching tab's update. The update reuses, adds and hides rows, and
 * moves the trailing widgets to sit below the last row.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Component.Element;
using Assets.Scripts.Data;
using Assets.Scripts.Util;
using Soomla.Profile;
using Assets.Scripts.Component.Popup;
using System.Globalization;

namespace Assets.Scripts.Component.Page
{
    /// <summary>
    /// 排行榜界面
    /// </summary>
    public class LeaderboardPop : Pop
    {
        /// <summary>
        /// The one shared instance, created on the first read of Instance.
        /// </summary>
        private static LeaderboardPop _instance;

        private UI2DSprite bgMask;

        private UI2DSprite bg;
        private UI2DSprite title;

        /// <summary>
        /// Selected tab: 2 means global, and GlobalFriendSelectRefresh treats every other value,
        /// including the initial 0, as friends.
        /// </summary>
        private int curSelect;

        private GameObject itemTitleGo;

        private Sprite friendSprite;
        private Sprite friendSprite_on;
        private ButtonEle friendButtonEle;

        private Sprite globalSprite;
        private Sprite globalSprite_on;
        private ButtonEle globalButtonEle;

        /// <summary>
        /// Offset and clip size of the friends scroll view.
        /// </summary>
        private Vector2 _friendItemPosition = new Vector2(0, -69);
        private Vector2 _friendItemSize = new Vector2(480, 660);

        /// <summary>
        /// Row i sits at the start position plus i times the line height. For example, row 3 is at
        /// y = 292 − 3 × 74 = 70.
        /// </summary>
        private Vector2 _friendItemStartPosition = new Vector2(0, 292);
        private Vector2 _friendItemLineHeight = new Vector2(0, -74);

        private GameObject _friendItemsPanelGo;
        private UIPanel _friendItemsPanel;

        /// <summary>
        /// Follows the friend rows and is moved to the slot after the last row on each update.
        /// </summary>
        private ButtonEle _friendInviteButtonEle;

        /// <summary>
        /// A blank 480×80 area with a drag collider, kept below the friend list so drags there
        /// still scroll the view.
        /// </summary>
        private GameObject _friendNullGo;
        /// <summary>
        /// Friend rows, kept across loads. Rows are never removed; surplus ones are deactivated.
        /// </summary>
        private List<LeaderboardEle> _friendItemList = new List<LeaderboardEle>();

        private Vector2 _globalItemPosition = new Vector2(0, -69);
        private Vector2 _globalItemSize = new Vector2(480, 660);

        private Vector2 _globalItemStartPosition = new Vector2(0, 292);
        private Vector2 _globalItemLineHeight = new Vector2(0, -74);

        private GameObject _globalItemsPanelGo;
        private UIPanel _globalItemsPanel;

        private GameObject _globalNullGo;
        private List<LeaderboardEle> _globalItemList = new List<LeaderboardEle>();

        private GameObject loadingGo;
        private UIPanel loadingPanel;
        private LoadingEle loadingEle;

        /// <summary>
        /// Cleared on Show. Set when the player's user id appears with a rank of 10 or less in a
        /// global load.
        /// </summary>
        private bool isInTen;


        public LeaderboardPop()
        {
        }

        public static LeaderboardPop Instance
        {
            get
            {
                if (_instance != null)
                    return _instance;

                _instance = UIRoot.list[0].gameObject.AddGo("LeaderboardPop", "POP").AddComponent<LeaderboardPop>();
                _instance.Initialize();

                return _instance;
            }
        }

        /// <summary>
        /// Builds the whole popup once and subscribes to the Social events. Rows are created later,
        /// when scores arrive.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // The mask covers the root's full manual width and height behind the popup.
            bgMask = gameObject.AddUISprite("bgMask", "TRoot", "white10_10", 0, new Vector2(0, 0), new Vector4(2, 2, 2, 2), new Vector2(UIRoot.list[0].manualWidth, UIRoot.list[0].manualHeight));
            bgMask.color = new Color(3 / 255f, 25 / 255f, 38 / 255f);
            bgMask.AddClickTrigger<UI2DSprite>(new EventDelegate());

            this.bg = gameObject.AddUISprite("bg", "Background", "bg_leaderboard", 1, new Vector2(0, 0));

            this.title = gameObject.AddUISprite("bgTitle", "leaderboard", "title_leaderboard", 1, new Vector2(0, 365));

            itemTitleGo = gameObject.AddGo("itemTitleGo", string.Empty);
            itemTitleGo.transform.localPosition = new Vector3(0, 330, 0);

            friendSprite = Res.SpriteGet("leaderboard", "btn_friends");
            friendSprite_on = Res.SpriteGet("leaderboard", "btn_friends_on");
            friendButtonEle = itemTitleGo.AddGo("friendButtonEle", string.Empty).AddComponent<ButtonEle>();
            friendButtonEle.Initialize(2, new Vector2(0, 0), friendSprite, friendSprite_on, null, false);
            friendButtonEle.OnRelease += OnFriendItemsRelease;
            friendButtonEle.transform.localPosition = new Vector3(-115, -30, 0);

            globalSprite = Res.SpriteGet("leaderboard", "btn_global");
            globalSprite_on = Res.SpriteGet("leaderboard", "btn_global_on");
            globalButtonEle = itemTitleGo.AddGo("globalButtonEle", string.Empty).AddComponent<ButtonEle>();
            globalButtonEle.Initialize(2, new Vector2(0, 0), friendSprite, friendSprite_on, null, false);
            globalButtonEle.OnRelease += OnGlobalItemsRelease;
            globalButtonEle.transform.localPosition = new Vector3(115, -30, 0);


            _friendItemsPanelGo = gameObject.AddGo("friendItemsPanelGo", string.Empty);
            _friendItemsPanelGo.transform.localPosition = _friendItemPosition;

            // Both list panels sit 14 above this popup's panel in depth and render queue, so rows
            // draw over the background. The loading panel at +20 draws above both.
            _friendItemsPanel = _friendItemsPanelGo.AddScrollView(_friendItemSize, Panel.depth + 14); ;
            _friendItemsPanel.renderQueue = UIPanel.RenderQueue.StartAt;
            _friendItemsPanel.startingRenderQueue = Panel.startingRenderQueue + 14;
            _friendItemsPanel.depth = Panel.depth + 14;
            // Dragging is disabled while the rows fit inside the clip area.
            _friendItemsPanel.GetComponent<UIScrollView>().disableDragIfFits = true;

            _friendInviteButtonEle = _friendItemsPanel.gameObject.AddGo("friendInviteButtonEle", string.Empty).AddComponent<ButtonEle>();
            _friendInviteButtonEle.Initialize(2, new Vector2(0, 0), Res.SpriteGet("leaderboard", "btn_addfriends"), null, null, true);
            _friendInviteButtonEle.OnRelease += OnFriendInviteRelease;
            _friendInviteButtonEle.transform.localPosition = _friendItemStartPosition;

            _friendNullGo = _friendItemsPanel.gameObject.AddGo("_friendNullGo", string.Empty);
            _friendNullGo.transform.localPosition = new Vector3(0, 80, 0);

            UI2DSprite collider = _friendNullGo.AddGo("_friendNullSprite", string.Empty).AddUISprite("UISprite", (Sprite)null, 2, new Vector2(0, 0));
            collider.GetComponent<UIWidget>().width = 480;
            collider.GetComponent<UIWidget>().height = 80;
            // Gives the blank area a collider and a UIDragScrollView, so a drag starting on it
            // scrolls the list.
            collider.gameObject.AddComponent<UIDragScrollView>().AddCollider<UIDragScrollView>();

            _globalItemsPanelGo = gameObject.AddGo("_globalItemsPanelGo", string.Empty);
            _globalItemsPanelGo.transform.localPosition = _globalItemPosition;

            _globalItemsPanel = _globalItemsPanelGo.AddScrollView(_globalItemSize, Panel.depth + 14); ;
            _globalItemsPanel.renderQueue = UIPanel.RenderQueue.StartAt;
            _globalItemsPanel.startingRenderQueue = Panel.startingRenderQueue + 14;
            _globalItemsPanel.depth = Panel.depth + 14;
            _globalItemsPanel.GetComponent<UIScrollView>().disableDragIfFits = true;

            _globalNullGo = _globalItemsPanel.gameObject.AddGo("_globalNullGo", string.Empty);
            _globalNullGo.transform.localPosition = new Vector3(0, 0, 0);

            UI2DSprite collider2 = _globalNullGo.AddGo("_globalNullSprite", string.Empty).AddUISprite("UISprite", (Sprite)null, 2, new Vector2(0, 0));
            collider2.GetComponent<UIWidget>().width = 480;
            collider2.GetComponent<UIWidget>().height = 80;
            collider2.gameObject.AddComponent<UIDragScrollView>().AddCollider<UIDragScrollView>();


            loadingGo = gameObject.AddGo("bgUpGo", string.Empty);
            loadingPanel = loadingGo.AddComponent<UIPanel>();
            loadingPanel.renderQueue = UIPanel.RenderQueue.StartAt;
            loadingPanel.startingRenderQueue = Panel.startingRenderQueue + 20;
            loadingPanel.depth = Panel.depth + 20;


            loadingEle = loadingGo.AddGo("loadingEle", string.Empty).AddComponent<LoadingEle>();
            loadingEle.Initialize(new Vector3(0, 0, 0));
            loadingEle.transform.localPosition = new Vector3(0, 0, 0);
            // The spinner starts hidden and is turned on only by the tab handlers.
            loadingEle.IsLoading = false;


            // Score results and login completion both arrive through these Social events, not
            // through return values.
            Social.ScoreLoaded += ScoreLoaded;
            Social.SocailLogon += SocialLogon;
        }

        /// <summary>
        /// Picks the friends tab only when a login is complete and none is in progress; in every
        /// other case it picks the global tab.
        /// </summary>
        private void Intial()
        {
            if (Social.IsSocialLogon && !Social.IsSocialLogging)
            {
                OnFriendItemsRelease(null);
            }
            else
            {
                OnGlobalItemsRelease(null);
            }
        }

        public override void Show(bool autoClose = true)
        {
            AdHub.HideBanner();
            // Hides the banner before showing the popup. Close shows it again.
            base.Show(autoClose);

            // Reset before loading, so the top-ten check looks only at the next global result.
            isInTen = false;


            Intial();
        }

        public override void Close()
        {
            AdHub.ShowBanner();
            base.Close();
        }

        private void OnBackRelease(GameObject go)
        {
            Close();
        }

        /// <summary>
        /// Lights the selected tab's button and activates only its panel; the other panel is
        /// deactivated.
        /// </summary>
        private void GlobalFriendSelectRefresh()
        {
            if (curSelect == 2)
            {
                globalButtonEle.Sprite = globalSprite_on;
                globalButtonEle.PressSprite = globalSprite_on;
                _globalItemsPanel.gameObject.SetActive(true);

                friendButtonEle.Sprite = friendSprite;
                friendButtonEle.PressSprite = friendSprite_on;
                _friendItemsPanel.gameObject.SetActive(false);

            }
            else
            {
                globalButtonEle.Sprite = globalSprite;
                globalButtonEle.PressSprite = globalSprite_on;
                _globalItemsPanel.gameObject.SetActive(false);

                friendButtonEle.Sprite = friendSprite_on;
                friendButtonEle.PressSprite = friendSprite_on;
                _friendItemsPanel.gameObject.SetActive(true);

            }
        }

        private void SocialLogon()
        {
            // Once a login completes, switches to the friends tab and requests its scores.
            OnFriendItemsRelease(null);
        }

        private void OnFriendItemsRelease(GameObject go)
        {
            // With no network, shows a notice and returns before any tab or data changes.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {

                TipsPop.Instance.Show(false);
                TipsPop.Instance.titleLabel.text = "Unable to connect :-/";
                TipsPop.Instance.contentLabel.text = "Your device isn't connecting to network.";
                TipsPop.Instance.btnConfirmLabel.text = "Close";

                // Raises TipsPop's render queue and depth by 20 so it draws above this popup.
                TipsPop.Instance.Panel.startingRenderQueue += 20;
                TipsPop.Instance.Panel.depth += 20;

                TipsPop.Instance.ConfirmAction = OnBadNetworkConfirm;
              
                return;
            }

            // Without a finished login, offers one instead of loading. OnFriendItemsConfrim starts
            // the login, and the SocialLogon event later reopens this tab.
            if (!Social.IsSocialLogon || Social.IsSocialLogging)
            {
                TipsPop.Instance.Show(false);
                TipsPop.Instance.ConfirmAction = OnFriendItemsConfrim;
                TipsPop.Instance.titleLabel.text = "Facebook Login";
                TipsPop.Instance.contentLabel.text = "To activate friends rank, you need login facebook first. do you want login right now?";
                TipsPop.Instance.btnConfirmLabel.text = "Login";

                TipsPop.Instance.Panel.startingRenderQueue += 20;
                TipsPop.Instance.Panel.depth += 20;
             

                return;
            }
            curSelect = 1;
            GlobalFriendSelectRefresh();

        
            // Requests the "endless" friends scores. The result comes back through ScoreLoaded
            // with rankType 1.
            Social.LoadFriendsScore("endless");

            // The spinner appears only on a first load; existing rows stay visible while they
            // refresh.
            if (_friendItemList.Count <= 0)
            {
                loadingEle.IsLoading = true;
            }
        }

        private void OnBadNetworkConfirm()
        {

        }

        private void OnFriendItemsConfrim()
        {
            // Starts a login only when none is already in progress.
            if (!Social.IsSocialLogging)
            {
                Social.Login(Provider.FACEBOOK.ToString());
                CommonSetting.Instance.IsFacebookLogined = false;
            }
        }

        private void OnFriendInviteRelease(GameObject go)
        {
            Social.InviteFriends();
        }

        /// <summary>
        /// Same network check as the friends tab. The global tab needs no login.
        /// </summary>
        private void OnGlobalItemsRelease(GameObject go)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {

                TipsPop.Instance.Show(false);
                TipsPop.Instance.titleLabel.text = "Unable to connect :-/";
                TipsPop.Instance.contentLabel.text = "Your device isn't connecting to network.";
                TipsPop.Instance.btnConfirmLabel.text = "Close";

                TipsPop.Instance.Panel.startingRenderQueue += 20;
                TipsPop.Instance.Panel.depth += 20;

                TipsPop.Instance.ConfirmAction = OnBadNetworkConfirm;

                return;
            }

            curSelect = 2;
            GlobalFriendSelectRefresh();


            // Requests the global scores; the result comes back through ScoreLoaded with rankType
            // 2.
            Social.LoadScore(1, 100);

            if (_globalItemList.Count <= 0)
            {
                loadingEle.IsLoading = true;
            }
        }

        private void ScoreLoaded(int rankType, List<ScoreData> scoreList)
        {
            // Hides the spinner for every result, even an empty one. An empty list returns here
            // and leaves the existing rows as they were.
            loadingEle.IsLoading = false;

            if (scoreList.Count == 0)
                return;
            // Orders the list by ScoreData's own comparison before the rows are numbered by
            // position.
            scoreList.Sort();

            // rankType 1 goes to the friends tab and 2 to the global tab; any other value is
            // ignored.
            switch (rankType)
            {
                case 1:
                    UpdateFriendsLeaderboard(scoreList);
                    break;
                case 2:
                    UpdateGlobalLeaderboard(scoreList);
                    break;
            }
        }

        /// <summary>
        /// Fills the global rows. The position in the sorted list replaces each entry's rank with i
        /// + 1.
        /// </summary>
        private void UpdateGlobalLeaderboard(List<ScoreData> scoreList)
        {
            if (scoreList.Count == 0)
                return;

            _globalItemsPanel.Refresh();

            scoreList.Sort();
            for (int i = 0; i < scoreList.Count; i++)
            {

                // Checked before the rank is overwritten, so it uses the rank as it arrived in the
                // score data.
                if (scoreList[i].rank <= 10 && PlayerData.Instance.userId == scoreList[i].userId)
                {
                    isInTen = true;
                }

                scoreList[i].rank = i + 1;
                // Rows that already exist are reused and updated; a new row is created only past
                // the end of the list. For example, 5 scores with 8 existing rows update rows 0–4
                // and hide rows 5–7.
                if (i < _globalItemList.Count)
                {
                    _globalItemList[i].gameObject.SetActive(true);
                    _globalItemList[i].UpdateScore(scoreList[i]);
                }
                else
                {
                    // A new row's GameObject is named by its rank, formatted with the invariant
                    // culture.
                    LeaderboardEle item = _globalItemsPanel.gameObject.AddGo(scoreList[i].rank.ToString(CultureInfo.InvariantCulture), string.Empty).AddComponent<LeaderboardEle>();
                    item.transform.localPosition = _globalItemStartPosition + _globalItemLineHeight * i;
                    item.Initialize(scoreList[i]);
                    _globalItemList.Add(item);
                }
            }

            for (int i = scoreList.Count; i < _globalItemList.Count; i++)
            {
                _globalItemList[i].gameObject.SetActive(false);
            }
            // Moves the blank drag area to the slot after the last shown row: for 5 scores, y =
            // 292 − 5 × 74 = −78.
            _globalNullGo.transform.localPosition = _globalItemStartPosition + _globalItemLineHeight * scoreList.Count;

            // The achievement flag makes the top-ten popup appear only on the first qualifying
            // load.
            if (!AchievementData.Instance.achi_level_top_10 && isInTen)
            {
                AchievementData.Instance.achi_level_top_10 = true;
                AchievementData.Instance.achievementType = AchievementData.LEVEL_TOP_10;

                AchievementPop.Instance.CompleteAction = null;
                AchievementPop.Instance.Show(false);
            }
        }

        /// <summary>
        /// Fills the friend rows with the same reuse rule as the global list. ScoreLoaded has
        /// already returned on an empty list.
        /// </summary>
        private void UpdateFriendsLeaderboard(List<ScoreData> scoreList)
        {
            _friendItemsPanel.Refresh();
            for (int i = 0; i < scoreList.Count; i++)
            {
                Debugger.Debug(string.Format("#### UpdateFriendsLeaderboard FriendsCount {0}", scoreList.Count));
                scoreList[i].rank = i + 1;
                if (i < _friendItemList.Count)
                {
                    _friendItemList[i].gameObject.SetActive(true);
                    _friendItemList[i].UpdateScore(scoreList[i]);
                }
                else
                {
                    LeaderboardEle item = _friendItemsPanel.gameObject.AddGo(scoreList[i].rank.ToString(CultureInfo.InvariantCulture), string.Empty).AddComponent<LeaderboardEle>();
                    item.transform.localPosition = _friendItemStartPosition + _friendItemLineHeight * i;
                    item.Initialize(scoreList[i]);
                    _friendItemList.Add(item);
                }
            }

            for (int i = scoreList.Count; i < _friendItemList.Count; i++)
            {
                _friendItemList[i].gameObject.SetActive(false);
            }
            // The invite button takes the slot after the last friend: for 3 friends, y = 292 − 3 ×
            // 74 = 70. The blank area goes 80 lower, at y −10.
            _friendInviteButtonEle.transform.localPosition = _friendItemStartPosition + _friendItemLineHeight * scoreList.Count;
            _friendNullGo.transform.localPosition = _friendInviteButtonEle.transform.localPosition - new Vector3(0, 80, 0);


        }


        protected override void Update()
        {
            base.Update();
        }
    }
}
