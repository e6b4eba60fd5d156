/*
 * Queues analytics requests as complete GET URLs in a static list and sends them one at a time
 * from a Unity Update loop. Unsent requests are kept in a file under the persistent data path.
 * Initialize creates the component, loads the saved queue and records the version. The public
 * event methods (Login, PayItem, GetCurrency and the rest) build a query string with
 * TrackingParameter.Build and append it to the queue, so Initialize must run before any of them.
 * Update sends the head of the queue and waits for its callback before taking the next; a failure
 * puts the command back and pauses sending. RefreshPayReissue skips the queue and reports reissued
 * purchases to OnPayReissue subscribers.
 */
using Net.Permebility.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Data;
using Assets.Scripts.Util;
using Soomla.Store;
using UnityEngine;
using Object = UnityEngine.Object;

public class AeTracker : MonoBehaviour
{
    /// <summary>
    /// Starts as a no-op lambda, so it can be invoked without a null check; subscribers are added
    /// with +=. The arguments are the reissue id, the product id and an amount, and
    /// RefreshPayReissue always passes 1 as the amount.
    /// </summary>
    public static Action<string, string, int> OnPayReissue = (a, b, c) => { };
    /// <summary>
    /// File name, combined with Application.persistentDataPath, that holds one queued request URL
    /// per line.
    /// </summary>
    private const string SavedPath = "__trackingdata";
    private const string ApiRoot = "http://stats.example/v1";
    private const string ReissueRoot = "http://stats.example";
    private const string LoginPath = "Login";
    private const string UserInfoPath = "UserInfo";
    private const string PayPath = "Pay";
    private const string CoinItemPath = "CoinItem";
    private const string PayReissuePath = "PayReissue";

    /// <summary>
    /// Pause in seconds after a failed send. It is counted down in unscaled time, so a paused or
    /// slowed game does not stretch it.
    /// </summary>
    private const int FailedWaitTimeInterval = 60;
    public const string OfficialStore = "OfficialStore";

    private static bool _initialized;
    /// <summary>
    /// Pending request URLs in send order. The list is null until Load runs, so every event method
    /// depends on Initialize having been called first.
    /// </summary>
    private static List<string> _trackingCmdList;
    /// <summary>
    /// Request currently in flight, or null. While it is non-null Update sends nothing else, so at
    /// most one request is outstanding.
    /// </summary>
    private static string _currentTrackingCmd;
    private static string _version;
    /// <summary>
    /// Seconds left before sending resumes; set only after a failed send.
    /// </summary>
    private static float _failedWaitTime;

    public static void Initialize(string version)
    {
        // Repeat calls return early, so only one tracker component is created and the saved queue
        // is read once.
        if (_initialized)
        {
            return;
        }

        // Attaches the component that drives Update and OnApplicationQuit to a new child object of
        // the first UI root.
        UIRoot.list[0].gameObject.AddGo("AeTracker").AddComponent<AeTracker>();

        Load();
        
        _version = version;
        _initialized = true;
        Debugger.Debug("#### AeTracker initialized.");
    }

    private void Update()
    {
        // Nothing is dequeued during the back-off. After a failure, 60 seconds of real time must
        // pass before the next send.
        if (_failedWaitTime > 0)
        {
            _failedWaitTime -= Time.unscaledDeltaTime;
            return;
        }
        // The head of the queue is taken only when no request is in flight.
        if (_currentTrackingCmd == null && _trackingCmdList != null && _trackingCmdList.Count > 0)
        {
            _currentTrackingCmd = _trackingCmdList[0];
            _trackingCmdList.RemoveAt(0);
            if (_currentTrackingCmd != null)
            {
                Debugger.Debug(string.Format("#### Track {0}.", _currentTrackingCmd));
                Http.DownloadStringAsync(_currentTrackingCmd, OnTrackingDataSendCompleted, null, null);
            }    
        }
    }

    private void OnApplicationQuit()
    {
        // Queued commands are written to disk only from here, when the application quits.
        Save();
    }

    private void OnTrackingDataSendCompleted(Exception error, string content)
    {
        if (error == null)
        {
            Debugger.Debug("#### Track send successfully.");
            _currentTrackingCmd = null;
        }
        else
        {
            Debugger.Debug(string.Format("#### Track send failed by {0}.", error.Message));
            _failedWaitTime = FailedWaitTimeInterval;
            // A failed command goes to the tail, not the head, so every other queued command is
            // sent before it is retried.
            _trackingCmdList.Add(_currentTrackingCmd);
            _currentTrackingCmd = null;
        }
    }

