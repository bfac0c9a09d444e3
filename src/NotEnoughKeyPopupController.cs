/*
 * A popup shown when the player lacks keys. It fades in and out like the coin popup but also
 * carries an optional callback and an optional map to re-enable. Closing runs the callback
 * immediately, while going to the shop hands it to SceneSwitch instead, so the popup itself runs
 * it at most once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class NotEnoughKeyPopupController : MonoBehaviour
{
    public Image Background;
    public CanvasGroup UICanvasGroup;
    /// <summary>
    /// Static, so a map set by one ShowPopup call stays referenced by later popups; Hide re-enables
    /// it on every call, even after the first.
    /// </summary>
    static ScaleDown mapScaleDown;

    public UnityAction action;

    void Start()
    {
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

        // The callback is moved to SceneSwitch and cleared here so that Hide, called next, does
        // not run it before the shop scene loads.
        SceneSwitch.callback = action;
        action = null;
        Hide();
        SceneSwitch.Shop(1);
    }

    private bool ButtonClicked;
    public void Hide()
    {
        if (mapScaleDown)
        {
            mapScaleDown.EnableMap();
        }

        if (ButtonClicked)
        {
            return;
        }

        ButtonClicked = true;
        UICanvasGroup.alpha = 0;
        TweenAction.addTweenAction(gameObject, (float value) =>
        {
            UICanvasGroup.alpha = value;

        }, new Vector2(1, 0), 0.3f).ignoreTimeScale(true).onFinish += () =>
        {
            Destroy(gameObject);
        };
        if (action != null)
        {
            action();
            action = null;
        }
    }

    public static NotEnoughKeyPopupController ShowPopup(Transform parent)
    {
        if (FindObjectOfType<NotEnoughKeyPopupController>() != null)
        {
            return null;
        }
        return Instantiate(Resources.Load<NotEnoughKeyPopupController>("Not Enough Key"), parent, false);
    }

    public static NotEnoughKeyPopupController ShowPopup()
    {
        return ShowPopup(FuncGO.topCanvas().transform);
    }

    public static NotEnoughKeyPopupController ShowPopup(UnityAction callback)
    {
        return ShowPopup(FuncGO.topCanvas().transform, callback);
    }

    /// <summary>
    /// Returns null without storing the callback when a popup already exists.
    /// </summary>
    public static NotEnoughKeyPopupController ShowPopup(Transform parent, UnityAction callback)
    {
        if (FindObjectOfType<NotEnoughKeyPopupController>() != null)
        {
            return null;
        }
        NotEnoughKeyPopupController notEnough = Instantiate(Resources.Load<NotEnoughKeyPopupController>("Not Enough Key"), parent, false);
        notEnough.action = callback;
        return notEnough;
    }

    public static NotEnoughKeyPopupController ShowPopup(ScaleDown scaleDown)
    {
        // Records the map before showing the popup so Hide can re-enable it.
        mapScaleDown = scaleDown;
        return ShowPopup(FuncGO.topCanvas().transform);
    }
}
