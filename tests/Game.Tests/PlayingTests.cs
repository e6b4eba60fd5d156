/*
 * End-to-end play tests. Each test seeds a data directory with PlayerRun.SaveGame, whose arguments
 * read as coins, level, score, then ten board rows from top to bottom, with one letter per colour
 * and '.' for empty. It then launches the game with a semicolon-separated script of wait, tap,
 * key, show and pause steps, and checks the printed node lines and the saved data. Tile nodes are
 * named row_column, so 9_0 is the bottom-left cell. A first tap on a group selects it and a second
 * tap pops it, so most scripts tap the same cell twice.
 */
using System.Linq;
using Assets.Scripts.Data;
using Xunit;

namespace Game.Tests
{
    public class PlayingTests
    {
        /// <summary>
        /// Taps the home page's continue button, so it only works when SaveGame has left a game to
        /// continue.
        /// </summary>
        private const string Continue = "wait 1;tap HomePage/bg/btnContinue;wait 4";

        /// <summary>
        /// One red pair at the bottom left and nothing else, so popping it clears the board; 2
        /// tiles earn 20 points.
        /// </summary>
        private static readonly string[] LastPair =
        {
            "..........", "..........", "..........", "..........", "..........",
            "..........", "..........", "..........", "..........", "rr........"
        };

        /// <summary>What the last `show` printed of the game page.</summary>
        private static string Board(PlayerRun run)
        {
            // Splitting on the game page's background line and keeping the last piece drops
            // everything printed before the last show of that page, so earlier snapshots cannot
            // satisfy an assertion.
            return run.Output.Split("GamePage/BackContainer/bg bg_beijing").Last();
        }

        /// <summary>How many tiles the last `show` listed.</summary>
        private static int Tiles(PlayerRun run)
        {
            // Each tile prints one line whose path ends in /RoundySprite, then a space and its
            // colour, so counting those lines counts the tiles on the board.
            return Board(run).Split('\n').Count(l => l.Contains("/RoundySprite "));
        }

        [Fact]
        public void ClearingTheBoardAddsTheLeftoverBonusAndStartsTheNextLevel()
        {
            var dir = PlayerRun.NewDataDir();
            PlayerRun.SaveGame(dir, 200, 1, 990, LastPair);
            // Pops the pair, then taps cancel four times two seconds apart, then waits longer for
            // the next level's board.
            var run = PlayerRun.Launch(dir, Continue + ";tap gameContainerGo/9_0;tap gameContainerGo/9_0;wait 3;show" + string.Concat(Enumerable.Repeat(";tap bg/btnCancel;wait 2", 4)) + ";wait 6;show");
            // 990 + 20 for the pair + 2000 for leaving no tile = 3010, checked on screen here and
            // in the save below.
            Assert.Contains("curScoreEle/numberLabel 3010", run.Output);
            Assert.Contains("levelEle/numberLabel 2", run.Output);
            // The next level starts full, ten rows of ten.
            Assert.Equal(100, Tiles(run));
            var game = PlayerRun.Saved<GameData>(dir);
            Assert.Equal(2, game.level);
            Assert.Equal(990 + 20 + 2000, game.score);
        }

        [Fact]
        public void ATapAfterAPopSelectsTheGroupThatFellThereAndDoesNotPopIt()
        {
            var dir = PlayerRun.NewDataDir();
            // Column 0 reads b, b, r, b from row 6 down, and column 1 has g over b. Popping the
            // bottom blue pair (20 points) drops r to 9_0, the two blues to 8_0 and 7_0, and g to
            // 9_1.
            PlayerRun.SaveGame(dir, 200, 1, 0, "..........", "..........", "..........", "..........", "..........",
                "..........", "b.........", "b.........", "rg........", "bb........");
            // After the fall, 7_0 holds the fallen blue pair, and one tap only selects it.
            var run = PlayerRun.Launch(dir, Continue + ";tap gameContainerGo/9_0;wait 0.5;tap gameContainerGo/9_0;wait 3;tap gameContainerGo/7_0;wait 0.1;show;pause");
            // RoundyFrame marks the selection, and a score still at 20 shows the pair was not
            // popped.
            Assert.Contains("gameContainerGo/7_0/RoundyFrame", Board(run));
            Assert.Equal(20, PlayerRun.Saved<GameData>(dir).score);
        }

