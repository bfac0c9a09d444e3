// Stand-in for the native ads / billing / analytics bridge (not available here): analytics and interstitials print,
// rewarded ads report watched, billing answers unpaid.
using UnityEngine;
using UnityEngine.Events;

public class Bridge
{
    public static Bridge instance = new Bridge();

    static void Log(string line) { Debug.Log("[Bridge] " + line); }

    static void Rewarded(string what, UnityEvent onWatched)
    {
        Log(what + ": rewarded ad watched");
        onWatched.Invoke();
    }

    public void SongComplete(string song, ModePref.Mode mode) { Log("SongComplete " + song + " " + mode); }
    public void ShowInterstitial() { Log("ShowInterstitial"); }
    public void SaveMe(string song, ModePref.Mode mode, int seek) { Log("SaveMe " + song + " " + mode + " " + seek); }
    public void TryPressed(string song, ModePref.Mode mode) { Log("TryPressed " + song + " " + mode); }
    public void DownloadSongFailed(string song, ModePref.Mode mode, string message) { Log("DownloadSongFailed " + song + " " + mode + " " + message); }
    public void TutorialPlayed(int lessonID) { Log("TutorialPlayed " + lessonID); }
    public void SkipPressed(string lessonID) { Log("SkipPressed " + lessonID); }
    public void PurchaseKeySucess(int coinPrice) { Log("PurchaseKeySucess " + coinPrice); }

    public void DoubleReward(UnityEvent onWatched) { Rewarded("DoubleReward", onWatched); }
    public void FreeCoinsPressed(UnityEvent onWatched) { Rewarded("FreeCoinsPressed", onWatched); }
    public void FreekeyPressed(UnityEvent onWatched) { Rewarded("FreekeyPressed", onWatched); }
    public void TrySongPressed(UnityEvent onWatched) { Rewarded("TrySongPressed", onWatched); }

    public void Buycoins(UnityEvent onPaid, float price)
    {
        Log("Buycoins " + price + ": unpaid");
    }
}
