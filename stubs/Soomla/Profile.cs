// Stand-in for Soomla Profile and the Facebook sign-in behind it: it signs in one local user (profile id, name and
// e-mail from this machine's user) and lists no friends. Login finishes in the next frame; it is never cancelled and
// never fails.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Profile
{
    public class Provider
    {
        public static readonly Provider FACEBOOK = new Provider("facebook");

        private readonly string _name;
        private Provider(string name) { _name = name; }

        /// <summary>
        /// Any name but facebook gives null here. The Soomla Provider also knows other networks,
        /// such as Twitter and Google.
        /// </summary>
        public static Provider fromString(string name) { return string.Equals(name, FACEBOOK._name, StringComparison.OrdinalIgnoreCase) ? FACEBOOK : null; }
        public override string ToString() { return _name; }
    }

    public class UserProfile
    {
        public Provider Provider;
        public string ProfileId, Email;
    }

    public static class ProfileEvents
    {
        public static Action<UserProfile> OnLoginFinished = delegate { };
        public static Action<Provider> OnLoginCancelled = delegate { };
        public static Action<Provider, string> OnLoginFailed = delegate { };
        public static Action<Provider, List<string>> OnInviteSuccess = delegate { };
    }

    public static class SoomlaProfile
    {
        public static void Login(Provider provider)
        {
            var user = Environment.UserName;
            var profile = new UserProfile { Provider = provider, ProfileId = "local-" + user, Email = user + "@localhost" };
            PlayerLoop.Post(() => ProfileEvents.OnLoginFinished(profile));
        }

        public static List<UserProfile> GetContacts(Provider provider) { return new List<UserProfile>(); }

        public static void Invite(Provider provider, string inviteMessage)
        {
            PlayerLoop.Post(() => ProfileEvents.OnInviteSuccess(provider, new List<string>()));
        }
    }
}
