/*
 * Calls Market.Store directly, with no scene loaded, to pin down prices, balances, ownership and
 * what each operation saves to PlayerPrefs. H.Fresh resets the store and sets billing to unpaid,
 * and tests that need paid billing switch it on before buying. Real-money calls report through
 * callbacks and the restoreTransactionSucceded event, which the tests count.
 */
using Market;
using UnityEngine;
using Xunit;

/// <summary>The coin economy: car and upgrade prices, real-money purchases through billing, restore and reset.</summary>
public class StoreTests
{
    static Store S
    {
        get { return Store.Instance; }
    }

    [Fact]
    public void StartsWithFirstCarOwnedAndOthersLockedAtAPrice()
    {
        H.Fresh();
        Assert.Equal(0, H.Coins);
        Assert.Equal(1, S.FindCarTicket(ePlayerCarType.Car4L).Quantity);
        Assert.Equal(0, S.FindCarTicket(ePlayerCarType.CarMcLaren).Quantity);
        Assert.Equal(60000, S.FindCarTicket(ePlayerCarType.CarMcLaren).getPrice);
        Assert.Equal(0, S.FindCarTicket(ePlayerCarType.MaxCars).Quantity);
        // FindTicket does not return a ticket for coins1. Coin packs are bought by id through
        // BuyCoins.
        Assert.Null(S.FindTicket("coins1"));
        H.NoErrors();
    }

    [Fact]
    public void CarIsBoughtOnlyWhenCoinsCoverPriceAndOnlyOnce()
    {
        H.Fresh();
        TicketCar car = S.FindCarTicket(ePlayerCarType.CarMcLaren);
        // 59999 is one short of the 60000 price, so buyCar leaves the car and the balance as they
        // were. One more coin makes an exact match, which buys the car and leaves 0.
        H.GiveCoins(59999);
        S.buyCar(car);
        Assert.Equal(0, car.Quantity);
        Assert.Equal(59999, H.Coins);
        H.GiveCoins(1);
        S.buyCar(car);
        Assert.Equal(1, car.Quantity);
        Assert.Equal(0, H.Coins);
        Assert.Equal(1, PlayerPrefs.GetInt("Car_CarMcLaren"));
        H.GiveCoins(60000);
        // Buying a car that is already owned spends nothing.
        S.buyCar(car);
        Assert.Equal(60000, H.Coins);
        H.NoErrors();
    }

    [Fact]
    public void UpgradePriceRisesPerLevelAndStopsAtLevelThree()
    {
        H.Fresh();
        TicketCarUpgrade upgrade = S.FindUpgradeTicket(ePlayerCarType.Car4L, eUpgradeType.Brake);
        // 4999 cannot pay the 5000 first level. Adding 100001 makes 105000. The three levels cost
        // 5000, 10000 and 20000, so 35000 is spent and 70000 remains, and a fourth purchase at
        // level three is refused.
        H.GiveCoins(4999);
        S.buyCarUpgrade(upgrade);
        Assert.Equal(0, upgrade.upgradeLevel);
        Assert.Equal(4999, H.Coins);
        H.GiveCoins(100001);
        int[] prices = { 5000, 10000, 20000 };
        for (int level = 0; level < 3; level++)
        {
            Assert.Equal(prices[level], upgrade.actualPrice);
            int coins = H.Coins;
            S.buyCarUpgrade(upgrade);
            Assert.Equal(level + 1, upgrade.upgradeLevel);
            Assert.Equal(coins - prices[level], H.Coins);
        }
        S.buyCarUpgrade(upgrade);
        Assert.Equal(3, upgrade.upgradeLevel);
        Assert.Equal(70000, H.Coins);
        Assert.Equal(3, PlayerPrefs.GetInt("Upgrade_Car4L_Brake"));
        // Levels are kept per upgrade type, so the same car's engine stays at 0.
        Assert.Equal(0, S.FindUpgradeTicket(ePlayerCarType.Car4L, eUpgradeType.Engine).upgradeLevel);
        H.NoErrors();
    }

