using UnityEngine;

/// <summary>
/// Pause screen, shown when the app is sent to the background during a play.
/// </summary>
public class PauseUIController : MonoBehaviour
{
    public void Show()
    {
        // A finished play has its result screen up and is not paused.
        if (GameplayController.i._DoneGame)
            return;
        gameObject.SetActive(true);
        GameplayController.i.Pause();
    }

    // The pause screen's resume button.
    public void ResumeButton()
    {
        gameObject.SetActive(false);
        GameplayController.i.Resume();
    }
}
