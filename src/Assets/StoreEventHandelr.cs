/*
 * Handles store events and grants coins for market purchases that pass a remote receipt check, and
 * for reissued purchases reported by AeTracker. A purchase goes from OnMarketPurchase to Verify,
 * which posts a JSON VerificationInfo built from the receipt. The reply goes to CheckVerifyResult,
 * then to HandleProduct, which adds the pack's coins to PlayerData and queues a PayCurrency
 * tracking event. PlayerData.HandledOrderList holds granted order ids and HandledReissueList holds
 * granted reissue ids; both stop the same grant being applied twice. When the store initializes,
 * the saved coin count is copied into the store's coin balance.
 */
using Net.Permebility.Helpers;
using System;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Data;
using SimpleJson;
using Soomla;
using Soomla.Store;
using UnityEngine;
using Object = UnityEngine.Object;

public class StoreEventHandler
{
    /// <summary>
    /// Set to the most recently constructed instance.
    /// </summary>
    public static StoreEventHandler Current;
    private const string VerificationUrl = "http://iab-check.example";

    /// <summary>
    /// Subscribes instance handlers to the store events and to AeTracker.OnPayReissue. Nothing in
    /// this class unsubscribes them.
    /// </summary>
    public StoreEventHandler()
    {
        Current = this;
        StoreEvents.OnMarketPurchase += OnMarketPurchase;
        StoreEvents.OnMarketRefund += OnMarketRefund;
        StoreEvents.OnItemPurchased += OnItemPurchased;
        StoreEvents.OnGoodEquipped += OnGoodEquipped;
        StoreEvents.OnGoodUnEquipped += OnGoodUnequipped;
        StoreEvents.OnGoodUpgrade += OnGoodUpgrade;
        StoreEvents.OnBillingSupported += OnBillingSupported;
        StoreEvents.OnBillingNotSupported += OnBillingNotSupported;
        StoreEvents.OnMarketPurchaseStarted += OnMarketPurchaseStarted;
        StoreEvents.OnItemPurchaseStarted += OnItemPurchaseStarted;
        StoreEvents.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged;
        StoreEvents.OnGoodBalanceChanged += OnGoodBalanceChanged;
        StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
        StoreEvents.OnRestoreTransactionsStarted += OnRestoreTransactionsStarted;
        StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
        StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;
        StoreEvents.OnUnexpectedStoreError += OnUnexpectedStoreError;
        AeTracker.OnPayReissue += OnPayReissue;
        StoreEvents.OnIabServiceStarted += OnIabServiceStarted;
        StoreEvents.OnIabServiceStopped += OnIabServiceStopped;
    }

    public void OnUnexpectedStoreError(int errorCode)
    {
        SoomlaUtils.LogError("Store", "error with code: " + errorCode);
    }

    public void OnMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {
        // orderId must be present, because the Dictionary indexer throws if the key is missing.
        // The receipt JSON and the signature fall back to empty strings.
        var orderId = extra["orderId"];
        var purchaseInfo = extra.ContainsKey("originalJson") ? extra["originalJson"] : string.Empty;
        var signature = extra.ContainsKey("signature") ? extra["signature"] : string.Empty;
        Verify(purchaseInfo, signature, orderId, pvi);
    }

    /// <summary>
    /// Finds the first currency pack whose market product id matches and stops there. The direct
    /// cast assumes every pack is bought through the market. An unknown product id grants nothing.
    /// </summary>
    public void OnPayReissue(string reissueId, string productId, int amount)
    {
        var packs = GameRoot.StoreData.GetCurrencyPacks();
        for (var i = 0; i < packs.Length; i++)
        {
            if (((PurchaseWithMarket) packs[i].PurchaseType).MarketItem.ProductId == productId)
            {
                // Every call uses the same reissue id. With amount 2, the second HandleReissue
                // call finds the id already recorded and only logs.
                for (var j = 0; j < amount; j++)
                {
                    HandleReissue(reissueId, packs[i]);
                }
                break;
            }
        }
    }

    private void Verify(string purchaseInfo, string signature, string orderId, PurchasableVirtualItem pvi)
    {
        // Early check before any network call. HandleProduct checks again because two
        // verifications of one order can be in flight at the same time.
        if (PlayerData.Instance.HandledOrderList.Contains(orderId))
        {
            Debugger.Debug("#### IAB verify failed by duplicated order");
            return;
        }

        var data = new VerificationInfo
        {
            PurchaseInfo = purchaseInfo,
            Signature = signature,
            AppId = EnvironmentInfo.PackageName,
            Provider = "Google"
        };
        // The property names become the JSON keys. The UTF-8 bytes of this JSON are passed as the
        // request data along with the verification address.
        var payload = SimpleJson.SimpleJson.SerializeObject(data);
        Debugger.Debug("#### IAB verification info=>" + payload);
        Http.DownloadStringAsync(
            VerificationUrl,
            (error, content) =>
            {
                if (error == null)
                {
                    Debugger.Debug("#### IAB verify result=>" + content);
                    try
                    {
                        // Errors from parsing an unexpected reply are caught and logged, and the
                        // purchase is then not granted.
                        CheckVerifyResult(orderId, pvi, content);
                    }
                    catch (Exception e)
                    {
                        Debugger.Debug("#### IAB verify failed by " + e.Message);
                    }
                }
                else
                {
                    Debugger.Debug("#### IAB verify failed by " + error.Message);
                }
            },
            System.Text.Encoding.UTF8.GetBytes(payload),
            null);
    }