        /// <summary>
        /// Twenty-two tiles: a red pair on row 7 over two rows whose colours alternate both across
        /// and down. Once the pair is gone, no two neighbours match, and 9_0 stands alone from the
        /// start.
        /// </summary>
        private static readonly string[] NoMoveLeft =
        {
            "..........", "..........", "..........", "..........", "..........",
            "..........", "..........", "rr........", "bgbgbgbgbg", "gbgbgbgbgb"
        };

        [Fact]
        public void OutOfMovesBelowTargetAsksToBeSavedThenEndsTheGame()
        {
            var dir = PlayerRun.NewDataDir();
            PlayerRun.SaveGame(dir, 200, 1, 0, NoMoveLeft);
            // Popping the pair scores 20, below level 1's target of 1000, and leaves no move;
            // cancelling the save-me offer leads to game over.
            var run = PlayerRun.Launch(dir, Continue + ";tap gameContainerGo/7_0;tap gameContainerGo/7_0;wait 6;show;tap SaveMePop/bg/btnCancel;wait 8;show");
            Assert.Contains("SaveMePop/bg/btnSaveMe/_buttonGo", run.Output);
            Assert.DoesNotContain("no target", run.Output);
            Assert.Contains("GameOverPop/bg/totalScoreRLabel 20", run.Output);
            var player = PlayerRun.Saved<PlayerData>(dir);
            Assert.Equal(20, player.HighScore);
            // An ended game can no longer be continued.
            Assert.False(PlayerRun.Saved<GameData>(dir).IsContinue);
        }

        /// <summary>
        /// Dismisses the help popup that a fresh data directory shows, then starts a new game.
        /// </summary>
        private const string NewGame = "wait 1;tap HelpPop/bg/btnLeft;wait 1;tap HomePage/bg/btnPlay;wait 4";

        [Fact]
        public void NewGameFillsTheBoardAndASavedGameIsOnlyReplacedWhenConfirmed()
        {
            var dir = PlayerRun.NewDataDir();
            // The first show, half a second after Play, catches the level popup; the second shows
            // the filled board.
            var run = PlayerRun.Launch(dir, "wait 1;tap HelpPop/bg/btnLeft;wait 1;tap HomePage/bg/btnPlay;wait 0.5;show;wait 4;show");
            Assert.Contains("LevelPop/bg/contentUILabel Level 1\\nTarget Score\\nis 1000", run.Output);
            // Each tile line is path then colour, so field 1 is the colour; a full board has 100
            // tiles in five colours.
            var tiles = Board(run).Split('\n').Where(l => l.Contains("/RoundySprite ")).Select(l => l.Split(' ')[1]).ToList();
            Assert.Equal(100, tiles.Count);
            Assert.Equal(5, tiles.Distinct().Count());

            // With a game in progress, Play asks through ReStartPop before replacing it. These
            // launches skip the help tap because the directory has already been launched once.
            PlayerRun.SaveGame(dir, 200, 3, 500, LastPair);
            var kept = PlayerRun.Launch(dir, "wait 1;tap HomePage/bg/btnPlay;wait 1;show;tap ReStartPop/bg/btnCancel;wait 1");
            Assert.Contains("ReStartPop/bg/btnOk/_buttonGo", kept.Output);
            Assert.Equal(3, PlayerRun.Saved<GameData>(dir).level);
            // Confirming resets the save to level 1 with no score.
            PlayerRun.Launch(dir, "wait 1;tap HomePage/bg/btnPlay;wait 1;tap ReStartPop/bg/btnOk;wait 4;pause");
            Assert.Equal(1, PlayerRun.Saved<GameData>(dir).level);
            Assert.Equal(0, PlayerRun.Saved<GameData>(dir).score);
        }

