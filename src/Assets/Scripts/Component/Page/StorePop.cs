/*
 * Builds and runs a scrollable coin store popup, kept as a single instance that is created on
 * first use. Initialize lays out the background, title, coin balance and one buy button per
 * currency pack, sorted by amount. Show restacks the panels above the topmost popup, refreshes the
 * balance and starts the in-app billing service; Close stops the service and fires the one-shot
 * close callback. Releasing a buy button looks its pack up by the ID in the button's name and
 * passes that ID to the store inventory. OnCurrencyBalanceChanged pushes the new coin total to the
 * balance display and forwards the change to the current listener.
 */
using System;
using DG.Tweening;
using Soomla.Store;
using UnityEngine;
using Assets.Scripts.Util;
using Assets.Scripts.Component.Element;
using Assets.Scripts.Data;

namespace Assets.Scripts.Component.Page
{
    public class StorePop : Popup.Pop
    {

        /// <summary>
        /// Listener for balance changes. Show clears it, so a caller must assign it after calling
        /// Show, and Close clears it again.
        /// </summary>
        public Action BalanceChangedAction;
        /// <summary>
        /// Runs once when the store closes, and Close then clears it.
        /// </summary>
        public Action CloseAction;

        public Action CoinRefreshAction;

        private static StorePop _instance;

        public StorePop()
        {

        }

        /// <summary>
        /// First access creates the popup's GameObject on the POP layer under the first UIRoot and
        /// runs Initialize, so the layout is built only once per instance.
        /// </summary>
        public static StorePop Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }

