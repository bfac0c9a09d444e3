/*
 * Coordinates the shop tabs. Each Contents entry pairs a button with a template page that is kept
 * inactive, and the displayed page is an instantiated copy placed at the template's sibling index.
 * Init wires button clicks to SetActiveTab and builds the first copy; Show and Hide stagger the
 * buttons 0.2 s apart while the current page animates. SetActiveTab plays the old page's
 * switch-out, which destroys it, and shows a new copy 0.2 s later.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShopTabsController : MonoBehaviour
{
    [Serializable]
    public class TabContent {
        public ShopTabButtonController Button;
        public ShopContentChild Content;
    }
    public TabContent[] Contents;

    /// <summary>
    /// Index into Contents of the selected tab.
    /// </summary>
    private int TabID;
    /// <summary>
    /// The pending delayed SwitchShow, kept so a quick second switch can cancel it.
    /// </summary>
    private System.Collections.IEnumerator SwitchShowCoroutine;

    [NonSerialized]
    public ShopContentChild CurrentShop;

    private void Start()
    {

    }

    public void Init(int tabID)
    {
        TabID = tabID;
        for (int i = 0; i < Contents.Length; i++)
        {
            // Each click handler captures its own index through _i.
            var _i = i;
            Contents[i].Button.OnClicked += () =>
            {
                SetActiveTab(_i);
            };
        }

        for (int i = 0; i < Contents.Length; i++)
        {
            // Templates are switched off; only their clones are ever shown.
            Contents[i].Content.gameObject.SetActive(false);
            Contents[i].Button.Init(i == tabID);
        }
        // The clone goes under the template's parent at the template's sibling position, so it
        // takes the template's place in the layout.
        CurrentShop = Instantiate(Contents[tabID].Content, Contents[tabID].Content.transform.parent, false);
        CurrentShop.transform.SetSiblingIndex(Contents[tabID].Content.transform.GetSiblingIndex());
        // The first page starts scrolled to the far left, at normalized x 0.
        CurrentShop.Init(0);
    }

    public void Show()
    {
        StopAllCoroutines();

        for (int i = 0; i < Contents.Length; i++)
        {
            var _i = i;
            StartCoroutine(FuncGO.delayCoroutineRealtime(()=> {
                Contents[_i].Button.Show();

                
            }, 0.2f * i));
            
        }
        CurrentShop.Show();
    }

    public void Hide()
    {
         StopAllCoroutines();

        for (int i = 0; i < Contents.Length; i++)
        {
            var _i = i;
            StartCoroutine(FuncGO.delayCoroutineRealtime(() => {
                Contents[_i].Button.Hide();
            }, 0.2f * i));
        }

        CurrentShop.Hide();
    }

    public void SetActiveTab(int tabID)
    {
        // Clicking the tab that is already active does nothing.
        if (TabID == tabID)
        {
            return;
        }

        // Cancels only a pending switch-in; the staggered button Show calls of Show keep running.
        if (SwitchShowCoroutine != null)
            StopCoroutine(SwitchShowCoroutine);

        Contents[TabID].Button.Active(false);
   

        CurrentShop.SwitchHide();

        Contents[tabID].Button.Active(true);
    
        ShopContentChild NewShop = Instantiate(Contents[tabID].Content, Contents[tabID].Content.transform.parent, false);
        NewShop.transform.SetSiblingIndex(Contents[tabID].Content.transform.GetSiblingIndex());
        // Reads the outgoing page's scroll x before CurrentShop is replaced, so the new page opens
        // at the same horizontal offset.
        NewShop.Init(CurrentShop.scrollRect.normalizedPosition.x);
        CurrentShop = NewShop;

        // The new page starts its switch-in 0.2 s later, while the old page plays its switch-out.
        SwitchShowCoroutine = FuncGO.delayCoroutineRealtime(()=> {
            NewShop.SwitchShow();
        }, 0.2f);
        StartCoroutine(SwitchShowCoroutine);


        // TabID is updated last because the button deactivation above needs the old index.
        TabID = tabID;
    }

}
