/*
 * Startup tests on fresh data directories. They cover the home screen on first and later launches,
 * saved data surviving restarts, a damaged entry falling back to defaults, and a one-time import
 * of an old install's encrypted file. Each test launches the game with a short script and reads
 * saved objects back through PlayerRun.Saved or the raw PlayerPrefs.xml.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Assets.Scripts.Data;
using Xunit;

namespace Game.Tests
{
    /// <summary>Runs alone: the old-version test writes the old install's file, which every launch reads.</summary>
    [Collection("InProcess")]
    public class StartTests
    {
        /// <summary>
        /// Every home page button the first launch must list.
        /// </summary>
        private static readonly string[] HomeButtons = { "btnPlay", "btnScoreloop", "btnAchievement", "btnSetting", "btnShop", "btnRate", "btnMore", "btnFreeGame", "btnFacebook" };

        [Fact]
        public void FirstLaunchShowsHomeWithHelpAndTheSecondCountsTwoWithoutHelp()
        {
            var dir = PlayerRun.NewDataDir();
            var first = PlayerRun.Launch(dir, "wait 3;show");
            Assert.Equal(0, first.ExitCode);
            foreach (var button in HomeButtons)
                Assert.Contains($"HomePage/bg/{button}/_buttonGo", first.Output);
            // A fresh directory has no game to continue.
            Assert.DoesNotContain("btnContinue", first.Output);
            Assert.Contains("HelpPop/bg/btnRight/_buttonGo next", first.Output);

            var second = PlayerRun.Launch(dir, "wait 3;show");
            Assert.Equal(0, second.ExitCode);
            // The second launch raises the saved launch count to 2 and no longer shows help.
            Assert.Equal(2, PlayerRun.Saved<CommonSetting>(dir).LaunchCount);
            Assert.Contains("HomePage/bg/btnPlay/_buttonGo", second.Output);
            Assert.DoesNotContain("HelpPop", second.Output);
        }

        [Fact]
        public void DataSurvivesARestartAndADamagedValueFallsBackToDefaults()
        {
            var dir = PlayerRun.NewDataDir();
            // Pops at 66 for 20 points, then pauses so the save can be read.
            var played = PlayerRun.Launch(dir, "wait 1;tap HelpPop/bg/btnLeft;wait 1;tap HomePage/bg/btnPlay;wait 4;tap gameContainerGo/66;tap gameContainerGo/66;wait 3;show;pause");
            var game = PlayerRun.Saved<GameData>(dir);
            Assert.Equal(1, game.level);
            Assert.Equal(20, game.score);
            Assert.Contains("curScoreEle/numberLabel 20", played.Output);
            Assert.Equal(10, game.RoundyBanks.Length);

            var prefs = File.ReadAllText(Path.Combine(dir, "PlayerPrefs.xml"));
            // Replaces PlayerData's stored value with unreadable text and leaves GameData
            // untouched.
            File.WriteAllText(Path.Combine(dir, "PlayerPrefs.xml"), prefs.Replace(PlayerRun.Prefs(dir)["PlayerData"], "damaged"));
            var again = PlayerRun.Launch(dir, "wait 2;show");
            Assert.Contains("HomePage/bg/btnContinue/_buttonGo", again.Output);
            Assert.Equal(20, PlayerRun.Saved<GameData>(dir).score);
            // The bottom-left tile's name survives unchanged.
            Assert.Equal(game.RoundyBanks[9][0].jewName, PlayerRun.Saved<GameData>(dir).RoundyBanks[9][0].jewName);
            var player = PlayerRun.Saved<PlayerData>(dir);
            // Player data falls back to defaults: 200 coins and no high score.
            Assert.Equal(200, player.Coins);
            Assert.Equal(0, player.HighScore);
        }

        [Fact]
        public void OldVersionDataIsTakenOverOnce()
        {
            var oldDir = "/data/data/com.melrarel.games.tormedex/files/.config/.isolated-storage";
            var oldFile = Path.Combine(oldDir, @"__JalsaNix\1.0\__Shared\variableBank");
            Directory.CreateDirectory(oldDir);
            try
            {
                // The old file holds tag-wrapped values encrypted by OldEncrypt. The first launch
                // copies them into PlayerData and CommonSetting and sets the flag that marks the
                // import done.
                File.WriteAllText(oldFile, OldEncrypt("<coins>555</coins><maxLevel>7</maxLevel><highestScore>9000</highestScore><bestPop>12</bestPop><IsPlayMusic>false</IsPlayMusic>"));
                var dir = PlayerRun.NewDataDir();
                Assert.Equal(0, PlayerRun.Launch(dir, "wait 1").ExitCode);
                var player = PlayerRun.Saved<PlayerData>(dir);
                Assert.Equal(new[] { 555, 7, 9000, 12 }, new[] { player.Coins, player.MaxLevel, player.HighScore, player.BestPop });
                Assert.False(PlayerRun.Saved<CommonSetting>(dir).IsMusic);
                Assert.True(PlayerRun.Saved<CommonSetting>(dir).NotNeedRestoreFromOldVersion);

                // A later old file with 999 coins is ignored because that flag is set.
                File.WriteAllText(oldFile, OldEncrypt("<coins>999</coins>"));
                PlayerRun.Launch(dir, "wait 1");
                Assert.Equal(555, PlayerRun.Saved<PlayerData>(dir).Coins);
            }
            finally
            {
                // Removes the whole old install tree even when an assertion fails.
                Directory.Delete("/data/data/com.melrarel.games.tormedex", true);
            }
        }

        /// <summary>
        /// Encrypts as the old install's file expects: AES with the same bytes as key and IV, the
        /// library's default mode and padding, returned as Base64.
        /// </summary>
        private static string OldEncrypt(string text)
        {
            var key = Encoding.UTF8.GetBytes("0D0FC36982524EBB");
            using (var aes = Aes.Create())
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                return System.Convert.ToBase64String(aes.CreateEncryptor(key, key).TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }
    }
}
