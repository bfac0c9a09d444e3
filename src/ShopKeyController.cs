/*
 * Runs the key tab page, working like the coin page but with item intros and outros 0.1 s apart;
 * tab-switch sequences step 0.05 s. Each sequence first stops this page's earlier coroutines. Hide
 * deactivates the page after the items finish, and SwitchHide destroys this clone.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopKeyController : ShopContentChild
{

    public ShopKeyItemController[] Items;
    public CanvasGroup canvasGroup;

    private float showPeriod = 0.1f;

    private float switchPeriod = 0.05f;

    public override void Init(float normalizedX)
    {
        foreach (var item in Items)
        {
            item.Init();
        }
        // Only x changes, carrying the previous tab's horizontal offset over to this page.
        scrollRect.normalizedPosition = new Vector2(normalizedX, scrollRect.normalizedPosition.y);
    }

    public override void Show()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        for (int i = 0; i < Items.Length; i++)
        {
            // A per-iteration copy, so each closure indexes its own item.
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
        // An inactive page is left alone, as coroutines cannot start on it.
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
        // For example, with 5 items the last hide starts at 0.4 s and the page deactivates at 0.1
        // × 5 + 0.6 = 1.1 s.
        StartCoroutine(FuncGO.delayCoroutineRealtime(() =>
        {
            gameObject.SetActive(false);
        }, showPeriod * (Items.Length) + 0.6f));
    }

    public override void SwitchHide()
    {
        canvasGroup.interactable = false;
        // Activated before the coroutines below start, since they need an active object.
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

        // Lifetime is 0.05 s per item plus 0.5 s, e.g. 4 items gives 0.7 s.
        Destroy(gameObject, switchPeriod * Items.Length + 0.5f);
    }
}
