using UnityEngine;

/// <summary>
/// A dialog that scales in on show and scales out on hide, then deactivates. It runs on real
/// time, so it also animates while the game is paused.
/// </summary>
public class Popup : MonoBehaviour
{
    private const float Duration = 0.3f;
    private TweenAction tween;

    public void show()
    {
        gameObject.SetActive(true);
        Animate(0, 1).action(0);
    }

    public void hide()
    {
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
            return;
        }
        Animate(transform.localScale.x, 0).onFinish = () =>
        {
            gameObject.SetActive(false);
        };
    }

    /// <summary>
    /// Replaces a running open or close, so a close cut short never deactivates a reopened popup.
    /// </summary>
    private TweenAction Animate(float from, float to)
    {
        if (tween != null)
        {
            tween.onFinish = null;
            Destroy(tween);
        }
        tween = TweenAction.addTweenAction(gameObject, (value) =>
        {
            transform.localScale = new Vector3(value, value, value);
        }, new Vector2(from, to), Duration).ignoreTimeScale(true);
        return tween;
    }
}