    private static void Save()
    {
        try
        {
            if (_currentTrackingCmd != null)
            {
                // Puts the in-flight command back at the front, so a request whose reply has not
                // arrived is also written to disk.
                _trackingCmdList.Insert(0, _currentTrackingCmd);
            }
            // Overwrites the file with the whole queue, one URL per line. Write errors are only
            // logged.
            File.WriteAllLines(Path.Combine(Application.persistentDataPath, SavedPath), _trackingCmdList.ToArray());
        }
        catch (Exception ex)
        {
            Debugger.Debug(string.Format("#### Track data save failed by {0}.", ex.Message));
        }
    }

    private static void Load()
    {
        try
        {
            var path = Path.Combine(Application.persistentDataPath, SavedPath);
            // With no saved file, the queue starts empty.
            if (!File.Exists(path))
            {
                _trackingCmdList = new List<string>();
                return;
            }

            var lines = File.ReadAllLines(path);
            _trackingCmdList = new List<string>();
            for (var i = 0; i < lines.Length; i++)
            {
                // Blank lines are skipped so they never become empty requests.
                if (!string.IsNullOrEmpty(lines[i]))
                {
                    _trackingCmdList.Add(lines[i]);
                }
            }
        }
        catch (Exception ex)
        {
            // Any read error throws away the saved data but still leaves a usable empty list.
            _trackingCmdList = new List<string>();
            Debugger.Debug(string.Format("#### Track data load failed by {0}.", ex.Message));
        }
    }

    public static void Login()
    {
        // Account type falls back to guest when there is no social profile or provider. Account
        // name becomes an empty string when there is no profile email.
        var parameterList = new List<TrackingParameter>
        {
            new TrackingParameter("AccountType", Social.Profile != null && Social.Profile.Provider != null ? Social.Profile.Provider.ToString() : "guest"),
            new TrackingParameter("AccountName", Social.Profile != null && !string.IsNullOrEmpty(Social.Profile.Email) ? Social.Profile.Email : string.Empty),
            new TrackingParameter("Country", EnvironmentInfo.TwoLetterISORegionName),
            new TrackingParameter("Lang", EnvironmentInfo.LanguageName),
            new TrackingParameter("Brand", SystemInfo.deviceModel),
            new TrackingParameter("OsVersion", SystemInfo.operatingSystem),
            new TrackingParameter("Resolution", string.Format("{0}x{1}", Screen.currentResolution.width, Screen.currentResolution.height)),
            new TrackingParameter("Version", _version),
            new TrackingParameter("UserName", PlayerData.Instance.Name)
        };
        // Build puts PackageId, ServerId and UserId in front of these parameters, giving a URL of
        // the form ApiRoot/Login?PackageId=…&ServerId=1&UserId=…&AccountType=….
        var parameters = TrackingParameter.Build(parameterList);
        var cmd = string.Format("{0}/{1}?{2}", ApiRoot, LoginPath, parameters);
        _trackingCmdList.Add(cmd);
    }

    public static void UserInfo()
    {
        var parameterList = new List<TrackingParameter>
        {
            new TrackingParameter("UserName", PlayerData.Instance.Name)
        };
        var parameters = TrackingParameter.Build(parameterList);
        var cmd = string.Format("{0}/{1}?{2}", ApiRoot, UserInfoPath, parameters);
        _trackingCmdList.Add(cmd);
    }

    /// <summary>
    /// The item is packed as name:amount:balance before escaping; for example itemName "Gem",
    /// amount 3 and balance 10 send Item=Gem:3:10. PayCurrency sends the same shape under the Coin
    /// key, and both go to the Pay path.
    /// </summary>
    public static void PayItem(string payType, string orderId, string itemId, string itemName, int amount, int balance)
    {
        var parameterList = new List<TrackingParameter>
        {
            new TrackingParameter("OrderId", orderId),
            new TrackingParameter("PayType", payType),
            new TrackingParameter("GoodsId", itemId),
            new TrackingParameter("Item", string.Format("{0}:{1}:{2}", itemName, amount, balance)),
            new TrackingParameter("AccountType", Social.Profile != null && Social.Profile.Provider != null ? Social.Profile.Provider.ToString() : "guest"),
            new TrackingParameter("Country", EnvironmentInfo.TwoLetterISORegionName),
            new TrackingParameter("Lang", EnvironmentInfo.LanguageName),
            new TrackingParameter("Version", _version)
        };
        var parameters = TrackingParameter.Build(parameterList);
        var cmd = string.Format("{0}/{1}?{2}", ApiRoot, PayPath, parameters);
        _trackingCmdList.Add(cmd);
    }

