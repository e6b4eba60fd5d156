/*
 * Exercises game rules inside the test process, against the game's static singletons and one
 * shared data folder. The static constructor names that folder in GAME_DATA_DIR before any test
 * runs. Because this state is shared, the InProcess collection runs these tests one after another.
 * Each test builds only what it needs, such as a small UI tree, the store or a debug overlay.
 * Tests call PlayerLoop.RunFrame so that work posted to a later frame gets to run.
 */
using System;
using System.Linq;
using Assets.Game.Util;
using Assets.Scripts;
using Assets.Scripts.Component.Element;
using Assets.Scripts.Data;
using Assets.Scripts.Util;
using Soomla.Store;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Parallel runs would let tests change the same singletons, PlayerPrefs and GAME_DATA_DIR at
    /// the same time.
    /// </summary>
    [CollectionDefinition("InProcess", DisableParallelization = true)]
    public class InProcessCollection
    {
    }

    /// <summary>Rules with no scene or one small scene of their own; the game's singletons are static.</summary>
    [Collection("InProcess")]
    public class InProcessTests
    {
        static InProcessTests()
        {
            // The save test reads this variable back to find the PlayerPrefs.xml that the saves
            // wrote.
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", PlayerRun.NewDataDir());
        }

        [Fact]
        public void SavedDataIsEncryptedAndReadsBack()
        {
            PlayerData.Instance.Coins = 321;
            GameData.Instance.LevelIntial();
            GameData.Instance.level = 4;
            // The vector is expected back at index 1 after loading, so this list already holds one
            // entry after LevelIntial.
            GameData.Instance.jewSteps[0][0].Add(new Vector3(1, 2, 3));
            PlayerData.Instance.Save();
            GameData.Instance.Save();
            // Writes the prefs out so that PlayerRun.Prefs can read them from PlayerPrefs.xml.
            PlayerPrefs.Save();

            var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            // The stored text must not hold the plain 321, which shows the value is encrypted
            // before it is saved.
            Assert.DoesNotContain("321", PlayerRun.Prefs(dir)["PlayerData"]);
            Assert.Equal(321, PlayerRun.Saved<PlayerData>(dir).Coins);
            var game = PlayerRun.Saved<GameData>(dir);
            Assert.Equal(4, game.level);
            Assert.Equal(new Vector3(1, 2, 3), game.jewSteps[0][0][1]);
            Assert.ThrowsAny<Exception>(() => Security.Decrypt("not a saved value"));
        }

        [Fact]
        public void AButtonTakesATapOnlyOnTheCurrentLayer()
        {
            var root = new GameObject("UI Root");
            root.AddComponent<UIRoot>();
            var gameRoot = root.AddComponent<GameRoot>();
            gameRoot.Camera = root.AddGo("Camera").AddComponent<UICamera>();
            var button = root.AddGo("btnTest", GameRoot.UI).AddComponent<ButtonEle>();
            button.Initialize(1, Vector2.zero, Res.SpriteGet("MenuScreen", "btn_start"), Res.SpriteGet("MenuScreen", "btn_start_on"));
            var released = 0;
            button.OnRelease += go => released++;

            // On the UI layer the tap lands and counts one release. After switching to POP, the
            // same button must refuse the tap, so Tap reports "blocked" and the count stays at 1.
            gameRoot.CurLayer = GameRoot.UI;
            Assert.Null(UICamera.Tap("btnTest"));
            Assert.Equal(1, released);
            // After the release, the button shows its normal sprite again rather than the pressed
            // btn_start_on.
            Assert.Equal("btn_start", button._backSprite.sprite2D.name);

            gameRoot.CurLayer = GameRoot.POP;
            Assert.Equal("blocked btnTest", UICamera.Tap("btnTest"));
            Assert.Equal(1, released);
            // Removed so that a later test's Tap does not find this root first in UIRoot.list, or
            // find this UICamera.
            UnityEngine.Object.DestroyImmediate(root);
        }

        [Fact]
        public void APurchaseThatBillingDoesNotPayOrTheServerDoesNotVerifyGivesNoCoins()
        {
            new StoreEventHandler();
            SoomlaStore.Initialize(new StoreData());
            var coins = PlayerData.Instance.Coins;
            PurchasableVirtualItem cancelled = null;
            StoreEvents.OnMarketPurchaseCancelled += item => cancelled = item;

            // With no paid purchase queued, billing cancels: the cancel event receives the same
            // pack, and coins do not change.
            StoreInventory.BuyItem(StoreData.COINS_480_PACK.ID);
            Assert.Same(StoreData.COINS_480_PACK, cancelled);
            Assert.Equal(coins, PlayerData.Instance.Coins);

            // The failed server check shows only as an "IAB verify failed" line on stderr, so
            // stderr is captured here.
            var log = new System.IO.StringWriter();
            var stderr = Console.Error;
            Console.SetError(log);
            Billing.SetNextPurchasePaid("order-1");
            StoreInventory.BuyItem(StoreData.COINS_480_PACK.ID);
            // The check's result arrives in a later frame, so the loop runs up to 1000 frames 10
            // ms apart (about 10 s) until the line appears.
            for (var i = 0; i < 1000 && !log.ToString().Contains("IAB verify failed"); i++)
            {
                PlayerLoop.RunFrame();
                System.Threading.Thread.Sleep(10);
            }
            // Restores stderr before asserting, so a failing assert does not leave it redirected.
            Console.SetError(stderr);
            Assert.Contains("IAB verify failed", log.ToString());
            Assert.Equal(coins, PlayerData.Instance.Coins);
            // An unverified order is neither paid out nor recorded as handled.
            Assert.DoesNotContain("order-1", PlayerData.Instance.HandledOrderList);
        }
    

        [Fact]
        public void TheDebugOverlayShowsTheLastLinesSet()
        {
            var go = new GameObject("debug");
            var streamer = go.AddComponent<DebugStreamer>();
            // With two lines kept, the messages "one", "two" and "three" leave "two\nthree".
            streamer.numberOfLines = 2;
            foreach (var line in new[] { "one", "two", "three" })
            {
                DebugStreamer.message = line;
                PlayerLoop.RunFrame();
            }
            Assert.Equal("two\nthree", UnityEngine.Object.FindObjectsOfType<GUIText>().Single().text);

            // Turning the component off and on must keep its lines and still leave a single
            // GUIText, so "four" shows after "three".
            streamer.enabled = false;
            streamer.enabled = true;
            DebugStreamer.message = "four";
            PlayerLoop.RunFrame();
            Assert.Equal("three\nfour", UnityEngine.Object.FindObjectsOfType<GUIText>().Single().text);
            UnityEngine.Object.DestroyImmediate(go);
        }
    }
}
