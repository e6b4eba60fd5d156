/*
 * Builds a scrolling achievement list as a popup, with a header, a coin counter and one entry per
 * achievement slot. The Instance getter creates the popup's GameObject under the first UIRoot on
 * first use and runs Initialize once. Initialize builds the header panel, a scroll view whose tall
 * container holds two stacked background images, and one AchievementEle per slot, each handed
 * CoinRefresh as its GetCoinsComplete callback. Show refreshes the coin count and re-initialises
 * every entry before handing over to the base Pop. The Escape key and the back and close handlers
 * all end in Close.
 */
using System.Collections.Generic;
using Assets.Scripts.Component.Element;
using Assets.Scripts.Component.Popup;
using Assets.Scripts.Data;
using Assets.Scripts.Util;
using UnityEngine;

namespace Assets.Scripts.Component.Page
{
    public class AchievementListPop : Pop
    {

        /// <summary>
        /// Cached single instance; stays null until Instance is first read.
        /// </summary>
        private static AchievementListPop _instance;

        /// <summary>
        /// Separate panel for the header and the coin display, so that they can be layered
        /// independently of the scrolling list.
        /// </summary>
        private UIPanel bgTopPanel;
        private UI2DSprite bgTop;
        private UI2DSprite bgTitle;

        /// <summary>
        /// 金币
        /// </summary>
        private NumberEle coinEle;

        /// <summary>
        /// 成就层
        /// </summary>
        private GameObject achievementGo;
        private UIPanel achievementListPanel;
        private UIScrollView achievementListScrollView;
        private UI2DSprite containerSprite;

        /// <summary>
        /// 主背景图
        /// </summary>
        private Sprite itembg1_Sprite;
        private Sprite itembg2_Sprite;
        private UI2DSprite itembg1_2DSprite;
        private UI2DSprite itembg2_2DSprite;
        /// <summary>
        /// 成就位置
        /// </summary>
        private List<Vector3> itemPositions;
        /// <summary>
        /// 成就Item列表
        /// </summary>
        private List<AchievementEle> achievementEleList;