    private void CheckVerifyResult(string orderId, PurchasableVirtualItem pvi, string content)
    {
        var jsonObject = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(content);
        // The reply holds a Result object, which has its own Result flag and an optional Error.
        var result = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(jsonObject["Result"].ToString());
        
        if (string.Equals(result["Result"].ToString(), "true", StringComparison.InvariantCultureIgnoreCase))
        {
            HandleProduct(orderId, pvi);
        }
        else
        {
            if (result["Error"] != null)
            {
                // Error code -10001 is granted the same way as a success; any other code is only
                // logged.
                if (string.Equals(result["Error"].ToString(), "-10001", StringComparison.InvariantCultureIgnoreCase))
                {
                    HandleProduct(orderId, pvi);
                }
                else
                {
                    Debugger.Debug("#### IAB verify failed by " + result["Error"]);
                }
            }
            else
            {
                Debugger.Debug("#### IAB verify failed by unknown error.");
            }
        }
    }

    private void HandleProduct(string orderId, PurchasableVirtualItem pvi)
    {
        if (PlayerData.Instance.HandledOrderList.Contains(orderId))
        {
            Debugger.Debug("#### IAB verify failed by duplicated order");
            return;
        }
        // Only currency packs grant anything. Other item types return without recording the order
        // id.
        var currencyPack = pvi as VirtualCurrencyPack;
        var withMarket = pvi.PurchaseType as PurchaseWithMarket;
        if (currencyPack != null)
        {
            PlayerData.Instance.Coins += currencyPack.CurrencyAmount;
            AchievementData.Instance.coinGetAll += currencyPack.CurrencyAmount;
            // The order id is recorded with the grant, so later verifications of the same order
            // are rejected.
            PlayerData.Instance.HandledOrderList.Add(orderId);
            // Tracking is queued after the coins are added, so the reported balance includes this
            // pack.
            AeTracker.PayCurrency("OfficialStore", orderId, withMarket.MarketItem.ProductId, StoreData.COIN_CURRENCY.Name, currencyPack.CurrencyAmount, PlayerData.Instance.Coins);
            Assets.Scripts.Component.Page.StorePop.Instance.OnCurrencyBalanceChanged();
        }
    }

    /// <summary>
    /// Same grant as HandleProduct, but keyed by reissue id and with no tracking call here;
    /// RefreshPayReissue queues its own record.
    /// </summary>
    private void HandleReissue(string reissueId, PurchasableVirtualItem pvi)
    {
        if (PlayerData.Instance.HandledReissueList.Contains(reissueId))
        {
            Debugger.Debug("#### Handle reissue failed by duplicated id");
            return;
        }
        var currencyPack = pvi as VirtualCurrencyPack;
        if (currencyPack != null)
        {
            PlayerData.Instance.Coins += currencyPack.CurrencyAmount;
            AchievementData.Instance.coinGetAll += currencyPack.CurrencyAmount;
            PlayerData.Instance.HandledReissueList.Add(reissueId);
            Assets.Scripts.Component.Page.StorePop.Instance.OnCurrencyBalanceChanged();
        }
    }

    /// <summary>
    /// This handler and the other empty handlers receive their events and do nothing.
    /// </summary>
    public void OnMarketRefund(PurchasableVirtualItem pvi)
    {
    }

    public void OnItemPurchased(PurchasableVirtualItem pvi, string payload)
    {
    }

    public void OnGoodEquipped(EquippableVG good)
    {
    }

    public void OnGoodUnequipped(EquippableVG good)
    {
    }

    public void OnGoodUpgrade(VirtualGood good, UpgradeVG currentUpgrade)
    {
    }

    public void OnBillingSupported()
    {
    }

    public void OnBillingNotSupported()
    {
    }

    public void OnMarketPurchaseStarted(PurchasableVirtualItem pvi)
    {
    }

    public void OnItemPurchaseStarted(PurchasableVirtualItem pvi)
    {
    }

    public void OnMarketPurchaseCancelled(PurchasableVirtualItem pvi)
    {
    }

    public void OnCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded)
    {
    }

    public void OnGoodBalanceChanged(VirtualGood good, int balance, int amountAdded)
    {
    }

    public void OnRestoreTransactionsStarted()
    {
    }

    public void OnRestoreTransactionsFinished(bool success)
    {
    }

    public void OnSoomlaStoreInitialized()
    {
        // Copies the saved coin count into the store's currency_coin balance.
        var coin = StoreInfo.GetItemByItemId("currency_coin");
        coin.ResetBalance(PlayerData.Instance.Coins, false);
    }

    public void OnIabServiceStarted()
    {
    }

    public void OnIabServiceStopped()
    {
    }
}

/// <summary>
/// Body of the receipt verification request, serialized with SimpleJson in Verify.
/// </summary>
public class VerificationInfo
{
    public VerificationInfo()
    {
    }

    public string PurchaseInfo { get; set; }

    public string Signature { get; set; }

    public string AppId { get; set; }

    public string Provider { get; set; }
}
