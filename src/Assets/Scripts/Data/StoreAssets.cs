using Soomla.Store;
using System.Collections.Generic;

/// <summary>
/// Store asset definition passed to SoomlaStore.Initialize in GameRoot.Start. It holds one coin
/// currency and six coin packs, and no goods.
/// </summary>
public class StoreData : IStoreAssets
{
    // 游戏内货币Item ID
    public const string COIN_CURRENCY_ITEM_ID = "currency_coin";

    /* 虚拟货币列表：内购需要用到的 */

    // 通用货币
    public static VirtualCurrency COIN_CURRENCY = new VirtualCurrency(
        "Coins",    // Name
        "",                 // Description
        COIN_CURRENCY_ITEM_ID       // item id
    );

    /// <summary>
    /// Each pack credits its amount to COIN_CURRENCY_ITEM_ID when the market purchase with this
    /// product id completes. The currency id must match COIN_CURRENCY, or the coins go to a
    /// currency the store does not list.
    /// </summary>
    public static VirtualCurrencyPack COINS_150000_PACK = new VirtualCurrencyPack(
        "150000 coins",             // Name
        "150000 coins",             // Description
        "coins_150000",             // item id
        150000,                     // Number of currencies in the pack
        COIN_CURRENCY_ITEM_ID,      // ID of the currency associated with this pack
        new PurchaseWithMarket("com.belvetixpop.coin.150000", 99.99));

    public static VirtualCurrencyPack COINS_27500_PACK = new VirtualCurrencyPack(
        "27500 coins",             // Name
        "27500 coins",             // Description
        "coins_27500",             // item id
        27500,                     // Number of currencies in the pack
        COIN_CURRENCY_ITEM_ID,      // ID of the currency associated with this pack
        new PurchaseWithMarket("com.belvetixpop.coin.27500", 29.99));

    public static VirtualCurrencyPack COINS_7000_PACK = new VirtualCurrencyPack(
        "7000 coins",             // Name
        "7000 coins",             // Description
        "coins_7000",             // item id
        7000,                     // Number of currencies in the pack
        COIN_CURRENCY_ITEM_ID,      // ID of the currency associated with this pack
        new PurchaseWithMarket("com.belvetixpop.coin.7000", 9.99));

    public static VirtualCurrencyPack COINS_4500_PACK = new VirtualCurrencyPack(
        "4500 coins",             // Name
        "4500 coins",             // Description
        "coins_4500",             // item id
        4500,                     // Number of currencies in the pack
        COIN_CURRENCY_ITEM_ID,      // ID of the currency associated with this pack
        new PurchaseWithMarket("com.belvetixpop.coin.4500", 6.99));

    public static VirtualCurrencyPack COINS_1500_PACK = new VirtualCurrencyPack(
        "1500 coins",             // Name
        "1500 coins",             // Description
        "coins_1500",             // item id
        1500,                     // Number of currencies in the pack
        COIN_CURRENCY_ITEM_ID,      // ID of the currency associated with this pack
        new PurchaseWithMarket("com.belvetixpop.coin.1500", 2.99));
    
    public static VirtualCurrencyPack COINS_480_PACK = new VirtualCurrencyPack(
        "480 coins",             // Name
        "480 coins",             // Description
        "coins_480",             // item id
        480,                     // Number of currencies in the pack
        COIN_CURRENCY_ITEM_ID,      // ID of the currency associated with this pack
        new PurchaseWithMarket("com.belvetixpop.coin.480", 2.99));
    /* 虚拟物品列表 */

    // 商品分类
    public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
        "General", new List<string>() { }
    );

    /// <summary>
    /// Soomla uses this number to decide whether stored asset metadata is refreshed, so raise it
    /// when packs or currencies change.
    /// </summary>
    public int GetVersion()
    {
        return 0;
    }

    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[] { COIN_CURRENCY };
    }

    public VirtualGood[] GetGoods()
    {
        // No goods are sold, which is why GENERAL_CATEGORY lists no item ids.
        return new VirtualGood[] {};
    }

    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        // Packs are returned largest first; every pack defined above must appear here to be
        // purchasable.
        return new VirtualCurrencyPack[] { COINS_150000_PACK, COINS_27500_PACK, COINS_7000_PACK, COINS_4500_PACK, COINS_1500_PACK,COINS_480_PACK };
    }

    public VirtualCategory[] GetCategories()
    {
        return new VirtualCategory[] { GENERAL_CATEGORY };
    }
}
