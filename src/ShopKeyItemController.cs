/*
 * Runs one key pack tile. Init writes the localized key count and the coin price from ShopKeyList,
 * and the show, hide and switch methods drive the Spine icon and DOTween effects. A tile with coin
 * price 0 goes through the Bridge free-key flow, queuing Item.Buy for Update when the Bridge event
 * fires; a priced tile buys at once. On success both paths refresh the coin displays and report
 * the price to the Bridge.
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


public class ShopKeyItemController : MonoBehaviour
{
    public int ItemID;

    public Text NumberText;
    public Text CoinPriceText;
    public Animator anim;

    public SkeletonGraphic SpineAnimation;

    /// <summary>
    /// Cached on first use; ItemID must index ShopKeyList.Items.
    /// </summary>
    private ShopKeyList.Item item
    {
        get
        {
            if (_item == null)
            {
                _item = ShopKeyList.Items[ItemID];
            }
            return _item;
        }
    }
    private ShopKeyList.Item _item;

    public DOTweenAnimation dOTweenAnimation;

    // Start is called before the first frame update
    void Start()
    {


    }

    public Queue<System.Action> ExecuteOnMainThread = new Queue<System.Action>();
    // Update is called once per frame
    void Update()
    {

        // Runs queued purchases from Update, so Buy happens inside Unity's frame loop.
        while (ExecuteOnMainThread.Count > 0)
        {
            ExecuteOnMainThread.Dequeue().Invoke();
        }
    }


    public void Init()
    {
        SpineAnimation.enabled = false;
        // For example, Key 3 shows the localized "KeyName" text followed by " x3".
        NumberText.text = GameLanguage.getText("KeyName") + " x" + item.Key;
        // With a coin price of 0 the price text keeps whatever the scene set.
        if (item.CoinPrice != 0)
        {
            CoinPriceText.text = item.CoinPrice.ToString();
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
        dOTweenAnimation.DORestartById("show");
    }

    public void Hide()
    {
        // This outro is only visible once Show has enabled the skeleton that Init disabled.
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
        if (item.CoinPrice == 0)
        {
            var unityEvent = new UnityEvent();
            unityEvent.AddListener(() =>
            {
                ExecuteOnMainThread.Enqueue(()=> {
                    item.Buy((bool success) =>
                    {
                        if (success)
                        {
                            CoinViewController.UpdateUIAll(0, 0.6f);
                            // Reports the item's coin price, which is 0 on this branch.
                            Bridge.instance.PurchaseKeySucess(item.CoinPrice);
                        }
                    });
                });
            });
            Bridge.instance.FreekeyPressed(unityEvent);
        }
        else
        {
            // Priced keys call Buy directly, without the Bridge event or the queue.
            item.Buy((bool success) =>
            {
                if (success)
                {
                    CoinViewController.UpdateUIAll(0, 0.6f);
                    Bridge.instance.PurchaseKeySucess(item.CoinPrice);
                }
            });
        }
    }

}
