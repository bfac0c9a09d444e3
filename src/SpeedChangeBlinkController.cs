using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Flashes a full-screen color that fades from a given alpha to zero. Each call replaces any
/// running flash.
/// </summary>
public class SpeedChangeBlinkController : MonoBehaviour
{
    public AnimationCurve BlinkCurve;
    public Image image;

    TweenAction BlinkAction;

    void Start()
    {
    }

    public void Blink(Color _color, float alpha, float duration)
    {
        // Removing the previous tween keeps two flashes from writing the image color at once.
        Destroy(BlinkAction);
        var c = _color;

        image.gameObject.SetActive(true);
        BlinkAction = TweenAction.addTweenAction(gameObject, (value) =>
        {
            c.a = value;
            image.color = c;
        }, new Vector2(alpha, 0), duration, BlinkCurve);
        BlinkAction.onFinish += () =>
        {
            image.gameObject.SetActive(false);
        };
        // The start alpha is applied immediately, before the tween's first update.
        BlinkAction.action(0);
    }
}
