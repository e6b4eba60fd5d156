/*
 * Launches the built player as a child process with its own data folder, then reads back what it
 * saved. Launch feeds the command script to standard input as lines, appends quit, and collects
 * stdout, stderr and the exit code. Prefs, Saved and SaveGame read or write PlayerPrefs.xml in
 * that folder through the game's Security encryption and SerializerHelper. This lets tests check
 * saved state, or set up a game before launching.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Assets.Game.Util;
using Assets.Scripts.Data;

namespace Game.Tests
{
    /// <summary>One launch of the built player, as the phone starts the app, with its own data folder.</summary>
    public class PlayerRun
    {
        /// <summary>
        /// Output holds everything the player printed, including show trees, tap failures and
        /// OpenURL lines.
        /// </summary>
        public string Output, Errors;
        public int ExitCode;

        public static string NewDataDir()
        {
            // Each call gets a new GUID folder under the temp directory, so runs never share saves
            // unless a test reuses the path.
            var dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static PlayerRun Launch(string dataDir, string commands, int seed = 1, Dictionary<string, string> env = null)
        {
            // Runs Player.dll from the test's base folder; --seed makes the player's random
            // numbers repeat from run to run.
            var info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Player.dll")}\" --seed {seed}")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
            };
            // Points the player's saves at dataDir; entries in env are applied after this and may
            // override it.
            info.Environment["GAME_DATA_DIR"] = dataDir;
            foreach (var e in env ?? new Dictionary<string, string>()) info.Environment[e.Key] = e.Value;
            using (var p = Process.Start(info))
            {
                // Both output streams are drained from the start, so a full pipe cannot stall the
                // player while input is still being written.
                var err = p.StandardError.ReadToEndAsync();
                var output = p.StandardOutput.ReadToEndAsync();
                // "wait 1;show" becomes "wait 1\nshow\nquit\n"; the trailing quit, and closing the
                // input, end the player's read loop.
                p.StandardInput.Write(commands.Replace(";", "\n") + "\nquit\n");
                p.StandardInput.Close();
                // A run longer than two minutes is killed.
                if (!p.WaitForExit(120000)) p.Kill();
                return new PlayerRun { Output = output.Result, Errors = err.Result, ExitCode = p.ExitCode };
            }
        }

        /// <summary>A value the game saved to PlayerPrefs, decrypted and deserialised with its own helpers.</summary>
        public static T Saved<T>(string dataDir, string key = null)
        {
            // The key defaults to the type name, so Saved<CommonSetting> reads the "CommonSetting"
            // pref; a missing key throws KeyNotFoundException.
            var value = Prefs(dataDir)[key ?? typeof(T).Name];
            return (T)SerializerHelper.Deserialize(typeof(T), Security.Decrypt(value));
        }

        /// <summary>
        /// Saves a game in progress through the game's own data classes, as a player who left it would have:
        /// one letter a tile (r red, b blue, g green, y yellow, p pink), '.' for none, top row first.
        /// </summary>
        public static void SaveGame(string dataDir, int coins, int level, int score, params string[] rows)
        {
            var game = new GameData();
            game.Intial();
            game.LevelIntial();
            game.IsContinue = true;
            game.state = GameState.Playing;
            game.level = level;
            game.score = score;
            // A '.' cell still needs a tile name, so it gets "pink", but IsDisappear marks that
            // cell as empty.
            var names = new Dictionary<char, string> { { 'r', "red" }, { 'b', "blue" }, { 'g', "green" }, { 'y', "yellow" }, { 'p', "pink" }, { '.', "pink" } };
            // Needs at least ten rows of at least ten characters each. rows[0] is the top row, so
            // "rr........" given last puts two reds at row 9, columns 0 and 1.
            for (var row = 0; row < 10; row++)
                for (var col = 0; col < 10; col++)
                    game.RoundyBanks[row][col] = new RoundyBank { OriRow = row, OriCol = col, Row = row, Col = col, jewName = names[rows[row][col]], IsDisappear = rows[row][col] == '.' };
            var player = new PlayerData();
            player.Intial();
            player.Coins = coins;
            var setting = new CommonSetting();
            setting.Intial();
            setting.IsShowHelpScreen = true;
            setting.NotNeedRestoreFromOldVersion = true;
            setting.LaunchCount = 1;
            var values = new Dictionary<string, object> { { "GameData", game }, { "PlayerData", player }, { "CommonSetting", setting } };
            // Writes a new PlayerPrefs.xml holding only these three prefs, replacing any earlier
            // file, in the map/pref form that Prefs reads back.
            new XDocument(new XElement("map", values.Select(v => new XElement("pref", new XAttribute("name", v.Key), Security.Encrypt(SerializerHelper.Serialize(v.Value))))))
                .Save(Path.Combine(dataDir, "PlayerPrefs.xml"));
        }

        public static Dictionary<string, string> Prefs(string dataDir)
        {
            // Maps each pref name to its stored text, which is still encrypted; a repeated name
            // makes ToDictionary throw.
            return XDocument.Load(Path.Combine(dataDir, "PlayerPrefs.xml")).Root.Elements("pref").ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
        }
    }
}
