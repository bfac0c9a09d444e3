/*
 * Runs the coin tab page. Its items' Spine intros and outros start one after another through
 * FuncGO.delayCoroutineRealtime: 0.2 s apart for Show and Hide, 0.05 s apart for the tab-switch
 * variants. Each entry point first stops this page's earlier coroutines, so a new sequence
 * replaces a pending one. Hide deactivates the page after the items finish, while SwitchHide
 * destroys this instance, which ShopTabsController clones for each switch.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopCoinController : ShopContentChild
{
    public ShopCoinItemController[] Items;
    public CanvasGroup canvasGroup;

    private float showPeriod = 0.2f;

    private float switchPeriod = 0.05f;

    public override void Init(float normalizedX)
    {
        foreach (var item in Items)
        {
            item.Init();
        }
        // Only x is set and the vertical position is kept, so a page opened by a tab switch starts
        // at the previous page's horizontal offset.
        scrollRect.normalizedPosition = new Vector2(normalizedX, scrollRect.normalizedPosition.y);
    }

    public override void Show()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        for (int i = 0; i < Items.Length; i++)
        {
            // Copies the loop index so each delayed closure calls its own item rather than the
            // final value of i.
            var _i = i;
            StartCoroutine(FuncGO.delayCoroutineRealtime(() =>
            {
                Items[_i].Show();
            }, showPeriod * i));
        }
    }

    public override void SwitchShow()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        for (int i = 0; i < Items.Length; i++)
        {
            var _i = i;
            StartCoroutine(FuncGO.delayCoroutineRealtime(() =>
            {
                Items[_i].ShowSwitch();
            }, switchPeriod * i));
        }
    }

    public override void Hide()
    {
        // Returns early on an inactive page, since Unity cannot start coroutines on an inactive
        // object.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        StopAllCoroutines();
        for (int i = 0; i < Items.Length; i++)
        {
            var _i = i;
            StartCoroutine(FuncGO.delayCoroutineRealtime(() =>
            {
                Items[_i].Hide();
            }, showPeriod * i));
        }
        // The page deactivates 0.6 s after the last item starts hiding, e.g. with 6 items at 0.2 ×
        // 6 + 0.6 = 1.8 s.
        StartCoroutine(FuncGO.delayCoroutineRealtime(() =>
        {
            gameObject.SetActive(false);
        }, showPeriod * (Items.Length) + 0.6f));
    }

    public override void SwitchHide()
    {
        // Blocks input on the outgoing page while it animates away.
        canvasGroup.interactable = false;
        gameObject.SetActive(true);
        StopAllCoroutines();
        for (int i = 0; i < Items.Length; i++)
        {
            var _i = i;
            StartCoroutine(FuncGO.delayCoroutineRealtime(() =>
            {
                Items[_i].HideSwitch();
            }, switchPeriod * i));
        }

        // The clone's lifetime covers every staggered HideSwitch plus 0.5 s, e.g. 6 items gives
        // 0.05 × 6 + 0.5 = 0.8 s.
        Destroy(gameObject, switchPeriod * Items.Length + 0.5f);
    }
}
