/*
 * Forwards shop lifecycle calls. Init sets up the tabs from the static ShopController.tab, Show
 * and Hide toggle the Animator "show" flag, tab content is shown or hidden on request, and
 * FullyHide unloads the "Shop" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Spine.Unity;
using DG.Tweening;

public class ShopAnimationController : MonoBehaviour
{
    public ShopTabsController TabsController;

    public Animator anim;

    public void Init()
    {
        TabsController.Init(ShopController.tab);
    }

    public void Show()
    {
        anim.SetBool("show", true);
    }

    public void ShowTabContent()
    {
        TabsController.Show();
    }

    public void HideTabContent()
    {
        TabsController.Hide();
    }

    public void Hide()
    {
        anim.SetBool("show", false);
    }

    public void FullyHide()
    {
        SceneManager.UnloadSceneAsync("Shop");
    }

}
