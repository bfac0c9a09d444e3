/*
 * Sets up and leaves the song selection scene for the album in the static AlbumID. Init frees
 * loaded asset bundles and gameplay resources and fills in the album name and background. It then
 * clones the hidden list prefab into the scroll view and syncs the list with SongView around one
 * starting song. NewSongsButton swaps in a fresh list clone and keeps the focused song and scroll
 * offset. BackToAlbum and Setting stop the music, animate out and load another scene after fixed
 * delays, and ClosedScene guards both.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SelectSongController : MonoBehaviour {
    public static System.Action OnAwaked = () => { };

    public Text AlbumName;
    public Image AlbumBackground;
    public SelectSongsButtonController SongsButtonPrefab;

    [System.NonSerialized]
    public SelectSongsButtonController SongsButton;

    public ScrollRect scrollRect;
    public SongViewController SongView;
    public SelectSongBackgroundMusicController BackgroundMusic;
    public CantLoadSongController CantLoadView;
    public SelectAlbumCoverAllController CoverAll;

    public RectTransform PopupCanvas;

    public static int AlbumID;

    public static SelectSongController i;

    private bool Initialized;
    private bool ClosedScene;

    void Awake() {
        i = this;

        // The list prefab serves only as a template, and Init and NewSongsButton clone it into the
        // same parent.
        SongsButtonPrefab.gameObject.SetActive(false);

        MainGameController.BackgroundImage = AlbumBackground;

        OnAwaked();
        OnAwaked = () => { };
    }

    // Use this for initialization
    void Start() {
        if (!Initialized) {
            Init();

            StartCoroutine(FuncGO.delayCoroutine(() => {
                AnimIn();
            }, 0.07f));
        }
    }

    public void Init() {
        if (Initialized)
            return;
        Initialized = true;

        foreach (AssetBundle bundle in AssetBundle.GetAllLoadedAssetBundles()) {
            // Unload(true) also unloads objects loaded from each bundle, and clearing
            // ResourcesObject afterwards stops the same assets from being unloaded twice.
            bundle.Unload(true);
        }

        foreach(Object resource in GameplayController.ResourcesObject) {
            Resources.UnloadAsset(resource);
        }

        GameplayController.ResourcesObject.Clear();

        DanceTree.Album Album = SongList.danceTree.Albums[AlbumID];

        AlbumName.text = Album.Name;
        AlbumBackground.sprite = Album.GetBackground();

        SongsButton = Instantiate(SongsButtonPrefab, SongsButtonPrefab.transform.parent, false);
        // The clone takes the template's sibling index so it sits at the template's place in the
        // hierarchy.
        SongsButton.transform.SetSiblingIndex(SongsButtonPrefab.transform.GetSiblingIndex());
        SongsButton.gameObject.SetActive(true);

        // The ScrollRect must scroll the visible clone, not the hidden template.
        scrollRect.content = SongsButton.GetComponent<RectTransform>();

        SongsButton.Init();
        SongView.Init();

        // The last played song is clamped into range: a stored 7 with 5 songs gives 4, and a
        // negative value gives 0.
        int ViewingSongID = Mathf.Clamp(Album.LastPlayPreference.value, 0, Album.Songs.Length - 1);

        SongView.UpdateView(ViewingSongID, false);

        SongsButton.UpdateView();
        SongsButton.SetButtonActive(SongView.SongID);

        LevelUpPopupController popup = LevelUpPopupController.ShowPopup(PopupCanvas);
        // When a level-up popup is shown, the view and the list are refreshed again after it
        // closes.
        if (popup != null) {
            popup.onClose.AddListener(delegate {
                SongView.UpdateView(SongView.SongID, true);
                SongsButton.UpdateView();
                SongsButton.SetButtonActive(SongView.SongID);
            });
        }
    }

    public void AnimIn() {
        SongsButton.AnimIn();
        SongView.AnimIn();
    }

    public void AnimOut() {
        SongsButton.AnimOut();
        SongView.AnimOut();
    }

    public void NewSongsButton() {
        // The focused song and the scroll position are read before the old list is animated out
        // and destroyed, and then handed to the new list's AnimIn.
        int LastActiveButton = SongsButton.currentCenterButton;
        float LastNormalizedPosition = scrollRect.verticalNormalizedPosition;

        SongsButton.AnimOut();

        SelectSongsButtonController NewSongsButton = Instantiate(SongsButtonPrefab, SongsButtonPrefab.transform.parent, false);
        NewSongsButton.transform.SetSiblingIndex(SongsButtonPrefab.transform.GetSiblingIndex());
        NewSongsButton.gameObject.SetActive(true);

        scrollRect.content = NewSongsButton.GetComponent<RectTransform>();

        NewSongsButton.Init();
        NewSongsButton.UpdateView();

        StartCoroutine(FuncGO.delayCoroutine(() => {
            NewSongsButton.AnimIn(LastActiveButton, LastNormalizedPosition);
        }));

        Destroy(SongsButton.gameObject);

        SongsButton = NewSongsButton;
    }

    public void BackToAlbum() {
        if (ClosedScene)
            return;
        ClosedScene = true;

        AnimOut();
        // The music fades over 0.5, the cover is scheduled at 0.6 and the album scene load at
        // 0.95.
        i.BackgroundMusic.StopMusic(0.5f);

        StartCoroutine(FuncGO.delayCoroutine(() => {
            CoverAll.SetBackground(AlbumBackground.sprite);
            CoverAll.AnimOut();
        }, 0.6f));

        StartCoroutine(FuncGO.delayCoroutine(() => {
            // The album scene's Awake runs this callback, which carries this album's background
            // onto that scene's cover and shows its buttons.
            SelectAlbumController.OnAwaked = () => {
                SelectAlbumController.i.CoverAll.SetBackground(AlbumBackground.sprite);
                SelectAlbumController.i.Show();
            };

            SceneSwitch.SelectAlbum((loadingAmount) => {

            }, (async) => {
                async.allowSceneActivation = true;
            }, 0);
        }, 0.95f));
    }

    public void Setting() {
        if (ClosedScene)
            return;
        ClosedScene = true;

        i.BackgroundMusic.StopMusic(0.5f);
        AnimOut();

        StartCoroutine(FuncGO.delayCoroutine(() => {
            CoverAll.SetBackground(SettingController.GetBackgroundImage());
            CoverAll.AnimOut();
        }, 0.38f));

        StartCoroutine(FuncGO.delayCoroutine(() => {
            SettingController.LastScreen = "Select Song";
            SceneSwitch.Setting();
        }, 0.75f));
    }

    public void GoogleServiceRank()
    {
        GlobalFunction.GoogleServicesRank();
    }
}
