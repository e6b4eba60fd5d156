/*
 * Holds one shared record of game progress: career-wide counters, the current level's board and
 * per-step history. It is persisted as a string under the PlayerPrefs key "GameData". The Instance
 * getter loads that string on first access, passing it through Security.Decrypt and
 * SerializerHelper.Deserialize, and falls back to a freshly reset object when nothing usable is
 * stored. Intial resets the whole-game counters, while LevelIntial rebuilds the board and
 * per-level step records. Save writes the shared instance back through the same serializer and
 * Security.Encrypt.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Assets.Game.Util;
using UnityEngine;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class GameData
    {
        /// <summary>
        /// Stays null until Instance is first read, after which every caller gets this same object.
        /// </summary>
        private static GameData _instance;

        public static GameData Instance
        {
            get
            {
                if (_instance == null)
                {
                    string data = PlayerPrefs.GetString("GameData");
                    // A missing key makes GetString return an empty string, so loading is skipped
                    // and a new object is built below.
                    if (!string.IsNullOrEmpty(data))
                    {
                        try
                        {
                            // Any exception from decryption or deserialization is caught here,
                            // leaving _instance null so the fallback below still runs.
                            _instance = (GameData)
                                SerializerHelper.Deserialize(typeof (GameData), Security.Decrypt(data));
                        }
                        catch (Exception e)
                        {
                            string exp = e.Message;
                        }
                    }
                    
                    if (_instance == null)
                    {
                        _instance = new GameData();
                        _instance.Intial();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Resets the counters that span the whole game, but leaves the board grid and per-step
        /// lists as they are.
        /// </summary>
        public void Intial()
        {
            IsContinue = false;
            
            state = GameState.LevelClear;
            level = 0;
            maxLevel = 0;
            score = 0;
            clearAllTimes = 0;
            niceTimes = 0;
            perfectTimes = 0;
            excellentTimes = 0;
            impossibleTimes = 0;
            ohMyGodTimes = 0;
            isBomb = false;
            bombTimes = 0;
            bompTimesLevel = 0;
            undoTimes = 0;
            // This counter starts at 1, unlike the others, which start at 0.
            undoTimesLevel = 1;
            undoTimesSave = 0;
            gameoverCount = 0;
        }

        /// <summary>
        /// Allocates the board and step history at the GameConfig.ROW by GameConfig.COLUMN size,
        /// and clears the per-level score, bomb state, target state and step count.
        /// </summary>
        public void LevelIntial()
        {
            IsContinue = false;
            // The new cells are all null until other code places RoundyBank objects in them.
            RoundyBanks = new RoundyBank[GameConfig.ROW][];
            for (int i = 0; i < GameConfig.ROW; i++)
            {
                RoundyBanks[i] = new RoundyBank[GameConfig.COLUMN];
            }

            scoreLevel = 0;
            
            isBomb = false;
            bombTimes = 0;
            bompTimesLevel = 0;

            isTargetCleared = false;
            targetClearedTime = 0;

            overBonus = 0;
            steps = 0;
            coinsSteps = new List<int>();
            scoreSteps = new List<int>();
            jewSteps = new List<Vector3>[GameConfig.ROW][];
            for (int i = 0; i < GameConfig.ROW; i++)
            {
                jewSteps[i] = new List<Vector3>[GameConfig.COLUMN];
                for (int j = 0; j < GameConfig.COLUMN; j++)
                {
                    jewSteps[i][j] = new List<Vector3>();
                    // Each cell's history opens with its own grid position; for example, the cell
                    // at row 2, column 3 starts with (2, 3, 0).
                    jewSteps[i][j].Add(new Vector3(i, j, 0));
                }
            }
        }

        public void Save()
        {
            // Serializes the static shared instance, not necessarily the object Save was called
            // on.
            string res = SerializerHelper.Serialize(_instance);
            Debugger.Debug("#### Save GameData");
            PlayerPrefs.SetString("GameData", Security.Encrypt(res));
        }

        /// <summary>
        /// A jagged board grid indexed [row][column] and sized by LevelIntial.
        /// </summary>
        public RoundyBank[][] RoundyBanks;

        [XmlElement]
        public bool IsContinue { get; set; }

        [XmlElement]
        public GameState state { get; set; }

        [XmlElement]
        public int level { get; set; }

        [XmlElement]
        public int maxLevel { get; set; }

        [XmlElement]
        public int scoreLevel { get; set; }

        [XmlElement]
        public int score { get; set; }

        [XmlElement]
        public int steps { get; set; }

        [XmlElement]
        public List<int> coinsSteps { get; set; }

        [XmlElement]
        public List<int> scoreSteps { get; set; }
        
        /// <summary>
        /// A per-cell list of Vector3 entries with the same shape as RoundyBanks, seeded by
        /// LevelIntial.
        /// </summary>
        public List<Vector3>[][] jewSteps;

        [XmlElement]
        public int overBonus { get; set; }

        [XmlElement]
        public int clearAllTimes { get; set; }

        [XmlElement]
        public int niceTimes { get; set; }

        [XmlElement]
        public int perfectTimes { get; set; }

        [XmlElement]
        public int excellentTimes { get; set; }

        [XmlElement]
        public int impossibleTimes { get; set; }

        [XmlElement]
        public int ohMyGodTimes { get; set; }

        [XmlElement]
        public bool isBomb { get; set; }

        [XmlElement]
        public int bombTimes { get; set; }

        [XmlElement]
        public int bompTimesLevel { get; set; }

        [XmlElement]
        public int undoTimes { get; set; }

        [XmlElement]
        public int undoTimesLevel { get; set; }

        [XmlElement]
        public bool isTargetCleared { get; set; }

        [XmlElement]
        public float targetClearedTime { get; set; }

        [XmlElement]
        public int undoTimesSave { get; set; }

        [XmlElement]
        public int gameoverCount { get; set; }
    }
}