    public static void PayCurrency(string payType, string orderId, string currencyId, string currencyName, int amount, int balance)
    {
        var parameterList = new List<TrackingParameter>
        {
            new TrackingParameter("OrderId", orderId),
            new TrackingParameter("PayType", payType),
            new TrackingParameter("GoodsId", currencyId),
            new TrackingParameter("Coin", string.Format("{0}:{1}:{2}", currencyName, amount, balance)),
            new TrackingParameter("AccountType", Social.Profile != null && Social.Profile.Provider != null ? Social.Profile.Provider.ToString() : "guest"),
            new TrackingParameter("Country", EnvironmentInfo.TwoLetterISORegionName),
            new TrackingParameter("Lang", EnvironmentInfo.LanguageName),
            new TrackingParameter("Version", _version)
        };
        var parameters = TrackingParameter.Build(parameterList);
        var cmd = string.Format("{0}/{1}?{2}", ApiRoot, PayPath, parameters);
        _trackingCmdList.Add(cmd);
    }

    /// <summary>
    /// The four gain and loss methods all target the CoinItem path. They differ only in the value
    /// key (GainItem, LostItem, GainCoin, LostCoin) and the reason key (GainReason or LostReason).
    /// </summary>
    public static void GetItem(string itemName, int amount, int balance, string reason)
    {
        var parameterList = new List<TrackingParameter>
        {
            new TrackingParameter("GainItem", string.Format("{0}:{1}:{2}", itemName, amount, balance)),
            new TrackingParameter("GainReason", reason),
            new TrackingParameter("AccountType", Social.Profile != null && Social.Profile.Provider != null ? Social.Profile.Provider.ToString() : "guest"),
            new TrackingParameter("Country", EnvironmentInfo.TwoLetterISORegionName),
            new TrackingParameter("Lang", EnvironmentInfo.LanguageName),
            new TrackingParameter("Version", _version)
        };
        var parameters = TrackingParameter.Build(parameterList);
        var cmd = string.Format("{0}/{1}?{2}", ApiRoot, CoinItemPath, parameters);
        _trackingCmdList.Add(cmd);
    }

    public static void ConsumeItem(string itemName, int amount, int balance, string reason)
    {
        var parameterList = new List<TrackingParameter>
        {
            new TrackingParameter("LostItem", string.Format("{0}:{1}:{2}", itemName, amount, balance)),
            new TrackingParameter("LostReason", reason),
            new TrackingParameter("AccountType", Social.Profile != null && Social.Profile.Provider != null ? Social.Profile.Provider.ToString() : "guest"),
            new TrackingParameter("Country", EnvironmentInfo.TwoLetterISORegionName),
            new TrackingParameter("Lang", EnvironmentInfo.LanguageName),
            new TrackingParameter("Version", _version)
        };
        var parameters = TrackingParameter.Build(parameterList);
        var cmd = string.Format("{0}/{1}?{2}", ApiRoot, CoinItemPath, parameters);
        _trackingCmdList.Add(cmd);
    }

    public static void GetCurrency(string currencyName, int amount, int balance, string reason)
    {
        var parameterList = new List<TrackingParameter>
        {
            new TrackingParameter("GainCoin", string.Format("{0}:{1}:{2}", currencyName, amount, balance)),
            new TrackingParameter("GainReason", reason),
            new TrackingParameter("AccountType", Social.Profile != null && Social.Profile.Provider != null ? Social.Profile.Provider.ToString() : "guest"),
            new TrackingParameter("Country", EnvironmentInfo.TwoLetterISORegionName),
            new TrackingParameter("Lang", EnvironmentInfo.LanguageName),
            new TrackingParameter("Version", _version)
        };
        var parameters = TrackingParameter.Build(parameterList);
        var cmd = string.Format("{0}/{1}?{2}", ApiRoot, CoinItemPath, parameters);
        _trackingCmdList.Add(cmd);
    }