        [Fact]
        public void ALoneTileDoesNothing()
        {
            var dir = PlayerRun.NewDataDir();
            PlayerRun.SaveGame(dir, 200, 1, 0, NoMoveLeft);
            // 9_0 is green with only blue neighbours, so both taps leave the score label empty and
            // count no step.
            var run = PlayerRun.Launch(dir, Continue + ";tap gameContainerGo/9_0;tap gameContainerGo/9_0;wait 2;show;pause");
            // Stripping carriage returns makes the empty label end in a bare newline whatever the
            // platform's line ending.
            Assert.Contains("getScoreEle/getScoreLabel\n", run.Output.Replace("\r", ""));
            Assert.Equal(0, PlayerRun.Saved<GameData>(dir).steps);
        }

        [Fact]
        public void ContinueRestoresTheSameBoardLevelAndScore()
        {
            var dir = PlayerRun.NewDataDir();
            PlayerRun.SaveGame(dir, 200, 4, 1234, NoMoveLeft);
            var run = PlayerRun.Launch(dir, Continue + ";show;pause");
            Assert.Contains("levelEle/numberLabel 4", run.Output);
            Assert.Contains("curScoreEle/numberLabel 1234", run.Output);
            // 'r' is saved as red and 'b' as blue, and the 22 tiles match NoMoveLeft exactly.
            Assert.Contains("gameContainerGo/7_0/RoundySprite red", run.Output);
            Assert.Contains("gameContainerGo/9_1/RoundySprite blue", run.Output);
            Assert.Equal(22, Tiles(run));
        }

        [Fact]
        public void ABombBlastsOneTileForCoinsOrAsksForMoreCoins()
        {
            var dir = PlayerRun.NewDataDir();
            PlayerRun.SaveGame(dir, 200, 1, 0, NoMoveLeft);
            // With the bomb chosen, one tap on 9_0 removes just that tile: 200 − 5 = 195 coins, no
            // points, and 22 − 1 = 21 tiles.
            var run = PlayerRun.Launch(dir, Continue + ";tap btnBomb;tap gameContainerGo/9_0;wait 2;show;pause");
            Assert.Contains("curCoinEle/numberLabel 195", run.Output);
            Assert.Equal(195, PlayerRun.Saved<PlayerData>(dir).Coins);
            Assert.Equal(0, PlayerRun.Saved<GameData>(dir).score);
            Assert.Equal(21, Tiles(run));

            // Three coins are two short of the bomb's five, which the popup text states, and the
            // coins stay at 3.
            PlayerRun.SaveGame(dir, 3, 1, 0, NoMoveLeft);
            var poor = PlayerRun.Launch(dir, Continue + ";tap btnBomb;tap gameContainerGo/9_0;wait 1;show;pause");
            Assert.Contains("NeedMoreCoinPop", poor.Output);
            Assert.Contains(" 2", poor.Output.Split('\n').First(l => l.StartsWith("NeedMoreCoinPop/bg/contentUILabel")));
            Assert.Equal(3, PlayerRun.Saved<PlayerData>(dir).Coins);
        }

        [Fact]
        public void UndoTakesBackTheLastStepForCoins()
        {
            var dir = PlayerRun.NewDataDir();
            // Pops at 66, undoes and confirms. The undo costs 10 coins (200 → 190), returns the
            // score and steps to 0, turns the undo button off and unlocks its achievement.
            var run = PlayerRun.Launch(dir, NewGame + ";tap gameContainerGo/66;tap gameContainerGo/66;wait 3;tap btnUndo;wait 1;tap UndoComfirmPop/bg/btnOk;wait 3;show;pause");
            Assert.Contains("curScoreEle/numberLabel 0", Board(run));
            Assert.Contains("btnUndo/_buttonGo btn_undo_off", Board(run));
            Assert.Equal(190, PlayerRun.Saved<PlayerData>(dir).Coins);
            Assert.Equal(0, PlayerRun.Saved<GameData>(dir).steps);
            Assert.True(PlayerRun.Saved<AchievementData>(dir).achi_undo_1);
            Assert.Contains("AchievementPop/bgTopPanel/bg/contentUILabel I Regret it!", run.Output);
        }