    [Fact]
    public void UnpaidBillingGrantsNothing()
    {
        H.Fresh();
        int successes = 0, restores = 0;
        System.Action restored = () => restores++;
        // The handler is removed after the calls so the counter does not stay attached to the
        // store that later tests use.
        S.restoreTransactionSucceded += restored;
        string log = H.Output(() =>
        {
            S.BuyCoins("coins4", 350000, t => successes++);
            S.buyRemoveAds(t => successes++);
            S.BuyUnlockAll(t => successes++);
            S.restoreTransactions();
        });
        S.restoreTransactionSucceded -= restored;
        Assert.Contains("Billing: coins4 unpaid", log);
        // No callback or restore event fires, and nothing is granted.
        Assert.Equal(0, successes + restores);
        Assert.Equal(0, H.Coins);
        Assert.False(S.FindTicket("removeads").IsBought());
        Assert.False(S.FindTicket("unlockall").IsBought());
        Assert.Equal(0, S.FindCarTicket(ePlayerCarType.CarMcLaren).Quantity);
        H.NoErrors();
    }

    [Fact]
    public void PaidCoinPackGrantsCoinsRemovesAdsAndSucceedsOnce()
    {
        H.Fresh();
        Billing.AnswerPaid(true);
        int successes = 0;
        S.BuyCoins("coins2", 50000, t => successes++);
        // A paid coin pack calls back once, credits its amount and also buys removeads, but not
        // unlockall. Both the coins and the ticket are saved.
        Assert.Equal(1, successes);
        Assert.Equal(50000, H.Coins);
        Assert.True(S.FindTicket("removeads").IsBought());
        Assert.False(S.FindTicket("unlockall").IsBought());
        Assert.Equal(50000, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("Ticket_removeads"));
        H.NoErrors();
    }

    [Fact]
    public void PaidUnlockAllOwnsEveryCarAndRemovesAdsButNeverMaxCars()
    {
        H.Fresh();
        Billing.AnswerPaid(true);
        int successes = 0;
        S.BuyUnlockAll(t => successes++);
        Assert.Equal(1, successes);
        Assert.True(S.FindTicket("unlockall").IsBought());
        Assert.True(S.FindTicket("removeads").IsBought());
        Assert.Equal(1, S.FindCarTicket(ePlayerCarType.CarMcLaren).Quantity);
        // Unlock all owns CarMcLaren and removes ads without adding any coins, and MaxCars stays
        // at 0.
        Assert.Equal(0, S.FindCarTicket(ePlayerCarType.MaxCars).Quantity);
        Assert.Equal(1, PlayerPrefs.GetInt("Ticket_unlockall"));
        Assert.Equal(0, H.Coins);
        H.NoErrors();
    }

    [Fact]
    public void PaidRestoreGivesBackRemoveAdsAndRaisesSucceededOnce()
    {
        H.Fresh();
        Billing.AnswerPaid(true);
        S.buyRemoveAds(t => { });
        // resetStore clears the bought removeads, so the restore below has something to give back.
        S.resetStore();
        Assert.False(S.FindTicket("removeads").IsBought());
        int restores = 0;
        System.Action restored = () => restores++;
        S.restoreTransactionSucceded += restored;
        S.restoreTransactions();
        S.restoreTransactionSucceded -= restored;
        Assert.Equal(1, restores);
        Assert.True(S.FindTicket("removeads").IsBought());
        Assert.Equal(1, PlayerPrefs.GetInt("Ticket_removeads"));
        H.NoErrors();
    }

    [Fact]
    public void ResetStorePutsBackStartingStateAndSavesIt()
    {
        H.Fresh();
        Billing.AnswerPaid(true);
        S.BuyUnlockAll(t => { });
        H.GiveCoins(5000);
        S.buyCarUpgrade(S.FindUpgradeTicket(ePlayerCarType.CarMcLaren, eUpgradeType.Engine));
        S.resetStore();
        Assert.Equal(0, H.Coins);
        Assert.Equal(1, S.FindCarTicket(ePlayerCarType.Car4L).Quantity);
        Assert.Equal(0, S.FindCarTicket(ePlayerCarType.CarMcLaren).Quantity);
        Assert.Equal(0, S.FindUpgradeTicket(ePlayerCarType.CarMcLaren, eUpgradeType.Engine).upgradeLevel);
        Assert.False(S.FindTicket("unlockall").IsBought());
        Assert.False(S.FindTicket("removeads").IsBought());
        // The -1 defaults show that resetStore writes 0 for the car and upgrade keys rather than
        // leaving them unset.
        Assert.Equal(0, PlayerPrefs.GetInt("Car_CarMcLaren", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("Upgrade_CarMcLaren_Engine", -1));
        H.NoErrors();
    }
}
