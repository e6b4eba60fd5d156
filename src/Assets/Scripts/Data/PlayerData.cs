/*
 * Keeps the player's profile as one lazily loaded shared object, stored in PlayerPrefs under the
 * key "PlayerData" as XML text passed through Security.Encrypt. The Instance getter reads and
 * decrypts that text on first access. If nothing is stored or loading throws, it falls back to a
 * fresh object with default values, and it always ensures both handled-ID lists exist. Save writes
 * the shared instance back with the same serializer and encryption.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using Assets.Game.Util;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class PlayerData
    {
        /// <summary>
        /// Shared cached instance, filled once by the Instance getter and then returned on every
        /// later access.
        /// </summary>
        private static PlayerData _instance;
        [XmlElement] public string userId = string.Empty;
        [XmlElement] public string Name = string.Empty;
        [XmlElement] public int Coins;
        [XmlElement] public int BestPop;
        [XmlElement] public int HighScore;
        [XmlElement] public int MaxLevel;
        [XmlElement] public string UserIp = string.Empty;
        [XmlElement] public string UId = string.Empty;
        [XmlElement] public string DataID = string.Empty;
        [XmlElement] public string GuestID = string.Empty;
        [XmlElement] public List<string> HandledOrderList;
        [XmlElement] public List<string> HandledReissueList;
        [XmlElement] public string SocialPlatform;
        [XmlElement] public bool SocialBound;
        public string SocialToken;
        [XmlElement] public string AeCenterToken;
        [XmlElement] public string AeCenterDataId;

        public static PlayerData Instance
        {
            get
            {
                if (_instance == null)
                {
                    string save = PlayerPrefs.GetString("PlayerData");
                    if (!string.IsNullOrEmpty(save))
                    {
                        try
                        {
                            // Decryption and XML deserialization run in one expression, so an
                            // exception from either leaves _instance null and the default branch
                            // below takes over.
                            _instance = (PlayerData)SerializerHelper.Deserialize(typeof(PlayerData), Security.Decrypt(save));
                        }
                        catch (Exception ex)
                        {
                            string mes = ex.Message;
                        }
                    }
                    // Reached both when no save exists and when loading failed.
                    if (_instance == null)
                    {
                        _instance = new PlayerData();
                        _instance.Intial();
                    }
                    // The lists have no initializers, so a save without these elements yields null
                    // here; this lets callers add to the lists without null checks.
                    if (_instance.HandledOrderList == null)
                        _instance.HandledOrderList = new List<string>();
                    if (_instance.HandledReissueList == null)
                        _instance.HandledReissueList = new List<string>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Sets the first-run defaults: 200 coins, level 1, name "Player". Fields it does not
        /// touch, such as BestPop, keep their type defaults.
        /// </summary>
        public void Intial()
        {
            userId = string.Empty;
            Name = "Player";
            Coins = 200;
            HighScore = 0;
            MaxLevel = 1;
            SocialPlatform = string.Empty;
        }

        public void Save()
        {
            // Serializes the shared _instance, not this, so calling Save on any object writes the
            // cached profile.
            string s = SerializerHelper.Serialize(_instance);
            Debugger.Debug("#### Save PlayerData");
            PlayerPrefs.SetString("PlayerData", Security.Encrypt(s));
        }
    }
}
