/*
 * Keeps the player's coins, owned cars, upgrade levels and one-time products in a single Store,
 * created and loaded from PlayerPrefs on the first read of Instance, and writes them back with
 * Save after each change. Coin purchases compare the stock with the price before taking coins.
 * Real-money purchases ask Billing, then run a grant action, save and raise the transaction's
 * Success. The Find methods hand out the store's own ticket objects, so a caller reads the live
 * state and the buy methods change that same object.
 */
using System;
using UnityEngine;

namespace Market
{
    /// <summary>
    /// A real-money purchase. Success is raised once the billing service has been paid.
    /// </summary>
    public interface ITransaction
    {
        event Action<ITransaction> Success;
    }

    /// <summary>
    /// Created anew for each buy; when billing answers unpaid it is dropped, and its Success
    /// handlers never run.
    /// </summary>
    class Transaction : ITransaction
    {
        public event Action<ITransaction> Success;

        /// <summary>
        /// The null check covers a buy whose callback is null, since subscribing null leaves the
        /// event empty.
        /// </summary>
        public void succeed()
        {
            if (Success != null)
            {
                Success(this);
            }
        }
    }

    public class Coin
    {
        public int Stock;
    }

    /// <summary>
    /// A product bought once, such as "removeads" or "unlockall".
    /// </summary>
    public class Ticket
    {
        /// <summary>
        /// Set only by Store: by load, the grant actions, restore, unlockAll and resetStore.
        /// </summary>
        internal bool bought;

        public bool IsBought()
        {
            return bought;
        }
    }

    public class TicketCar
    {
        /// <summary>
        /// 1 when the car is owned and 0 when it is not; buyCar and unlockAll only ever set it to
        /// 1.
        /// </summary>
        public int Quantity;
        internal int price;

        public int getPrice { get { return price; } }
    }

    public class TicketCarUpgrade
    {
        /// <summary>
        /// The clamp keeps a fully upgraded ticket reporting the last table price: level 0 asks
        /// 5000 and level 1 asks 10000.
        /// </summary>
        public int upgradeLevel;

        /// <summary>
        /// Price of the next level.
        /// </summary>
        public int actualPrice { get { return Store.UpgradePrices[Math.Min(upgradeLevel, Common.cMaxUpgrade - 1)]; } }
    }

    /// <summary>
    /// Coins, cars, upgrades and bought products, kept in PlayerPrefs by Save. Coins are spent only
    /// when the stock covers the price; real-money purchases grant only once billing is paid.
    /// </summary>
    public class Store
    {
        // Coins asked for each car, in ePlayerCarType order. Car4L is owned from the start; MaxCars is
        // no car and is never sold.
        static readonly int[] CarPrices = { 0, 60000, int.MaxValue };
        // Coins asked for upgrade levels 1, 2 and 3 of the engine, the brake or the handling.
        internal static readonly int[] UpgradePrices = { 5000, 10000, 20000 };

        private static Store g_instance;

        private Coin _coins = new Coin();
        private Ticket _removeAds = new Ticket();
        private Ticket _unlockAll = new Ticket();
        private TicketCar[] _cars;
        private TicketCarUpgrade[,] _upgrades;

        public event Action restoreTransactionSucceded;

        public static Store Instance
        {
            get
            {
                if (g_instance == null)
                {
                    g_instance = new Store();
                    g_instance.load();
                }
                return g_instance;
            }
        }

        /// <summary>
        /// Arrays hold MaxCars + 1 slots, one per value in CarPrices, so the closing MaxCars value
        /// also indexes a ticket. The second dimension of 3 matches the three eUpgradeType values.
        /// </summary>
        private Store()
        {
            int cars = (int)ePlayerCarType.MaxCars + 1;
            _cars = new TicketCar[cars];
            _upgrades = new TicketCarUpgrade[cars, 3];
            for (int i = 0; i < cars; i++)
            {
                _cars[i] = new TicketCar();
                _cars[i].price = CarPrices[i];
                for (int j = 0; j < 3; j++)
                {
                    _upgrades[i, j] = new TicketCarUpgrade();
                }
            }
        }

        /// <summary>
        /// Keys use the enum names, such as "Car_CarMcLaren" or "Upgrade_Car4L_Brake", so renaming
        /// a member loses its saved value. The MaxCars slot is skipped and keeps quantity 0 and
        /// level 0.
        /// </summary>
        private void load()
        {
            _coins.Stock = PlayerPrefs.GetInt("Coins", 0);
            _removeAds.bought = PlayerPrefs.GetInt("Ticket_removeads", 0) == 1;
            _unlockAll.bought = PlayerPrefs.GetInt("Ticket_unlockall", 0) == 1;
            for (int i = 0; i < (int)ePlayerCarType.MaxCars; i++)
            {
                // With no saved value, Car4L defaults to owned and every other car to not owned.
                _cars[i].Quantity = PlayerPrefs.GetInt("Car_" + (ePlayerCarType)i, i == (int)ePlayerCarType.Car4L ? 1 : 0);
                for (int j = 0; j < 3; j++)
                {
                    _upgrades[i, j].upgradeLevel = PlayerPrefs.GetInt("Upgrade_" + (ePlayerCarType)i + "_" + (eUpgradeType)j, 0);
                }
            }
        }

