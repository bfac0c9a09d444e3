/*
 * Each purchase logs its price and reports success through onFinish(true) synchronously.
 */
using UnityEngine;

public static class PurchaseFunction
{
    public static void PurchaseDiamond(ShopCoinItemList.Item item, System.Action<bool> onFinish)
    {
        Debug.Log("Purchase Diamond " + item.Price);
        onFinish(true);
    }

    public static void PurchaseAlbum(DanceTree.Album Album, System.Action<bool> onFinish)
    {
        Debug.Log("Purchase Album " + Album.PurchasePrice);
        onFinish(true);
    }
}
