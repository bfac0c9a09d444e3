/*
 * Holds the static coin pack catalog; each entry's Index equals its array position, which item
 * tiles use as ItemID. Buy throttles taps, purchases through PurchaseFunction, and on success
 * credits the coins and refreshes coin displays.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ShopCoinItemList
{
    public static Item[] Items = new Item[]
    {
        new Item()
        {
            Index = 0,
            Coin = 200,
            Price = 0.0f
        },
        new Item()
        {
            Index = 1,
            Coin = 1000,
            Price = 0.99f
        },
        new Item()
        {
            Index = 2,
            Coin = 5500,
            Price = 4.99f
        },
        new Item()
        {
            Index = 3,
            Coin = 17500,
            Price = 14.99f
        },
        new Item()
        {
            Index = 4,
            Coin = 35000,
            Price = 29.99f
        },
        new Item()
        {
            Index = 5,
            Coin = 75000,
            Price = 49.99f
        }
    };

    public class Item
    {
        public int Index;
        public int Coin;
        public float Price;

        /// <summary>
        /// Time.time of the last accepted Buy; it starts at 0, so calls in the first second of play
        /// are ignored.
        /// </summary>
        private float lastTouchTime;
        public void Buy(System.Action<bool> onFinish)
        {
            // Calls less than a second after the last accepted one return without invoking
            // onFinish, e.g. with taps at 10.0 s and 10.6 s only the first buys.
            if (Time.time - lastTouchTime < 1)
            {
                return;
            }
            lastTouchTime = Time.time;

            PurchaseFunction.PurchaseDiamond(this, (bool success) =>
            {
                if (success)
                {
                    CoinPref.addCoin(Coin);
                    CoinViewController.UpdateUIAll(0, 0.6f);
                    onFinish(true);
                }
                else
                {
                    onFinish(false);
                }
            });
        }
    }
}
