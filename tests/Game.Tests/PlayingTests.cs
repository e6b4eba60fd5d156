using System.Linq;
using Assets.Scripts.Data;
using Xunit;

namespace Game.Tests
{
    public class PlayingTests
    {
        private const string Continue = "wait 1;tap HomePage/bg/btnContinue;wait 4";

        private static readonly string[] LastPair =
        {
            "..........", "..........", "..........", "..........", "..........",
            "..........", "..........", "..........", "..........", "rr........"
        };

        /// <summary>What the last `show` printed of the game page.</summary>
        private static string Board(PlayerRun run)
        {
            return run.Output.Split("GamePage/BackContainer/bg bg_beijing").Last();
        }

        [Fact]
        public void ClearingTheBoardAddsTheLeftoverBonusAndStartsTheNextLevel()
        {
            var dir = PlayerRun.NewDataDir();
            PlayerRun.SaveGame(dir, 200, 1, 990, LastPair);
            var run = PlayerRun.Launch(dir, Continue + ";tap gameContainerGo/9_0;tap gameContainerGo/9_0;wait 3;show" + string.Concat(Enumerable.Repeat(";tap bg/btnCancel;wait 2", 4)) + ";wait 6;show");
            Assert.Contains("curScoreEle/numberLabel 3010", run.Output);
            Assert.Contains("levelEle/numberLabel 2", run.Output);
            Assert.Equal(100, Board(run).Split('\n').Count(l => l.Contains("/RoundySprite ")));
            var game = PlayerRun.Saved<GameData>(dir);
            Assert.Equal(2, game.level);
            Assert.Equal(990 + 20 + 2000, game.score);
        }
    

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
            var run = PlayerRun.Launch(dir, Continue + ";tap gameContainerGo/7_0;tap gameContainerGo/7_0;wait 6;show;tap SaveMePop/bg/btnCancel;wait 8;show");
            Assert.Contains("SaveMePop/bg/btnSaveMe/_buttonGo", run.Output);
            Assert.DoesNotContain("no target", run.Output);
            Assert.Contains("GameOverPop/bg/totalScoreRLabel 20", run.Output);
            var player = PlayerRun.Saved<PlayerData>(dir);
            Assert.Equal(20, player.HighScore);
            Assert.False(PlayerRun.Saved<GameData>(dir).IsContinue);
        }
    }
}
