/*
 * Runs the title screen. For returning players, marked by the FIRST_PLAYED key, the album
 * selection scene is loaded additively at once and initialised when it wakes. A tap then plays the
 * out animation and, after 2 s, unloads this scene and shows album selection. On the first run,
 * the tap waits 1.15 s, sets the key and opens the tutorial 0.65 s later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

public class StartSceneController : MonoBehaviour
{
    public StartScreenAnimationController Anim;

    private bool StartTap = false;

    private void Awake()
    {
        if (PlayerPrefs.HasKey("FIRST_PLAYED"))
        {
            SceneManager.LoadScene("Select Album", LoadSceneMode.Additive);
            // Added with +=, so any handlers already subscribed to OnAwaked also run.
            SelectAlbumController.OnAwaked += () =>
            {
                SelectAlbumController.i.Init();
            };
        }
    }

    private void Start()
    {
        Application.targetFrameRate = 60;
    }

    public void Calibrate()
    {
        NaturallyCalibrateController.LastScreen = "Start Scene";
        SceneSwitch.Calibrate();
    }

    public void TapStart()
    {
        float TransitionPeriod = 2;
        if (!PlayerPrefs.HasKey("FIRST_PLAYED"))
        {
            TransitionPeriod = 1.15f;
        }
        // StartTap turns every later tap into a no-op, even before the delayed switch has
        // happened.
        if (StartTap) return;
        StartTap = true;
        Anim.AnimOut();
        StartCoroutine(FuncGO.delayCoroutine(() =>
        {
            SceneManager.UnloadSceneAsync("Start Scene");
            if (!PlayerPrefs.HasKey("FIRST_PLAYED"))
            {
                PlayerPrefs.SetInt("FIRST_PLAYED", 1);
                Tutorial();
            }
            else
            {
                SelectAlbumController.i.Show();
                Debug.Log("Show aliumbum");
            }

        }, TransitionPeriod));
    }

    public void Tutorial()
    {
        StartCoroutine(FuncGO.delayCoroutine(() =>
        {
            TutorialSceneController.OnAwaked = () =>
            {
            };
            TutorialSceneController.OnAwaked += () =>
            {
            };
            TutorialSceneController.LastScreen = "Setting";
            SceneSwitch.Tutorial();
        }, 0.65f));
    }
}
