/*
 * Defines the fixed key packs sold for coins and the purchase step that trades coins for keys.
 */
using System;

public class ShopKeyList
{
    public static Item[] Items = new Item[]
    {
        new Item()
        {
            // Index matches array position; the first pack gives 5 keys for 0 coins.
            Index = 0,
            Key = 5,
            CoinPrice = 0,
        },
        new Item()
        {
            Index = 1,
            Key = 10,
            CoinPrice = 600,
        },
        new Item()
        {
            Index = 2,
            Key = 20,
            CoinPrice = 1100,
        },
        new Item()
        {
            Index = 3,
            Key = 50,
            CoinPrice = 2500,
        },
        new Item()
        {
            Index = 4,
            Key = 100,
            CoinPrice = 5000,
        },
        new Item()
        {
            Index = 5,
            Key = 250,
            CoinPrice = 10000,
        },
    };

    public class Item
    {
        public int Index;
        public int Key;
        public int CoinPrice;

        public void Buy(Action<bool> onFinish)
        {
            // On success, coins are deducted, keys are added, every coin and key display is
            // refreshed and onFinish(true) is called; otherwise, the not-enough-coin popup opens
            // and onFinish(false) is called. For example, buying the 600-coin pack with 650 coins
            // leaves 50 coins and adds 10 keys.
            if (CoinPref.getCoin() >= CoinPrice)
            {
                CoinPref.addCoin(-CoinPrice);
                PlayLifePref.AddFullKey(Key);
                CoinViewController.UpdateUIAll();
                PlayLifeViewController.UpdateUIAll();
                onFinish(true);
                return;
            }

            NotEnoughCoinPopupController.ShowPopup();
            onFinish(false);
        }
    }
}
