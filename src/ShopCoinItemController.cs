/*
 * Runs one coin pack tile. Init fills the amount and price texts from ShopCoinItemList, and Show,
 * Hide and the switch variants drive the Spine icon and DOTween effects for the page controller. A
 * click hands a UnityEvent to the Bridge, choosing the free or paid flow by price. When that event
 * fires, the purchase is queued and later run from Update, so Item.Buy executes on Unity's main
 * thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public class ShopCoinItemController : MonoBehaviour
{
    public int ItemID;

    public Text NumberText;
    public Text PriceText;
    public Animator anim;

    public DOTweenAnimation dOTweenAnimation;

    /// <summary>
    /// Looks up the shared catalog entry by ItemID on first access and caches it; an ItemID outside
    /// Items throws at that point.
    /// </summary>
    private ShopCoinItemList.Item item {
        get
        {
            if (_item == null)
            {
                _item = ShopCoinItemList.Items[ItemID];
            }
            return _item;
        }
    }
    private ShopCoinItemList.Item _item;

    public SkeletonGraphic SpineAnimation;

    // Start is called before the first frame update
    void Start()
    {


    }

    public Queue<System.Action> ExecuteOnMainThread = new Queue<System.Action>();
    // Update is called once per frame
    void Update()
    {

        // Drains the whole queue each frame, including actions that are enqueued while it drains.
        while (ExecuteOnMainThread.Count > 0)
        {
            ExecuteOnMainThread.Dequeue().Invoke();
        }
    }

    public void Init()
    {
        SpineAnimation.enabled = false;

        NumberText.text = "+" + item.Coin;
        // An exact price of 0 shows "Free"; any other price shows the float value, e.g. 0.99
        // becomes "0.99$".
        if (item.Price == 0) {
            PriceText.text = "Free";
        }
        else
        {
            PriceText.text = item.Price + "$";
        }
    }

    public void Show()
    {
        SpineAnimation.enabled = true;
        SpineAnimation.AnimationState.ClearTracks();
        SpineAnimation.AnimationState.SetAnimation(0, "icon_in", false);
        SpineAnimation.AnimationState.AddAnimation(0, "icon_idle", true, 0f);
    }

    public void ShowSwitch()
    {
        SpineAnimation.enabled = true;
        SpineAnimation.AnimationState.ClearTracks();
        SpineAnimation.AnimationState.SetAnimation(0, "icon_idle", true);
        // The icon goes straight to idle while the DOTween animation with id "show" provides the
        // entrance.
        dOTweenAnimation.DORestartById("show");
    }

    public void Hide()
    {
        SpineAnimation.AnimationState.SetAnimation(0, "icon_out", false);
    }

    public void HideSwitch()
    {
        SpineAnimation.enabled = true;
        SpineAnimation.AnimationState.ClearTracks();
        SpineAnimation.AnimationState.SetAnimation(0, "icon_idle", true);
        dOTweenAnimation.DORestartById("hide");
    }

    public void ButtonClicked()
    {
        var unityEvent = new UnityEvent();
        unityEvent.AddListener(() =>
        {
            ExecuteOnMainThread.Enqueue(() =>
            {
                item.Buy((bool success) =>
                {
                });
            });
        });
        // A zero price takes the free-coins path; any other price takes the paid path with that
        // amount.
        if (this.item.Price == 0)
        {
            Bridge.instance.FreeCoinsPressed(unityEvent);
        } else
        {
            Bridge.instance.Buycoins(unityEvent, item.Price);
        }
    }
}