        [Fact]
        public void PauseMenuFlipsSettingsAndGoesHomeSavingTheBoard()
        {
            var dir = PlayerRun.NewDataDir();
            // Escape opens the pause menu; Replay and a second escape reopen it before the
            // settings and Menu are tapped.
            var run = PlayerRun.Launch(dir, NewGame + ";key escape;wait 1;tap PausePop/bg/btnReplay;wait 1;key escape;wait 1;show;tap PausePop/bg/btnSound;tap PausePop/bg/btnVibrate;tap PausePop/bg/btnMenu;wait 2;show");
            Assert.Contains("PausePop/bg/btnContinue/_buttonGo", run.Output);
            Assert.DoesNotContain("no target", run.Output);
            Assert.Contains("HomePage/bg/btnContinue/_buttonGo", run.Output);
            var setting = PlayerRun.Saved<CommonSetting>(dir);
            // The vibrate button's state is saved as IsWaSound.
            Assert.False(setting.IsSound);
            Assert.False(setting.IsWaSound);
            // Going home through Menu leaves the game continuable, unlike game over.
            Assert.True(PlayerRun.Saved<GameData>(dir).IsContinue);
        }

        [Fact]
        public void TheLevelMapOpensAtTheCurrentLevelAndEscapeClosesIt()
        {
            var dir = PlayerRun.NewDataDir();
            // Board covers only the second show, taken after escape, so StepPop must appear in the
            // first show and be gone from the second.
            var run = PlayerRun.Launch(dir, NewGame + ";tap btnLevel;wait 2;show;key escape;wait 1;show");
            Assert.Contains("StepPop/", run.Output);
            Assert.DoesNotContain("StepPop/", Board(run));
        }

        [Fact]
        public void TheGamePageSoundButtonFlipsSound()
        {
            var dir = PlayerRun.NewDataDir();
            var run = PlayerRun.Launch(dir, NewGame + ";tap btnSound;show;pause");
            Assert.Contains("btnSound/_buttonGo btn_sound_off", run.Output);
            Assert.False(PlayerRun.Saved<CommonSetting>(dir).IsSound);
        }

        [Fact]
        public void SavingMeReplaysTheLevelForCoinsAndTooFewCoinsOpenTheStore()
        {
            var dir = PlayerRun.NewDataDir();
            PlayerRun.SaveGame(dir, 500, 1, 0, NoMoveLeft);
            // Save-me is tapped twice. It costs 100 coins (500 → 400), keeps level 1 and counts
            // one save in undoTimesSave.
            var run = PlayerRun.Launch(dir, Continue + ";tap gameContainerGo/7_0;tap gameContainerGo/7_0;wait 6;tap SaveMePop/bg/btnSaveMe;tap SaveMePop/bg/btnSaveMe;wait 6;show;pause");
            Assert.Contains("curCoinEle/numberLabel 400", Board(run));
            Assert.Equal(400, PlayerRun.Saved<PlayerData>(dir).Coins);
            Assert.Equal(1, PlayerRun.Saved<GameData>(dir).level);
            Assert.Equal(1, PlayerRun.Saved<GameData>(dir).undoTimesSave);

            PlayerRun.SaveGame(dir, 50, 1, 0, NoMoveLeft);
            // With 50 coins, fewer than the 100 needed, save-me opens the store showing that
            // balance.
            var poor = PlayerRun.Launch(dir, Continue + ";tap gameContainerGo/7_0;tap gameContainerGo/7_0;wait 6;tap SaveMePop/bg/btnSaveMe;wait 1;show");
            Assert.Contains("StorePop/bg_Coins/_balanceNumberEle/numberLabel 50", poor.Output);
        }