        public void Save()
        {
            PlayerPrefs.SetInt("Coins", _coins.Stock);
            PlayerPrefs.SetInt("Ticket_removeads", _removeAds.bought ? 1 : 0);
            PlayerPrefs.SetInt("Ticket_unlockall", _unlockAll.bought ? 1 : 0);
            for (int i = 0; i < (int)ePlayerCarType.MaxCars; i++)
            {
                PlayerPrefs.SetInt("Car_" + (ePlayerCarType)i, _cars[i].Quantity);
                for (int j = 0; j < 3; j++)
                {
                    PlayerPrefs.SetInt("Upgrade_" + (ePlayerCarType)i + "_" + (eUpgradeType)j, _upgrades[i, j].upgradeLevel);
                }
            }
            // Flushes the values set above to storage.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Back to the starting state: no coins, only Car4L, no upgrades, nothing bought.
        /// </summary>
        public void resetStore()
        {
            _coins.Stock = 0;
            _removeAds.bought = false;
            _unlockAll.bought = false;
            // Runs over every slot, including MaxCars, unlike load and Save.
            for (int i = 0; i < _cars.Length; i++)
            {
                _cars[i].Quantity = i == (int)ePlayerCarType.Car4L ? 1 : 0;
                for (int j = 0; j < 3; j++)
                {
                    _upgrades[i, j].upgradeLevel = 0;
                }
            }
            Save();
        }

        public Coin FindCoin()
        {
            return _coins;
        }

        /// <summary>
        /// The cast truncates toward zero, so 2.9 adds 2. Nothing is saved here.
        /// </summary>
        public void Give(Coin pCoin, float pAmount)
        {
            pCoin.Stock += (int)pAmount;
        }

        /// <summary>
        /// Any id other than these two gives null.
        /// </summary>
        public Ticket FindTicket(string pId)
        {
            switch (pId)
            {
                case "removeads":
                    return _removeAds;
                case "unlockall":
                    return _unlockAll;
                default:
                    return null;
            }
        }

        public TicketCar FindCarTicket(ePlayerCarType pType)
        {
            return _cars[(int)pType];
        }

        public TicketCarUpgrade FindUpgradeTicket(ePlayerCarType pType, eUpgradeType pUpgrade)
        {
            return _upgrades[(int)pType, (int)pUpgrade];
        }

        /// <summary>
        /// Does nothing when the car is owned or coins fall short. Example: CarMcLaren at 60000
        /// with a stock of 70000 leaves 10000 coins and quantity 1.
        /// </summary>
        public void buyCar(TicketCar pTicket)
        {
            if (pTicket.Quantity == 0 && pTicket.getPrice <= _coins.Stock)
            {
                _coins.Stock -= pTicket.getPrice;
                pTicket.Quantity = 1;
                Save();
            }
        }

        /// <summary>
        /// Example: upgrade level 1 with 12000 coins pays 10000, leaving 2000 coins and level 2.
        /// </summary>
        public void buyCarUpgrade(TicketCarUpgrade pTicket)
        {
            if (pTicket.upgradeLevel < Common.cMaxUpgrade && pTicket.actualPrice <= _coins.Stock)
            {
                _coins.Stock -= pTicket.actualPrice;
                pTicket.upgradeLevel++;
                Save();
            }
        }

        /// <summary>
        /// A coin pack also removes the ads.
        /// </summary>
        public void BuyCoins(string pProductId, int pAmount, Action<ITransaction> pSuccess)
        {
            buy(pProductId, pSuccess, () => { _coins.Stock += pAmount; _removeAds.bought = true; });
        }

        public void buyRemoveAds(Action<ITransaction> pSuccess)
        {
            buy("removeads", pSuccess, () => _removeAds.bought = true);
        }

        public void BuyUnlockAll(Action<ITransaction> pSuccess)
        {
            buy("unlockall", pSuccess, unlockAll);
        }

        /// <summary>
        /// Asks billing for the product; only once it is paid is the product granted, saved, and the
        /// transaction's Success raised.
        /// </summary>
        private void buy(string pProductId, Action<ITransaction> pSuccess, Action pGrant)
        {
            // Success is subscribed before billing is asked, so a paid answer reaches pSuccess
            // through succeed.
            Transaction transaction = new Transaction();
            transaction.Success += pSuccess;
            // On an unpaid answer nothing is granted or saved, and pSuccess is never called.
            if (Billing.Purchase(pProductId))
            {
                pGrant();
                Save();
                transaction.succeed();
            }
        }

        public void restoreTransactions()
        {
            string[] products = Billing.Restore();
            // An unanswered restore returns without saving or raising restoreTransactionSucceded.
            if (products == null)
            {
                return;
            }
            // Only the two one-time products are restored; any other id in the list is ignored.
            foreach (string product in products)
            {
                if (product == "removeads")
                {
                    _removeAds.bought = true;
                }
                else if (product == "unlockall")
                {
                    unlockAll();
                }
            }
            Save();
            if (restoreTransactionSucceded != null)
            {
                // Raised after Save, so listeners read the saved state.
                restoreTransactionSucceded();
            }
        }

        /// <summary>
        /// Every car owned, and the ads removed.
        /// </summary>
        private void unlockAll()
        {
            _unlockAll.bought = true;
            _removeAds.bought = true;
            // The loop stops before MaxCars. Nothing is saved here: buy and restoreTransactions
            // save afterwards.
            for (int i = 0; i < (int)ePlayerCarType.MaxCars; i++)
            {
                _cars[i].Quantity = 1;
            }
        }
    }
}