    public static void ConsumeCurrency(string currencyName, int amount, int balance, string reason)
    {
        var parameterList = new List<TrackingParameter>
        {
            new TrackingParameter("LostCoin", string.Format("{0}:{1}:{2}", currencyName, amount, balance)),
            new TrackingParameter("LostReason", reason),
            new TrackingParameter("AccountType", Social.Profile != null && Social.Profile.Provider != null ? Social.Profile.Provider.ToString() : "guest"),
            new TrackingParameter("Country", EnvironmentInfo.TwoLetterISORegionName),
            new TrackingParameter("Lang", EnvironmentInfo.LanguageName),
            new TrackingParameter("Version", _version)
        };
        var parameters = TrackingParameter.Build(parameterList);
        var cmd = string.Format("{0}/{1}?{2}", ApiRoot, CoinItemPath, parameters);
        _trackingCmdList.Add(cmd);
    }

    public static void RefreshPayReissue()
    {
        // Only the three common parameters are sent. The request bypasses the queue, so a failed
        // refresh is not retried.
        var parameters = TrackingParameter.Build();
        var cmd = string.Format("{0}/{1}?{2}", ReissueRoot, PayReissuePath, parameters);
        Http.DownloadStringAsync(
            cmd,
            (error, content) =>
            {
                if (error == null)
                {
                    Debugger.Debug("#### Reissue data =>" + content);
                    try
                    {
                        // Expects an object whose Reissue member is an array of [reissueId,
                        // productId] pairs. Each element is turned back into a string with
                        // ToString and parsed again.
                        var jsonObject = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(content);
                        if (jsonObject["Reissue"] != null)
                        {
                            var jsonArray = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonArray>(jsonObject["Reissue"].ToString());
                            if (jsonArray != null)
                            {
                                for (var i = 0; i < jsonArray.Count; i++)
                                {
                                    var info = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonArray>(jsonArray[i].ToString());
                                    // Entries that do not have exactly two elements are skipped
                                    // silently.
                                    if (info != null && info.Count == 2)
                                    {
                                        // Subscribers grant the product. ConsumeItem then queues a
                                        // tracking record named Reissue plus the reissue id, with
                                        // amount 1 and balance 0.
                                        OnPayReissue(info[0].ToString(), info[1].ToString(), 1);
                                        ConsumeItem("Reissue" + info[0], 1, 0, "Reissue");
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception while parsing ends processing, so entries after a bad one
                        // are not handled.
                        Debugger.Debug("#### Refresh pay reissue failed by " + e.Message);
                    }
                }
                else
                {
                    Debugger.Debug("#### Refresh pay reissue failed by " + error.Message);
                }
            },
            null,
            null
        );
    }
}

/// <summary>
/// One name/value pair of a query string. ToString escapes both parts with Uri.EscapeDataString and
/// treats null as empty; for example ("UserName", "A B") gives UserName=A%20B.
/// </summary>
public class TrackingParameter
{
    public TrackingParameter(string name, string value)
    {
        Name = name;
        Value = value;
    }

    public string Name { get; set; }

    public string Value { get; set; }

    public override string ToString()
    {
        return string.Format(
            "{0}={1}",
            Name == null ? string.Empty : Uri.EscapeDataString(Name),
            Value == null ? string.Empty : Uri.EscapeDataString(Value));
    }

    public static string Build(List<TrackingParameter> parameters = null)
    {
        // Three slots are reserved for the common parameters ahead of the caller's list. A null
        // list yields only those three.
        var parameterArray = new string[parameters == null ? 3 : parameters.Count + 3];
        parameterArray[0] = new TrackingParameter("PackageId", EnvironmentInfo.PackageName).ToString();
        parameterArray[1] = new TrackingParameter("ServerId", "1").ToString();
        parameterArray[2] = new TrackingParameter(
            "UserId", 
            Social.Profile != null && !string.IsNullOrEmpty(Social.Profile.ProfileId) ? Social.Profile.ProfileId : SystemInfo.deviceUniqueIdentifier).ToString();
        if (parameters != null)
        {
            for (var i = 0; i < parameters.Count; i++)
            {
                parameterArray[i+3] = parameters[i].ToString();
            }
        }
        // Joined with & in this order: PackageId, ServerId, UserId, then the caller's parameters.
        return string.Join("&", parameterArray);
    }
}
