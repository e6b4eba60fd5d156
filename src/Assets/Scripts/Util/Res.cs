using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Util
{
    /// <summary>
    /// Central lookup of assets loaded from Resources folders, keyed by asset name. Every table is
    /// filled the first time the type is touched.
    /// </summary>
    public static class Res
    {
        #region Fields

        public static SystemLanguage Language;

        /// <summary>
        /// Declared before the per-folder tables, so it already exists when the static constructor
        /// registers them. Its keys are the folder names under Textures.
        /// </summary>
        public static Dictionary<string, Dictionary<string, Sprite>> Textures =
            new Dictionary<string, Dictionary<string, Sprite>>();

        /// <summary>
        /// ToDictionary throws if two sprites in one folder share a name. That fails the whole type
        /// initializer, and every later access to Res then throws.
        /// </summary>
        public static Dictionary<string, Sprite> Background =
            Resources.LoadAll<Sprite>("Textures/Background").ToDictionary(s => s.name);

        public static Dictionary<string, Sprite> Achievement =
            Resources.LoadAll<Sprite>("Textures/Achievement").ToDictionary(s => s.name);

        public static Dictionary<string, Sprite> AchievementList =
            Resources.LoadAll<Sprite>("Textures/AchievementList").ToDictionary(s => s.name);

        public static Dictionary<string, Sprite> GameOver =
            Resources.LoadAll<Sprite>("Textures/GameOver").ToDictionary(s => s.name);

        public static Dictionary<string, Sprite> GameScreen =
            Resources.LoadAll<Sprite>("Textures/GameScreen").ToDictionary(s => s.name);

        public static Dictionary<string, Sprite> HelpScreen =
            Resources.LoadAll<Sprite>("Textures/HelpScreen").ToDictionary(s => s.name);

        public static Dictionary<string, Sprite> MenuScreen =
            Resources.LoadAll<Sprite>("Textures/MenuScreen").ToDictionary(s => s.name);

        public static Dictionary<string, Sprite> PauseScreen =
            Resources.LoadAll<Sprite>("Textures/PauseScreen").ToDictionary(s => s.name);

        public static Dictionary<string, Sprite> QuitScreen =
            Resources.LoadAll<Sprite>("Textures/QuitScreen").ToDictionary(s => s.name);

        public static Dictionary<string, Sprite> RateScreen =
            Resources.LoadAll<Sprite>("Textures/RateScreen").ToDictionary(s => s.name);

        public static Dictionary<string, Sprite> Setting =
            Resources.LoadAll<Sprite>("Textures/Setting").ToDictionary(s => s.name);

        public static Dictionary<string, Sprite> Shared =
            Resources.LoadAll<Sprite>("Textures/Shared").ToDictionary(s => s.name);

        public static Dictionary<string, Sprite> StepScreen =
            Resources.LoadAll<Sprite>("Textures/StepScreen").ToDictionary(s => s.name);

        public static Dictionary<string, Sprite> Store =
            Resources.LoadAll<Sprite>("Textures/Store").ToDictionary(s => s.name);

        public static Dictionary<string, Sprite> TRoot =
            Resources.LoadAll<Sprite>("Textures/TRoot").ToDictionary(s => s.name);

        public static Dictionary<string, Sprite> leaderboard =
            Resources.LoadAll<Sprite>("Textures/leaderboard").ToDictionary(s => s.name);

        public static readonly Dictionary<string, AudioClip> AudioClips =
            Resources.LoadAll<AudioClip>("Sounds").ToDictionary(s => s.name);

        /// <summary>
        /// Set in the static constructor, the only place besides the declaration where a static
        /// readonly field can be assigned.
        /// </summary>
        public static readonly Font Arial;
        public static readonly Font RockoUltraFLF;

        public static Dictionary<string, UIFont> UIFonts =
            Resources.LoadAll<UIFont>("BMFont").ToDictionary(s => s.name);

        public static readonly Dictionary<string, TextAsset> Languages =
            Resources.LoadAll<TextAsset>("Language").ToDictionary(s => s.name);

        public static Dictionary<string, Dictionary<string, string>> Words =
            new Dictionary<string, Dictionary<string, string>>();

        public static Dictionary<string, GameObject> GameObjects =
            Resources.LoadAll<GameObject>("Prefabs").ToDictionary(s => s.name);
        #endregion

        #region Methods

        #region StaticConstructor

        /// <summary>
        /// The field initializers above run first, in textual order, so every per-folder table is
        /// loaded before it is registered here. Add throws if a key is registered twice.
        /// </summary>
        static Res()
        {
            Textures.Add("Background", Background);
            Textures.Add("Achievement", Achievement);
            Textures.Add("AchievementList", AchievementList);
            Textures.Add("GameOver", GameOver);
            Textures.Add("GameScreen", GameScreen);
            Textures.Add("HelpScreen", HelpScreen);
            Textures.Add("MenuScreen", MenuScreen);
            Textures.Add("PauseScreen", PauseScreen);
            Textures.Add("QuitScreen", QuitScreen);
            Textures.Add("RateScreen", RateScreen);
            Textures.Add("Setting", Setting);
            Textures.Add("Shared", Shared);
            Textures.Add("StepScreen", StepScreen);
            Textures.Add("Store", Store);
            Textures.Add("TRoot", TRoot);
            Textures.Add("leaderboard", leaderboard);

            Arial = Resources.Load<Font>("Fonts/Arial");
            RockoUltraFLF = Resources.Load<Font>("Fonts/RockoUltraFLF");
        }

        #endregion


        /// <summary>
        /// Until this runs, Language holds the default value of SystemLanguage.
        /// </summary>
        public static void Intial()
        {
            Language = Application.systemLanguage;
            Language = SystemLanguage.English;
        }
        #region WordsGet

        /// <summary>
        /// Only Chinese gets its own table and every other language falls back to English. Text
        /// uses the suffix "_ch", while sprites use "_chn".
        /// </summary>
        public static string WordsCultureSuffixGet()
        {
            var suffix = string.Empty;
            switch (Language)
            {
                case SystemLanguage.Chinese:
                    suffix = "_ch";
                    break;
                default:
                    suffix = "_en";
                    break;
            }
            return suffix;
        }

        /// <summary>
        /// Looks up text in the table named by file name plus suffix, so "Menu" in English reads
        /// "Menu_en". Null or empty arguments, a missing table and a missing entry all return an
        /// empty string, so callers cannot tell a missing key from an empty value.
        /// </summary>
        public static string WordsGet(string fileName, string name, bool isCurrentUICulture = false)
        {
            var words = string.Empty;
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(name))
            {
                return words;
            }

            // Without the culture flag the English table is used whatever Language holds.
            var languageSuffix = "_en";
            if (isCurrentUICulture)
            {
                languageSuffix = WordsCultureSuffixGet();
            }

            if (Words.ContainsKey(fileName + languageSuffix) && Words.ContainsKey(fileName + languageSuffix))
            {
                var directory = Words[fileName + languageSuffix];
                if (directory.ContainsKey(name))
                {
                    words = directory[name];
                    return words;
                }
            }
            return words;
        }

        #endregion


        #region SpriteGet

        /// <summary>
        /// English sprites carry no suffix, so the base name is the English asset. Chinese variants
        /// have "_chn" appended.
        /// </summary>
        public static string SpriteCultureSuffixGet()
        {
            var suffix = string.Empty;
            switch (Language)
            {
                case SystemLanguage.Chinese:
                    suffix = "_chn";
                    break;
                default:
                    break;
            }
            return suffix;
        }

        /// <summary>
        /// Returns null for empty arguments, an unknown folder key or an unknown sprite name. With
        /// the culture flag under Chinese, "play" is looked up as "play_chn". Folder keys are
        /// case-sensitive, and "leaderboard" is lowercase.
        /// </summary>
        public static Sprite SpriteGet(string directoryName, string name, bool isCurrentUICulture = false)
        {
            Sprite sprite = null;
            if (string.IsNullOrEmpty(directoryName) || string.IsNullOrEmpty(name))
            {
                return sprite;
            }

            if (isCurrentUICulture)
            {
                name += SpriteCultureSuffixGet();
            }

            if (Textures.ContainsKey(directoryName))
            {
                var directory = Textures[directoryName];
                if (directory.ContainsKey(name))
                {
                    sprite = directory[name];
                    return sprite;
                }
            }
            return sprite;
        }

        #endregion
        #endregion
    }
}
