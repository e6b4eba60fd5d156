/*
 * Wraps social sign-in and the score board behind static calls for the rest of the game.
 * Initialize hooks the profile events, and Login marks a sign-in as in progress. When the sign-in
 * finishes, the handler keeps the profile, sets the player's user id to "provider:profileId" and
 * raises SocailLogon. Scores are submitted and read under that same id. Lists that are read back
 * reach listeners through ScoreLoaded, tagged 2 for the top list and 1 for friends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Assets.Scripts.Data;
using ScoreServer;
using Soomla.Profile;
using UnityEngine;

/// <summary>
/// 社交：登录、排行榜、邀请好友、头像
/// </summary>
public static class Social
{
    /// <summary>
    /// Only LoadScore reads this board; submitting and the friends list both take the board from
    /// the caller.
    /// </summary>
    private const string DefaultBoard = "endless";

    /// <summary>
    /// Keyed by "provider:profileId"; entries are never removed, so each texture lives for the
    /// whole process.
    /// </summary>
    private static readonly Dictionary<string, Texture2D> Avatars = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Starting each event with an empty delegate lets it be raised with no listener and no null
    /// check.
    /// </summary>
    public static event Action<int, List<ScoreData>> ScoreLoaded = delegate { };
    public static event Action SocailLogon = delegate { };

    public static bool IsSocialLogging { get; private set; }
    public static bool IsSocialLogon { get; private set; }
    public static UserProfile Profile { get; private set; }

    public static void Initialize()
    {
        // Call this once before Login: without the finish handler, the login state and user id are
        // never set, and each further call adds every handler again. Cancel and failure only clear
        // IsSocialLogging.
        ProfileEvents.OnLoginFinished += OnLoginFinished;
        ProfileEvents.OnLoginCancelled += provider => IsSocialLogging = false;
        ProfileEvents.OnLoginFailed += (provider, message) => IsSocialLogging = false;
        ProfileEvents.OnInviteSuccess += (provider, invitedIds) => Debugger.Debug("#### Social invited " + invitedIds.Count + " friends.");
    }

    public static void GetUserIP(Action<string> callback)
    {
        var address = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
        PlayerData.Instance.UserIp = address == null ? IPAddress.Loopback.ToString() : address.ToString();
        if (callback != null)
            callback(PlayerData.Instance.UserIp);
    }

    public static void Login(string provider)
    {
        IsSocialLogging = true;
        SoomlaProfile.Login(Provider.fromString(provider));
    }

    private static void OnLoginFinished(UserProfile profile)
    {
        IsSocialLogging = false;
        IsSocialLogon = true;
        Profile = profile;
        // Uses the same "provider:profileId" form that LoadFriendsScore builds for contacts, so
        // the player's own record matches.
        PlayerData.Instance.userId = profile.Provider + ":" + profile.ProfileId;
        SocailLogon();
    }

    public static void SubmitScore(string board, int score)
    {
        Scores.Submit(board, PlayerData.Instance.userId, PlayerData.Instance.Name, score, EnvironmentInfo.TwoLetterISORegionName, Application.platform.ToString());
    }

    public static void LoadScore(int start, int count)
    {
        // start counts from 1: start 1 with count 10 gives Skip(0) and ranks 1 to 10, while start
        // 11 gives ranks 11 to 20.
        ScoreLoaded(2, Scores.Ranked(DefaultBoard).Skip(start - 1).Take(count).Select(ToScoreData).ToList());
    }

    public static void LoadFriendsScore(string board)
    {
        // Reads Profile.Provider, so a login must have finished; before one, Profile is null and
        // this line throws.
        var ids = SoomlaProfile.GetContacts(Profile.Provider).Select(p => p.Provider + ":" + p.ProfileId).ToList();
        ids.Add(PlayerData.Instance.userId);
        // Filtering after ranking keeps each record's rank from the whole board, so a friend may
        // show rank 7 in a list of three.
        ScoreLoaded(1, Scores.Ranked(board).Where(r => ids.Contains(r.UserId)).Select(ToScoreData).ToList());
    }

    public static void InviteFriends()
    {
        SoomlaProfile.Invite(Provider.FACEBOOK, "Come and pop Roundies with me!");
    }

    public static void CacheAvatar(Provider provider, string profileId, Action<string, Texture2D> callback)
    {
        Texture2D avatar;
        // The first request stores a new empty texture; later requests for the same key get that
        // same instance, and the callback runs at once.
        if (!Avatars.TryGetValue(provider + ":" + profileId, out avatar))
        {
            avatar = new Texture2D();
            Avatars[provider + ":" + profileId] = avatar;
        }
        callback(profileId, avatar);
    }

    private static ScoreData ToScoreData(ScoreRecord record)
    {
        return new ScoreData
        {
            userId = record.UserId,
            playerName = record.Name,
            score = record.Score,
            rank = record.Rank,
            region = record.Region,
            platform = record.Platform
        };
    }
}