                _instance = UIRoot.list[0].gameObject.AddGo("StorePop", "POP").AddComponent<StorePop>();
                _instance.Initialize();
                return _instance;
            }
        }

        NumberEle _balanceNumberEle;

        readonly Vector2 _balancePosition = new Vector2(0f, 305f);

        public Vector2 ItemPanelPosition = new Vector2(0f, -49f);

        UIPanel ItemPanel;

        public Vector2 ItemPanelSize = new Vector2(480f, 690f);

        public Vector2 ItemStartPosition = new Vector2(0f, 282f);

        public Vector2 ItemHeight = new Vector2(0f, 114f);
        /// <summary>
        /// Sorts packs by CurrencyAmount, largest first: amounts 100 and 500 give 500 before 100
        /// because the operands are swapped.
        /// </summary>
        public int ItemSortCompare(VirtualCurrencyPack p1, VirtualCurrencyPack p2)
        {
            return p2.CurrencyAmount.CompareTo(p1.CurrencyAmount);
        }

        public override void Initialize()
        {
            base.Initialize();

            // The empty EventDelegate adds only a collider and a trigger that runs nothing, so
            // clicks on the background land on it and do nothing.
            var bg = this.gameObject.AddUISprite("bg", "Background", "bg_store", 0, new Vector2(0, 0), false);
            bg.AddClickTrigger(new EventDelegate());

            var bgTitle = this.gameObject.AddUISprite("bg_title", "Store", "title_store", 99, new Vector2(0, 0), false);
            bgTitle.pivot = UIWidget.Pivot.Top;
            bgTitle.transform.localPosition = new Vector3(0, 389f, 0f);

            var bgCoins = this.gameObject.AddUISprite("bg_Coins", "Store", "bg_mycoin", 99, new Vector2(0, 0), false);
            bgCoins.pivot = UIWidget.Pivot.Center;
            bgCoins.transform.localPosition = new Vector3(150, 319f, 0f);

            _balanceNumberEle = bgCoins.gameObject.AddGo("_balanceNumberEle").AddComponent<NumberEle>();
            _balanceNumberEle.Initialize();
            _balanceNumberEle.numberLabel.fontSize = 26;
            _balanceNumberEle.numberLabel.color = new Color(1f, 0.7490196f, 0.14509805f);
            _balanceNumberEle.numberLabel.fontStyle = FontStyle.Bold;
            _balanceNumberEle.numberLabel.pivot = UIWidget.Pivot.Center;
            _balanceNumberEle.transform.localPosition = new Vector3(19f, -2f, 0f);

            var storePanelGo = this.gameObject.AddGo("StorePanelGo");
            storePanelGo.transform.localPosition = this.ItemPanelPosition;
            // The item list is a soft-clipped ItemPanelSize panel whose depth and starting render
            // queue sit 18 above the popup panel, so it draws over the popup. Show repeats these
            // offsets after the popup panel is restacked.
            ItemPanel = storePanelGo.AddScrollView(ItemPanelSize, this.Panel.depth + 18);
            ItemPanel.renderQueue = UIPanel.RenderQueue.StartAt;
            ItemPanel.startingRenderQueue = this.Panel.startingRenderQueue + 18;
            ItemPanel.depth = Panel.depth + 18;
            ItemPanel.GetComponent<UIScrollView>().disableDragIfFits = true;

            // The packs are sorted with ItemSortCompare and laid out only here, so Show never
            // rebuilds the buttons.
            var listCurrencyPack = StoreInfo.CurrencyPacks;
            listCurrencyPack.Sort(ItemSortCompare);
            for (int i = 0; i < listCurrencyPack.Count; i++)
            {
  
                var packItemGo = ItemPanel.gameObject.AddGo(listCurrencyPack[i].ID);
                // Rows step down from ItemStartPosition by ItemHeight: index 0 sits at y 282,
                // index 1 at 168 and index 2 at 54.
                packItemGo.transform.localPosition = this.ItemStartPosition - this.ItemHeight * i;

                // The button's GameObject is named "buy_" plus the pack ID. OnButtonBuyRelease
                // strips that prefix to find the pack, so the two must stay in step.
                var buttonEle = packItemGo.gameObject.AddGo("buy_" + listCurrencyPack[i].ID).AddComponent<ButtonEle>();
                buttonEle.Initialize(60, new Vector3(0f, 0f), Res.SpriteGet("Store", "bg_shopsale"),
                    null, null, true);
                buttonEle.OnPress += OnButtonBuyPress;
                buttonEle.OnDragOut += OnButtonBuyDragOut;
                buttonEle.OnRelease += OnButtonBuyRelease;
                // The drag-scroll component and its collider let a drag that starts on a button
                // scroll the list.
                buttonEle._backSprite.gameObject.AddComponent<UIDragScrollView>().AddCollider();

                var itemSprite = buttonEle._backSprite.gameObject.AddUISprite("item", "Store", listCurrencyPack[i].ID, 80, new Vector3(-158.4f, 0, 0), false);

                var labelDescription = buttonEle._backSprite.gameObject.AddTTLabel("name", Res.Arial, 30,
                   new Vector2(0, 0), 100, UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic,
                   UIWidget.Pivot.Center);

                labelDescription.spacingX = 0;
                labelDescription.spacingY = 0;
                labelDescription.color = new Color(1, 1, 1);
                labelDescription.fontStyle = FontStyle.Bold;
                labelDescription.pivot = UIWidget.Pivot.Left;

                
                // Each space in the pack name becomes a line break, which stacks the words.
                labelDescription.text = listCurrencyPack[i].Name.Replace(" ", "\n");
                labelDescription.transform.localPosition = new Vector3(-80f, 0, 0f);

                // The market price string with its currency is preferred. When it is empty, the
                // numeric price is formatted with two decimals, so 0.99 shows as "0.99". Each
                // pack's PurchaseType must be a PurchaseWithMarket, or the cast throws.
                string price = ((PurchaseWithMarket)listCurrencyPack[i].PurchaseType).MarketItem.MarketPriceAndCurrency;
                if (string.IsNullOrEmpty(price))
                {
                    price = ((PurchaseWithMarket)listCurrencyPack[i].PurchaseType).MarketItem.Price.ToString("0.00");
                }

                var labelPrice = buttonEle._backSprite.gameObject.AddTTLabel("price", Res.Arial, 28,
                    new Vector2(0, 0), 100, UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic,
                    UIWidget.Pivot.Center);

                labelPrice.spacingX = 1;
                labelPrice.spacingY = 0;
                labelPrice.color = Color.black;
                labelPrice.fontStyle = FontStyle.Bold;
                labelPrice.pivot = UIWidget.Pivot.Center;
                // Any "US" in the price text is removed, so "US$0.99" shows as "$0.99".
                labelPrice.text = price.Replace("US", "");
                labelPrice.transform.localPosition = new Vector3(153.8f, -3.2f, 0f);

            }


          
       
        }

        /// <summary>
        /// Sets the balance display straight to the current coin count and hides the banner ad.
        /// Show calls it on every opening.
        /// </summary>
        public void Intial()
        {
            _balanceNumberEle.SetNumber(PlayerData.Instance.Coins);
            AdHub.HideBanner();
        }

        public override void Show(bool autoClose = true)
        {
            base.Show(autoClose);
            // Places this popup 14 above the last popup in PopList, in both depth and starting
            // render queue, then keeps the item panel 18 above this popup.
            this.Panel.startingRenderQueue = Popup.Pop.PopList[Popup.Pop.PopList.Count - 1].Panel.startingRenderQueue + 14;
            this.Panel.depth = Popup.Pop.PopList[Popup.Pop.PopList.Count - 1].Panel.depth + 14;
            ItemPanel.startingRenderQueue = this.Panel.startingRenderQueue + 18;
            ItemPanel.depth = this.Panel.depth + 18;
            this.BalanceChangedAction = null;
             Intial();
            // Billing runs in the background only while the store is open; Close stops it.
            SoomlaStore.StartIabServiceInBg(); 
        }

        public override void Close()
        {
            base.Close();
            SoomlaStore.StopIabServiceInBg();
            // Shows the banner that Intial hid.
            AdHub.ShowBanner();
            if (CloseAction != null)
            {
                CloseAction();
            }
            // Both callbacks are cleared after CloseAction runs, so each opening needs them
            // assigned again.
            BalanceChangedAction = null;
            CloseAction = null;
        }

        void OnBackRelease(GameObject go)
        {
            this.Close();
        }

        /// <summary>
        /// Press and drag-out only restore the button's scale to one.
        /// </summary>
        void OnButtonBuyPress(GameObject go)
        {
            go.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        void OnButtonBuyDragOut(GameObject go)
        {
            go.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        /// <summary>
        /// Resets the pressed scale, then buys the first pack whose ID matches the button name. An
        /// ID with no match does nothing. Any exception from BuyItem is logged and swallowed, so
        /// the popup stays usable.
        /// </summary>
        void OnButtonBuyRelease(GameObject go)
        {
            go.transform.localScale = new Vector3(1f, 1f, 1f);

            string id = go.name.Substring("buy_".Length);
            var listCurrencyPack = StoreInfo.CurrencyPacks;

            foreach (var itemPack in listCurrencyPack)
            {
                if (itemPack.ID == id)
                {
                    try
                    {
                        StoreInventory.BuyItem(id);                     
                    }
                    catch (Exception ex)
                    {
                        Debugger.Debug("SOOMLA/UNITY " + ex.Message);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Sets the balance display's target number instead of setting the number directly, then
        /// notifies BalanceChangedAction. On the first call while the achievement flag is still
        /// false, it marks that achievement and shows its popup with no completion callback.
        /// </summary>
        public void OnCurrencyBalanceChanged()
        {
            _balanceNumberEle.tarNumber = PlayerData.Instance.Coins;
            if (BalanceChangedAction != null)
            {
                BalanceChangedAction();
            }

            if (!AchievementData.Instance.achi_cost_1)
            {
                AchievementData.Instance.achi_cost_1 = true;
                
                AchievementData.Instance.achievementType = AchievementData.COST_1;
                AchievementPop.Instance.CompleteAction = null;
                AchievementPop.Instance.Show(false);
            }
        }
    }
}