        [Fact]
        public void GameOverKeepsTheHighScoreOnTheLeaderboardAndItsButtonsLeadOn()
        {
            var dir = PlayerRun.NewDataDir();
            PlayerRun.SaveGame(dir, 200, 1, 0, NoMoveLeft);
            // The steps up to game over, shared by each launch below.
            var over = Continue + ";tap gameContainerGo/7_0;tap gameContainerGo/7_0;wait 6;tap SaveMePop/bg/btnCancel;wait 8";
            var run = PlayerRun.Launch(dir, over + ";tap GameOverPop/bg/btnLeaderBoard;wait 1;show");
            Assert.Contains("GameOverPop/bg/bestScoreRLabel 20", run.Output);
            Assert.Contains("LeaderboardPop/_globalItemsPanelGo", run.Output);
            // Only the text after the last leaderboard header counts, and the entry named Player
            // must appear there.
            Assert.Contains("NameLabel Player", run.Output.Split("LeaderboardPop/bg ").Last());
            Assert.Equal(20, PlayerRun.Saved<PlayerData>(dir).HighScore);
            Assert.True(PlayerRun.Saved<AchievementData>(dir).achi_level_top_10);

            // Game over clears the continuable game, so each follow-up launch saves a fresh one
            // first.
            PlayerRun.SaveGame(dir, 200, 1, 0, NoMoveLeft);
            // Text after the last btnReStart line comes from after Menu was tapped, and it must
            // list the home page's Play button.
            Assert.Contains("HomePage/bg/btnPlay", PlayerRun.Launch(dir, over + ";tap GameOverPop/bg/btnMenu;wait 2;show").Output.Split("GameOverPop/bg/btnReStart").Last());
            PlayerRun.SaveGame(dir, 200, 1, 0, NoMoveLeft);
            Assert.Contains("StorePop/bg_Coins", PlayerRun.Launch(dir, over + ";tap GameOverPop/bg/btnCoinAdd;wait 1;show").Output);
            PlayerRun.SaveGame(dir, 200, 1, 0, NoMoveLeft);
            var again = PlayerRun.Launch(dir, over + ";tap GameOverPop/bg/btnReStart;wait 5;show");
            Assert.Contains("curScoreEle/numberLabel 0", Board(again));
            Assert.Equal(100, Tiles(again));
        }

        [Fact]
        public void ABigGroupEarnsCoinsAndPraise()
        {
            var dir = PlayerRun.NewDataDir();
            // Eight reds along row 9, and row 8 has no red, so the group is exactly eight tiles.
            PlayerRun.SaveGame(dir, 200, 1, 0, "..........", "..........", "..........", "..........", "..........",
                "..........", "..........", "..........", "bgbgbgbgbg", "rrrrrrrrgb");
            var run = PlayerRun.Launch(dir, Continue + ";tap gameContainerGo/9_0;tap gameContainerGo/9_0;wait 1;show;wait 3;pause");
            Assert.Contains("niceEle", run.Output);
            // Eight tiles score 320 and pay 5 coins (200 → 205). Both scores in these tests fit 5
            // × size²: 5 × 64 = 320 here and 5 × 4 = 20 for a pair.
            Assert.Equal(205, PlayerRun.Saved<PlayerData>(dir).Coins);
            Assert.Equal(320, PlayerRun.Saved<GameData>(dir).score);
        }

        [Fact]
        public void PassingLevel49PlaysTheLevelMapPass()
        {
            var dir = PlayerRun.NewDataDir();
            PlayerRun.SaveGame(dir, 200, 49, 900000, LastPair);
            // The extra six-second wait comes before the taps here. Clearing level 49's last pair
            // then shows the level map's pass along with the two-block score text.
            var run = PlayerRun.Launch(dir, Continue + ";wait 6;tap gameContainerGo/9_0;tap gameContainerGo/9_0;wait 3" + string.Concat(Enumerable.Repeat(";tap bg/btnCancel;wait 2", 4)) + ";show");
            Assert.Contains("getScoreLabel 2 blocks", run.Output);
            Assert.Contains("StepPop/bgGo/bg", run.Output);
        }
    }
}
