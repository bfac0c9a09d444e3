/*
 * Controls the album selection scene and publishes itself through the static i, so album buttons
 * can read ClosedScene and reach CoverAll. Awake runs the static OnAwaked callback and then resets
 * it to a no-op, so a callback set before the scene loads runs for that load only.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SelectAlbumController : MonoBehaviour {
    public static Action OnAwaked = () => { };

    public Image BackgroundImage;
    public AlbumsButtonController AlbumsButton;
    public SelectAlbumCoverAllController CoverAll;

    public static SelectAlbumController i;

    private bool Initialized = false;

    [System.NonSerialized]
    public bool ClosedScene;

    void Awake() {
        i = this;

        MainGameController.BackgroundImage = BackgroundImage;

        OnAwaked();
        OnAwaked = () => { };
    }
    
    void Start()
    {
        // The Initialized check lets Start show the buttons only when Init has not already run.
        if (!Initialized)
        {
            Init();
            Show();
        }
    }

    public void Init()
    {
        if (Initialized)
            return;
        Initialized = true;

        AlbumsButton.Init();     
    }

    public void Show()
    {
        AlbumsButton.Init();
        AlbumsButton.Show();
    }

    public void AnimOut() {
        CoverAll.AnimOut();
    }

    public void Setting()
    {
        if (ClosedScene)
            return;
        // Setting shares the ClosedScene flag with the album buttons, so only one way out of the
        // scene can start.
        ClosedScene = true;

        AlbumsButton.AnimOut();

        // The cover change is scheduled with a 0.25 delay and the scene switch with 0.7, so the
        // cover plays before the scene is left.
        StartCoroutine(FuncGO.delayCoroutine(() =>
        {
            CoverAll.SetBackground(SettingController.GetBackgroundImage());
            CoverAll.AnimOut();
        }, 0.25f));

        StartCoroutine(FuncGO.delayCoroutine(() =>
        {
            SettingController.LastScreen = "Select Album";
            SceneSwitch.Setting();
        }, 0.7f));
    }

    public static Sprite GetBackgroundImage() {
        return Resources.Load<Sprite>("Album Background");
    }
}
