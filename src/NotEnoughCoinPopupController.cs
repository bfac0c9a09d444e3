/*
 * A popup shown when the player lacks coins. It fades in over 0.3 seconds and offers a route to
 * the shop; when closed, it fades out and then destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotEnoughCoinPopupController : MonoBehaviour
{
    public Image Background;
    public CanvasGroup UICanvasGroup;

	void Start ()
    {
        // Reuses the background sprite registered by the active scene when one exists, otherwise
        // keeps its own.
        if (MainGameController.BackgroundImage != null && MainGameController.BackgroundImage.sprite != null)
        {
            Background.sprite = MainGameController.BackgroundImage.sprite;
        }
        UICanvasGroup.alpha = 0;
        TweenAction.addTweenAction(gameObject, (float value) =>
        {
            UICanvasGroup.alpha = value;

        }, new Vector2(0, 1), 0.3f).ignoreTimeScale(true);
    }
	
	public void GoToShop()
    {
        if (ButtonClicked)
        {
            return;
        }

        Hide();
        SceneSwitch.Shop(0);
    }

    private bool ButtonClicked;
    public void Hide()
    {
        if (ButtonClicked)
        {
            return;
        }

        // The flag makes Hide and GoToShop act only once, so repeated taps during the fade-out
        // start no second animation or scene switch.
        ButtonClicked = true;
        UICanvasGroup.alpha = 0;
        TweenAction.addTweenAction(gameObject, (float value) =>
        {
            UICanvasGroup.alpha = value;

        }, new Vector2(1, 0), 0.3f).ignoreTimeScale(true).onFinish += () =>
        {
            Destroy(gameObject);
        };
    }

    public static NotEnoughCoinPopupController ShowPopup(Transform parent)
    {
        // Only one popup may exist; a second request returns null instead of creating another.
        if (FindObjectOfType<NotEnoughCoinPopupController>() != null)
        {
            return null;
        }
        return Instantiate(Resources.Load<NotEnoughCoinPopupController>("Not Enough Coin"), parent, false);
    }

    public static NotEnoughCoinPopupController ShowPopup()
    {
        return ShowPopup(FuncGO.topCanvas().transform);
    }
}
