/*
 * Drives the settings screen. On wake it restores normal time, shares its background with popups,
 * shows a cached or newly requested player avatar and runs any one-shot setup queued by the
 * opening scene. The tutorial, calibration and back buttons play exit animations, then after a
 * delay load the target scene with a one-shot OnAwaked hook that passes this background to the
 * next screen. Other buttons open the shop, restore purchases, or wipe saved data and quit.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SettingController : MonoBehaviour
{
    public Image BackgroundImage;
    public Image AvatarImage;
    public Text CalibrateValue;
    public SettingTutorialButtonAnimationController TutorialButtonAnimation;
    public SettingTutorialButtonAnimationController CalibrateButtonAnimation;
    public SelectAlbumCoverAllController CoverAll;
    public SettingSceneAnimationController anim;
    public static System.Action OnAwaked = () => { };

    public static string LastScreen;
    /// <summary>
    /// Kept across scene loads, so once a non-null sprite is stored, later visits reuse it without
    /// a new request.
    /// </summary>
    private static Sprite avatarSprite;

    void Awake()
    {
        // Resets the time scale to 1 so scaled-time effects run here whatever state the previous
        // scene left.
        Time.timeScale = 1.0F;
        // Popups such as the not-enough-coin and not-enough-key ones copy their background from
        // this static field.
        MainGameController.BackgroundImage = BackgroundImage;
        BackgroundImage.sprite = GetBackgroundImage();
        CoverAll.SetBackground(BackgroundImage.sprite);
        if (avatarSprite != null)
        {
            AvatarImage.sprite = avatarSprite;
        }
        else
        {
            GlobalFunction.RequestPlayerAvatar((Sprite sprite) =>
            {
                // The request may complete after this scene is gone; Unity's overloaded == makes a
                // destroyed controller compare equal to null, so the callback exits.
                if (this == null)
                {
                    return;
                }
                if (AvatarImage != null)
                {
                    avatarSprite = sprite;
                }
                if (avatarSprite != null)
                {
                    AvatarImage.sprite = avatarSprite;
                }
            });
        }

        // Runs the hook once and then resets it, so it does not fire again on a later visit.
        OnAwaked();
        OnAwaked = () => { };
        anim.Init();
    }

    void Start()
    {
        // Shows the calibration offset rounded to three decimals with a plus sign, so 0.04567
        // becomes "+0.046".
        CalibrateValue.text = "+" + (Mathf.RoundToInt(CalibratePref.Calibrate * 1000.0F) / 1000.0F).ToString();
        anim.Show();
    }

    /// <summary>
    /// Set by the first scene-leaving button, so later taps during the exit animations are ignored.
    /// </summary>
    bool ClosedScene;
    public void Tutorial()
    {
        if (ClosedScene)
        {
            return;
        }
        ClosedScene = true;

        // The cover animates out at 0.15 s, and the next scene loads at 0.65 s, after the button's
        // exit animation.
        StartCoroutine(FuncGO.delayCoroutine(() =>
        {
            CoverAll.AnimOut();
        }, 0.15F));
        TutorialButtonAnimation.AnimOut();

        StartCoroutine(FuncGO.delayCoroutine(() =>
        {
            // Assigning an empty delegate first drops any hook left from before, so only this
            // background setup runs when the tutorial scene wakes.
            TutorialSceneController.OnAwaked = () => { };
            TutorialSceneController.OnAwaked += () =>
            {
                TutorialSceneController.i.CoverAll.SetBackground(BackgroundImage.sprite);
            };
            TutorialSceneController.LastScreen = "Setting";
            SceneSwitch.Tutorial();
        }, 0.65F));
    }

    public void Calibrate()
    {
        if (ClosedScene)
        {
            return;
        }
        ClosedScene = true;

        StartCoroutine(FuncGO.delayCoroutine(() =>
        {
            CoverAll.AnimOut();
        }, 0.15F));
        CalibrateButtonAnimation.AnimOut();

        StartCoroutine(FuncGO.delayCoroutine(() =>
        {
            NaturallyCalibrateController.OnAwaked = () => { };
            NaturallyCalibrateController.OnAwaked += () =>
            {
                NaturallyCalibrateController.i.CoverAll.SetBackground(BackgroundImage.sprite);
            };
            NaturallyCalibrateController.LastScreen = "Setting";
            SceneSwitch.Calibrate();
        }, 0.65F));
    }

    public void Shop()
    {
        SceneSwitch.Shop(0);
    }

    public void Credit()
    {

    }

    public void RestorePurchase()
    {
        GlobalFunction.RestorePurchase();
    }

    public void BackButton()
    {
        if (ClosedScene)
        {
            return;
        }
        ClosedScene = true;
        StartCoroutine(FuncGO.delayCoroutine(() =>
        {
            CoverAll.AnimOut();
        }, 0.3F));
        anim.AnimOut();

        StartCoroutine(FuncGO.delayCoroutine(() =>
        {
            // LastScreen picks the return target: "Select Album" and "Select Song" get their own
            // loaders and hooks, any other name is loaded directly, and an empty or null value
            // goes to Select Album.
            if (LastScreen != null && LastScreen.Length > 0)
            {
                if (LastScreen.Equals("Select Album"))
                {
                    SelectAlbumController.OnAwaked = () =>
                    {
                        SelectAlbumController.i.Show();
                    };
                    SelectAlbumController.OnAwaked += () =>
                    {
                        SelectAlbumController.i.CoverAll.SetBackground(BackgroundImage.sprite);
                    };
                    SceneSwitch.SelectAlbum(delegate (float loadingAmount) { },
                    delegate (AsyncOperation async)
                    {
                        // The loaded scene may activate as soon as loading completes.
                        async.allowSceneActivation = true;
                    }, 0.0F);
                    return;
                }

                if (LastScreen.Equals("Select Song"))
                {
                    var album = SongList.danceTree.Albums[SelectSongController.AlbumID];
                        StartCoroutine(FuncGO.delayCoroutine(() =>
                        {
                            SelectSongController.OnAwaked = () =>
                            {
                                SelectSongController.i.CoverAll.SetBackground(BackgroundImage.sprite);
                            };
                            SceneSwitch.SelectSong(delegate (float process) { },
                                delegate (AsyncOperation async)
                                {
                                    async.allowSceneActivation = true;
                                }, 0.0F);
                        }, 0.0F));
                    return;
                }
                SceneManager.LoadScene(LastScreen);
            }
            else
            {
                SelectAlbumController.OnAwaked = () =>
                {
                    SelectAlbumController.i.Show();
                };

                SceneSwitch.SelectAlbum(delegate (float loadingAmount) { },
                    delegate (AsyncOperation async)
                    {
                        async.allowSceneActivation = true;
                    }, 0.33F);
            }
        }, 0.65F));
    }

    public void ClearAllData()
    {
        // Erases all preferences and every file directly in the persistent data folder (not
        // subfolders), then quits, so coins, keys and settings all reset.
        PlayerPrefs.DeleteAll();

        var persistentDataPath = Application.persistentDataPath + "/";
        if (Directory.Exists(persistentDataPath))
        {
            System.IO.DirectoryInfo downloadedMusicDir = new System.IO.DirectoryInfo(persistentDataPath);
            foreach (System.IO.FileInfo file in downloadedMusicDir.GetFiles())
            {
                file.Delete();
            }
        }

        Application.Quit();
    }

    public static Sprite GetBackgroundImage()
    {
        // Loaded from the Resources asset "Setting Background"; the result is null if the asset is
        // absent.
        return Resources.Load<Sprite>("Setting Background");
    }
}
