// 003's panels and purchases: the results screens' panel manager, the player's purchases file and
// the store's refusal while billing is unsupported.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests {
    public class PanelsAndPurchasesTests {
        [Fact]
        public void ThePanelManagerShowsOnePanelObjectAndDismissesIt() {
            Engine.Reset();
            GameObject[] screens = new[] { "RoundWinScreen", "RoundLoseScreen", "ChallengeWinScreen", "ChallengeLevelWinScreen",
                "GameOverScreen", "SurvivalLevelWinScreen", "TutorialLoseScreen" }.Select(n => new GameObject("[Panel] " + n)).ToArray();
            ResultsScreenPanelManager manager = new GameObject("Results").AddComponent<ResultsScreenPanelManager>();
            Assert.DoesNotContain(screens, s => s.active);

            manager.SetPanel(ResultsScreenPanelManager.Panel.GAME_OVER);
            Assert.Equal(ResultsScreenPanelManager.Panel.GAME_OVER, manager.GetPanel());
            Assert.Equal(new[] { screens[4] }, screens.Where(s => s.active));
            Assert.Same(screens[4], manager.FindPanelObject(ResultsScreenPanelManager.Panel.GAME_OVER));

            manager.Dismiss();
            Assert.Equal(ResultsScreenPanelManager.Panel.NONE, manager.GetPanel());
            Assert.DoesNotContain(screens, s => s.active);
        }

        [Fact]
        public void PurchasesKeepTheirBitsAndBikesInTheirFile() {
            AyCrypt.Initialize("ENCRYPTION_KEY_PLACEHOLDER______", "IV_PLACEHOLDER__");
            File.Delete(Path.Combine(World.DataPath, "purchases.dat"));
            Purchasables first = new Purchasables();
            first.Load();
            Assert.Equal(0, first.bits.val);
            Assert.Equal(1, first.CalculateNumberOfBikePurchased());
            Assert.True(first.IsBikePurchased(0));

            first.bits.val = 1234;
            first.PurchaseBike(2);
            first.Save();
            Purchasables second = new Purchasables();
            second.Load();
            Assert.Equal(1234, second.bits.val);
            Assert.Equal(2, second.CalculateNumberOfBikePurchased());
            Assert.True(second.IsBikePurchased(2));
            Assert.False(second.IsBikePurchased(1));
        }

        [Fact]
        public void TheStoreRefusesAPurchaseWhileBillingIsUnsupported() {
            LSInAppPurchasesStore store = new LSInAppPurchasesStore();
            Engine.Step(); // the billing plugin answers that billing is unsupported
            bool answered = false;
            Assert.False(store.BuyItem(LSInAppPurchasesStore.ItemName.BITS_1000, response => answered = true));
            Assert.False(answered);
            store.OnApplicationExit();
        }
    }
}
