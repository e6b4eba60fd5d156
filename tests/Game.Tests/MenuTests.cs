/*
 * Drives the built player end to end. Each test gives PlayerRun a fresh data folder and a script
 * of commands separated by semicolons. It then checks the printed widget tree, the OpenURL lines,
 * the exit code and what the game saved. Launches that share a folder act as restarts of the app,
 * so saved settings, coins and achievements carry from one launch to the next.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// A first launch on new data opens HelpPop; tapping btnLeft there and waiting reaches the
        /// home page, where most scripts start.
        /// </summary>
        private const string Home = "wait 1;tap HelpPop/bg/btnLeft;wait 1";

        [Fact]
        public void SettingsFlipAndSurviveARestart()
        {
            var dir = PlayerRun.NewDataDir();
            // Music and particles are each flipped off once, and show prints the tree so the music
            // button's sprite can be checked.
            var run = PlayerRun.Launch(dir, Home + ";tap HomePage/bg/btnSetting;wait 1;tap SettingPop/bg/btnMusic;tap SettingPop/bg/btnParticle;tap SettingPop/bg/btnMore;show;tap btqnMenu;wait 1");
            Assert.Contains("SettingPop/bg/btnMusic/_buttonGo btn_music_off", run.Output);
            Assert.Contains("OpenURL ", run.Output);
            var setting = PlayerRun.Saved<CommonSetting>(dir);
            Assert.False(setting.IsMusic);
            Assert.False(setting.IsParticle);
            // A second launch on the same folder starts at HomePage without the help steps and
            // must still show music off, which proves the setting was saved.
            Assert.Contains("SettingPop/bg/btnMusic/_buttonGo btn_music_off", PlayerRun.Launch(dir, "wait 1;tap HomePage/bg/btnSetting;wait 1;show").Output);
        }

        [Fact]
        public void HelpTurnsItsPagesAndClosesAtTheEnd()
        {
            var dir = PlayerRun.NewDataDir();
            // The first show is taken while HelpPop is open, and the three further btnRight taps
            // must close it. Only one of the two shows therefore prints a "HelpPop/bg " line.
            var run = PlayerRun.Launch(dir, "wait 1;tap HelpPop/bg/btnRight;wait 0.5;show;tap HelpPop/bg/btnRight;tap HelpPop/bg/btnRight;tap HelpPop/bg/btnRight;wait 1;show;tap HelpPop/bg/btnMail");
            Assert.Contains("HelpPop/bg/help_1_1", run.Output);
            Assert.Single(run.Output.Split('\n').Where(l => l.StartsWith("HelpPop/bg ")));
        }

        [Fact]
        public void RatingGivesCoinsOnceAndOpensTheStoreLink()
        {
            var dir = PlayerRun.NewDataDir();
            // The store link opens, and coins go from the 200 a new player has (as the store test
            // below expects after buying nothing) to 300. So the first rating pays 100 and the
            // second pays nothing.
            var run = PlayerRun.Launch(dir, Home + ";tap HomePage/bg/btnRate;wait 1;tap RatePop/bg/btnRate;wait 1;tap HomePage/bg/btnRate;wait 1;tap RatePop/bg/btnRate;wait 1");
            Assert.Contains("OpenURL ", run.Output);
            Assert.Equal(300, PlayerRun.Saved<PlayerData>(dir).Coins);
            Assert.True(PlayerRun.Saved<CommonSetting>(dir).IsRated);
        }

        [Fact]
        public void QuitPopStaysOrSavesAndQuits()
        {
            var dir = PlayerRun.NewDataDir();
            // Exactly two of the three shows must list QuitPop's btnMenu, and no tap may miss its
            // target.
            var run = PlayerRun.Launch(dir, Home + ";tap HomePage/bg/btnMore;key escape;wait 1;show;tap QuitPop/bg/btnRecommend;key escape;wait 1;tap QuitPop/bg/btnContinue;wait 1;key escape;wait 1;show;tap QuitPop/bg/btnMenu;wait 1;show");
            Assert.Contains("QuitPop/bg/btnMenu/_buttonGo", run.Output);
            Assert.Contains("OpenURL http://www.games-studio.example/moregames/index.html", run.Output);
            Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.puzzle.game", run.Output);
            Assert.DoesNotContain("no target", run.Output);
            // Program.Main returns 1 when the player counted exceptions, so 0 means the run raised
            // none.
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(2, run.Output.Split('\n').Count(l => l.StartsWith("QuitPop/bg/btnMenu")));
            // One launch must count once in the saved settings.
            Assert.Equal(1, PlayerRun.Saved<CommonSetting>(dir).LaunchCount);
        }

        [Fact]
        public void TheStoreListsTheCoinPacksAndAnUnpaidPurchaseLeavesTheCoins()
        {
            var dir = PlayerRun.NewDataDir();
            var run = PlayerRun.Launch(dir, Home + ";tap HomePage/bg/btnShop;wait 1;show;tap buy_coins_480;wait 1;key escape;wait 1;show");
            // Keeps StorePop lines whose path ends in "/_buttonGo/item" and takes the value after
            // the path. For example, "StorePop/…/buy_coins_480/_buttonGo/item coins_480" gives
            // coins_480. The packs must appear in this order, largest first.
            var packs = run.Output.Split('\n').Where(l => l.EndsWith("/_buttonGo/item " + l.Split(' ').Last()) && l.StartsWith("StorePop")).Select(l => l.Split(' ')[1]).ToList();
            Assert.Equal(new[] { "coins_150000", "coins_27500", "coins_7000", "coins_4500", "coins_1500", "coins_480" }, packs);
            Assert.Contains("buy_coins_480/_buttonGo/price 2.99", run.Output);
            // Billing cancels the unpaid purchase, so the new player's 200 coins stay.
            Assert.Equal(200, PlayerRun.Saved<PlayerData>(dir).Coins);
            // The text after the last home page line comes from the final show, which must list no
            // StorePop once escape has been pressed.
            Assert.DoesNotContain("StorePop", run.Output.Split("HomePage/bg bg_homepage1").Last());
        }

        [Fact]
        public void TheAchievementListClaimsAnUnlockedRewardOnce()
        {
            var dir = PlayerRun.NewDataDir();
            var run = PlayerRun.Launch(dir, Home + ";tap HomePage/bg/btnAchievement;wait 1;show");
            // A new player sees all 28 achievements and no claim button, since none is unlocked
            // yet.
            Assert.Equal(28, run.Output.Split('\n').Count(l => l.StartsWith("AchievementListPop/") && l.Contains("/ItemContainer/nameLabel ")));
            Assert.DoesNotContain("btnSelectEle", run.Output);

            // Saves a level 1 game with 200 coins and 990 points, whose only tiles are two reds at
            // the left of the bottom row. The tile 9_0 is row 9, column 0.
            PlayerRun.SaveGame(dir, 200, 1, 990, "..........", "..........", "..........", "..........", "..........",
                "..........", "..........", "..........", "..........", "rr........");
            // The two taps on that tile are expected to clear the pair and pass stage 1, which the
            // saved achi_pass_stage_1 then confirms.
            PlayerRun.Launch(dir, "wait 1;tap HomePage/bg/btnContinue;wait 4;tap gameContainerGo/9_0;tap gameContainerGo/9_0;wait 3" + string.Concat(Enumerable.Repeat(";tap bg/btnCancel;wait 2", 4)));
            Assert.True(PlayerRun.Saved<AchievementData>(dir).achi_pass_stage_1);
            var coins = PlayerRun.Saved<PlayerData>(dir).Coins;
            // Splitting at the pop's title puts the first show in part 1 and the second show in
            // part 2. Claiming one reward must leave one fewer "/btnSelectEle/" line and add 5
            // coins.
            var claim = PlayerRun.Launch(dir, "wait 1;tap HomePage/bg/btnAchievement;wait 1;show;tap btnSelectEle;wait 1;show").Output.Split("/bgTop title2");
            var buttons = claim.Select(c => c.Split('\n').Count(l => l.Contains("/btnSelectEle/"))).ToList();
            Assert.Equal(buttons[1] - 1, buttons[2]);
            Assert.Equal(coins + 5, PlayerRun.Saved<PlayerData>(dir).Coins);
        }

        [Fact]
        public void TheLeaderboardShowsScoresOrAsksToSignInOrSaysOffline()
        {
            var dir = PlayerRun.NewDataDir();
            // Without a sign-in, the friends tab asks the player to log in with Facebook.
            var run = PlayerRun.Launch(dir, Home + ";tap HomePage/bg/btnScoreloop;wait 1;tap friendButtonEle;wait 1;show");
            Assert.Contains("TipsPop/Container/bg/titleLabel Facebook Login", run.Output);
            // Launches on the same folder again with GAME_OFFLINE set, and the board must say it
            // cannot connect.
            var offline = PlayerRun.Launch(dir, "wait 1;tap HomePage/bg/btnScoreloop;wait 1;show", env: new Dictionary<string, string> { { "GAME_OFFLINE", "1" } });
            Assert.Contains("titleLabel Unable to connect :-/", offline.Output);
        }

        [Fact]
        public void FacebookSignsInAndHidesItsButton()
        {
            var dir = PlayerRun.NewDataDir();
            // The signed-in user id takes its "facebook:" prefix from Social's login handler, and
            // the last home page print must list no btnFacebook.
            var run = PlayerRun.Launch(dir, Home + ";tap HomePage/bg/btnFacebook;wait 2;show;tap HomePage/bg/btnScoreloop;wait 1;show");
            Assert.DoesNotContain("btnFacebook", run.Output.Split("HomePage/bg bg_homepage1").Last());
            Assert.True(PlayerRun.Saved<CommonSetting>(dir).IsFacebookLogined);
            Assert.StartsWith("facebook:", PlayerRun.Saved<PlayerData>(dir).userId);
            Assert.Contains("friendButtonEle/_buttonGo btn_friends_on", run.Output);
        }

        [Fact]
        public void FreeGamesOpenTheWebViewWhichClosesOrOpensThePlayStore()
        {
            var dir = PlayerRun.NewDataDir();
            // Opens the view three times. The first page message closes it, the second sends a
            // click with a package and tracking fields, and the third sends a click without them.
            // Each web command is followed by a wait because the message reaches the game in a
            // later frame.
            var run = PlayerRun.Launch(dir, Home + ";tap HomePage/bg/btnFreeGame;wait 1;show;web {'close':'1'};wait 1;show;tap HomePage/bg/btnFreeGame;wait 1;" +
                "web {'click':'1','packageId':'com.game','utmSource':'s','utmMedium':'m','utmTerm':'t','utmContent':'c','utmCampaign':'p','anid':'a'};wait 1;show;tap HomePage/bg/btnFreeGame;wait 1;web {'click':'1'};wait 1;show");
            Assert.Contains("WebViewPop/", run.Output);
            Assert.DoesNotContain("WebViewPop/", run.Output.Split("WebViewPop/").Last());
            // The package's store link carries the tracking fields as a URL-encoded referrer:
            // utm_source=s&utm_medium=m becomes utm_source%3Ds%26utm_medium%3Dm.
            Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.game&referrer=utm_source%3Ds%26utm_medium%3Dm", run.Output);
            // Each of the four shows lists the home page once.
            Assert.Equal(4, run.Output.Split('\n').Count(l => l.StartsWith("HomePage/bg ")));
            // Exit code 1 means the player counted at least one exception during the run.
            Assert.Equal(1, run.ExitCode);
        }
    }
}