        /// <summary>
        /// Lazily creates the popup. On the first read it adds a GameObject under UIRoot.list[0],
        /// attaches this component and runs Initialize before returning, so callers always get a
        /// built popup. Later reads return the cached one. It needs at least one UIRoot in the
        /// scene.
        /// </summary>
        public static AchievementListPop Instance
        {
            get
            {
                if (_instance != null) return _instance;
                _instance = UIRoot.list[0].gameObject.AddGo("AchievementListPop", "POP").AddComponent<AchievementListPop>();
                _instance.Initialize();
                return _instance;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            //bgTop
            bgTopPanel = gameObject.AddGo("bgTopPanel").AddComponent<UIPanel>();
            // The header panel sits 10 above the popup's base depth and render queue, while the
            // list panel uses 6. The header and coins therefore draw over list entries that scroll
            // beneath them.
            bgTopPanel.renderQueue = UIPanel.RenderQueue.StartAt;
            bgTopPanel.startingRenderQueue = Panel.startingRenderQueue + 10;
            bgTopPanel.depth = Panel.depth + 10;

            bgTop = bgTopPanel.gameObject.AddUISprite("bgTop", "AchievementList", "title2", 20, new Vector2(0,0));
            bgTop.pivot = UIWidget.Pivot.Top;
            bgTop.transform.localPosition = new Vector3(0f, 400f, 0f);
            bgTitle = bgTop.gameObject.AddUISprite("bgTitle", "AchievementList", "title1", 21, new Vector2(0, -60));

            //金币
            UI2DSprite bg_coin = bgTopPanel.gameObject.AddUISprite("bg_Coins", "Store", "bg_mycoin", 99, new Vector2(0, 0));
            bg_coin.pivot = UIWidget.Pivot.Center;
            bg_coin.transform.localPosition = new Vector3(147f, 370f, 0f);

            this.coinEle = bg_coin.gameObject.AddGo("_balanceNumberEle").AddComponent<NumberEle>();
            this.coinEle.Initialize();
            this.coinEle.numberLabel.fontSize = 26;
            // RGB (1, 0.749, 0.145); the byte values are divided by 255f to map them into Unity's
            // 0–1 color range.
            this.coinEle.numberLabel.color = new Color(1, 191 / 255f, 37 / 255f);
            this.coinEle.numberLabel.fontStyle = FontStyle.Bold;
            this.coinEle.numberLabel.pivot = UIWidget.Pivot.Center;
            this.coinEle.transform.localPosition = new Vector3(19, -2, 0);
            // Shows the balance as it is at build time; Show sets it again each time the popup
            // opens.
            this.coinEle.SetNumber(PlayerData.Instance.Coins);


            //成就Item层
            achievementGo = gameObject.AddGo("achievementGo");
            achievementGo.transform.localPosition = new Vector3(0, 0, 0);
            // The scroll viewport is 480 by 800. Momentum drag with momentumAmount 6 lets the list
            // keep moving after a flick.
            achievementListPanel = achievementGo.AddScrollView(new Vector2(480f, 800f),Panel.depth + 6);
            achievementListPanel.renderQueue = UIPanel.RenderQueue.StartAt;
            achievementListPanel.startingRenderQueue = Panel.startingRenderQueue + 6;
            achievementListPanel.depth = Panel.depth + 6;
            achievementListScrollView = achievementListPanel.GetComponent<UIScrollView>();
            achievementListScrollView.dragEffect = UIScrollView.DragEffect.Momentum;
            achievementListScrollView.momentumAmount = 6;

            // The container is the scroll content: 480 wide and 3358 tall, with a top pivot placed
            // at y = 400, which is half the 800 viewport height. The drag component and its
            // collider make drags on the container move the scroll view.
            containerSprite = achievementListPanel.gameObject.AddUISprite("Container", null, 1,new Vector2(0, 0));
            containerSprite.pivot = UIWidget.Pivot.Top;
            containerSprite.GetComponent<UIWidget>().width = 480;
            containerSprite.GetComponent<UIWidget>().height = 3358;
            containerSprite.gameObject.AddComponent<UIDragScrollView>().AddCollider<UIDragScrollView>();
            containerSprite.transform.localPosition = new Vector3(0f, 400, 0f);

            itembg1_Sprite = Res.SpriteGet("Background", "bj1");
            itembg2_Sprite = Res.SpriteGet("Background", "bj2");
            itembg1_2DSprite = containerSprite.gameObject.AddUISprite("itembg1", itembg1_Sprite, 2, new Vector2(0, 0));
            itembg1_2DSprite.pivot = UIWidget.Pivot.Top;
            itembg1_2DSprite.transform.localPosition = new Vector3(0f, 0, 0f);
            itembg2_2DSprite = containerSprite.gameObject.AddUISprite("itembg2", itembg2_Sprite, 2, new Vector2(0, 0));
            itembg2_2DSprite.pivot = UIWidget.Pivot.Top;
            // The second background starts where the first one ends and overlaps it by 0.8 units.
            // For example, a first image 1680 high puts the second at y = -1679.2.
            itembg2_2DSprite.transform.localPosition =
                new Vector3(0f, -itembg1_2DSprite.height + 0.8f, 0f);


            
            // Fixed local offsets for the entries inside the container, roughly 111 units apart,
            // starting 180 below the container top. There are 28 slots.
            itemPositions = new List<Vector3>();
            itemPositions.Add(new Vector3(0, -180.0f, 0));
            itemPositions.Add(new Vector3(0, -290.8f, 0));
            itemPositions.Add(new Vector3(0, -401.4f, 0));
            itemPositions.Add(new Vector3(0, -512.0f, 0));
            itemPositions.Add(new Vector3(0, -623.0f, 0));
            itemPositions.Add(new Vector3(0, -734.0f, 0));
            itemPositions.Add(new Vector3(0, -846.0f, 0));
            itemPositions.Add(new Vector3(0, -957.0f, 0));
            itemPositions.Add(new Vector3(0, -1068.0f, 0));
            itemPositions.Add(new Vector3(0, -1179.0f, 0));
            itemPositions.Add(new Vector3(0, -1289.0f, 0));
            itemPositions.Add(new Vector3(0, -1400.0f, 0));
            itemPositions.Add(new Vector3(0, -1510.0f, 0));
            itemPositions.Add(new Vector3(0, -1622.0f, 0));
            itemPositions.Add(new Vector3(0, -1733.0f, 0));
            itemPositions.Add(new Vector3(0, -1843.0f, 0));
            itemPositions.Add(new Vector3(0, -1955.0f, 0));
            itemPositions.Add(new Vector3(0, -2065.0f, 0));
            itemPositions.Add(new Vector3(0, -2178.0f, 0));
            itemPositions.Add(new Vector3(0, -2289.0f, 0));
            itemPositions.Add(new Vector3(0, -2401.0f, 0));
            itemPositions.Add(new Vector3(0, -2512.0f, 0));
            itemPositions.Add(new Vector3(0, -2620.0f, 0));
            itemPositions.Add(new Vector3(0, -2731.0f, 0));
            itemPositions.Add(new Vector3(0, -2844.0f, 0));
            itemPositions.Add(new Vector3(0, -2954.0f, 0));
            itemPositions.Add(new Vector3(0, -3064.0f, 0));
            itemPositions.Add(new Vector3(0, -3183.0f, 0));

            achievementEleList = new List<AchievementEle>();

            Vector3 newPos = new Vector3(0, -180, 0);
            // Builds entries numbered 1 to LEVEL_TOP_10 and places entry i at itemPositions[i -
            // 1]. LEVEL_TOP_10 must not exceed the 28 positions, or the index lookup throws.
            for (int i = 1; i <= AchievementData.LEVEL_TOP_10; i++)
            {
                AchievementEle achievement = containerSprite.gameObject.AddGo("Item").AddComponent<AchievementEle>();
                achievement.Initialize(i);
                // Every entry calls back into this popup, so the header counter can follow coin
                // changes made from within the list.
                achievement.GetCoinsComplete = this.CoinRefresh;
                achievement.transform.localPosition = itemPositions[i - 1];
                achievementEleList.Add(achievement);

            }
        }

        public override void Show(bool dispaly)
        {
            // Reads the balance fresh on every open, since it may have changed while the popup was
            // hidden.
            this.coinEle.SetNumber(PlayerData.Instance.Coins);
            // Re-initialises each entry in the same 1-based order that Initialize used, reading
            // achievementEleList at i - 1, before the base Pop shows the popup.
            for (int i = 1; i <= AchievementData.LEVEL_TOP_10; i++)
            {
                AchievementEle achievement = achievementEleList[i - 1];
                achievement.Intial();
            }
            base.Show(dispaly);
        }


        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// Sets tarNumber on the coin element instead of calling SetNumber as Show does. The value
        /// comes straight from PlayerData.Instance.Coins.
        /// </summary>
        public void CoinRefresh()
        {
            this.coinEle.tarNumber = PlayerData.Instance.Coins;
        }

        /// <summary>
        /// The back and close handlers both end in Close, so either path behaves the same.
        /// </summary>
        private void OnBackRelease(GameObject go)
        {
            this.OnCloseRelease(null);
        }
        private void OnCloseRelease(GameObject go)
        {
           
            Close();
        }

        protected override void Update()
        {
            base.Update();
            // Escape, which Unity also reports for the Android back key, is treated as a close
            // request after the base update has run.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                this.OnCloseRelease(null);
            }
        }

    }
}
