/*
 * Platform hooks for ads, analytics, avatars, sharing and purchases. Most bodies are empty, and
 * those taking callbacks invoke them synchronously before returning.
 */
using UnityEngine;

public static class GlobalFunction
{
    public static void ShowInterstitial()
    {
    }
    public static void ShowVideoReward(System.Action onStart, System.Action<bool> onFinish)
    {
        // onStart runs, then onFinish runs with true, in that order and with no wait.
        onStart();
        onFinish(true);
    }

    public static void LevelFail(GameOverController.GameFailValue value)
    {
    }

    public static void LevelCompleted(GameCompleteController.GameCompleteValue value)
    {
    }

    public static void RequestPlayerAvatar(System.Action<Sprite> onFinish)
    {
        // Callers always receive a null sprite.
        onFinish(null);
    }

    public static void GoogleServicesRank()
    {
    }

    public static void Share()
    {
    }

    public static void RestorePurchase()
    {
    }
}
