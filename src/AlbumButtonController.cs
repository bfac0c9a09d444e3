/*
 * Drives one album button, reading its album by AlbumID from SongList.danceTree. UpdateView picks
 * which of three animated variants is shown as ActiveButton: open, locked for purchase or locked
 * for coins. Show, AnimOut and the click sequence then animate only that variant. A click starts a
 * timed chain that centres the button and loads the song selection scene. An unlock by coins or
 * purchase marks the album available and refreshes the whole row through parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlbumButtonController : MonoBehaviour {
    public int AlbumID;

    public Text[] AlbumName;
    public Text[] SongNumber;
    public Image[] Icon;
    public Image[] LockIcon;

    /// <summary>
    /// UpdateView sets ActiveButton, so Init must run before Show, AnimOut or ButtonClicked.
    /// </summary>
    [System.NonSerialized]
    public AlbumButtonAnimationController ActiveButton;
    public AlbumButtonAnimationController OpenTransform;
    public AlbumButtonAnimationController LockPurchaseTransform;
    public AlbumButtonAnimationController LockCoinTransform;
    public Text UnlockPurchaseText;
    public Text UnlockCoinText;

    private DanceTree.Album album;
    public AlbumsButtonController parent;
    
    // Start is called before the first frame update
    void Start() {

    }

    public void Init() {
        gameObject.SetActive(true);

        album = SongList.danceTree.Albums[AlbumID];

        UpdateView();

        OpenTransform.Init();
        LockPurchaseTransform.Init();
        LockCoinTransform.Init();
    }

    public void UpdateView() {
        foreach (Text nameText in AlbumName)
            nameText.text = album.Name;

        foreach (Text numberText in SongNumber)
            numberText.text = album.Songs.Length.ToString();

        foreach (Image icon in Icon)
            icon.sprite = album.GetIcon();

        foreach (Image lockIcon in LockIcon)
            lockIcon.sprite = album.GetLockIcon();

        UnlockPurchaseText.text = album.PurchasePrice + "$";
        UnlockCoinText.text = album.CoinPrice.ToString();


        // All three variants are hidden first so that only the one chosen below ends up active.
        OpenTransform.gameObject.SetActive(false);
        LockPurchaseTransform.gameObject.SetActive(false);
        LockCoinTransform.gameObject.SetActive(false);

        // A locked album with a purchase price uses the purchase variant even if it also has a
        // coin price, and a locked album with neither price falls back to the open variant.
        if (album.status == DanceTree.Album.AlbumStatus.Locked) {
            if (album.PurchasePrice > 0) {
                ActiveButton = LockPurchaseTransform;
            } else if (album.CoinPrice > 0) {
                ActiveButton = LockCoinTransform;
            } else {
                ActiveButton = OpenTransform;
            }
        } else {
            ActiveButton = OpenTransform;
        }
        
        ActiveButton.gameObject.SetActive(true);
    }

    public void Show() {
        // The delay grows with AlbumID, which staggers the row: AlbumID 3 gives 3 * 0.13 = 0.39.
        StartCoroutine(FuncGO.delayCoroutine(() => {
            ActiveButton.AnimIn();
        }, AlbumID * 0.13f));
    }

    public void AnimOut() {
        StartCoroutine(FuncGO.delayCoroutine(() => {
            ActiveButton.AnimOut();
        }, AlbumID * 0.13f));
    }

    public void ButtonHover() {
        
    }

    public void ButtonClicked() {
        // ClosedScene lives on SelectAlbumController, so once a click or Setting has started
        // leaving the scene, every later click returns here.
        if (SelectAlbumController.i.ClosedScene)
            return;

        SelectAlbumController.i.ClosedScene = true;

        DanceTree.Album Album = SongList.danceTree.Albums[AlbumID];
        SelectSongController.AlbumID = AlbumID;

        Vector3 fromPosition = transform.position;
        // Only x moves to the centre marker, and y and z stay as they are.
        Vector3 toPosition = new Vector3(parent.CenterPosition.position.x, fromPosition.y, fromPosition.z);

        // The parent's layout components are destroyed so they no longer reposition this button
        // while its position is tweened.
        Destroy(parent.GetComponent<ContentSizeFitter>());
        Destroy(parent.GetComponent<HorizontalLayoutGroup>());

        // Moving it last among its siblings draws it above the other album buttons.
        transform.SetAsLastSibling();

        ActiveButton.AnimHover();

        StartCoroutine(FuncGO.delayCoroutineRealtime(() => {
            StartCoroutine(FuncGO.delayCoroutineRealtime(() => {
                ActiveButton.AnimClick();
            }));

            TweenAction.addTweenAction(gameObject, (value) => {
                transform.position = Vector3.Lerp(fromPosition, toPosition, value);
            }, new Vector2(0, 1), 0.46f, parent.MoveToCenterCurve);
        }, 0.38f));

        parent.AnimOut(AlbumID);

        StartCoroutine(FuncGO.delayCoroutineRealtime(() => {
            SelectAlbumController.i.CoverAll.SetBackground(Album.GetBackground());

            SelectAlbumController.i.AnimOut();
        }, 0.6f));

        // The background reaches the next scene through a static callback that
        // SelectSongController runs once in its Awake.
        SelectSongController.OnAwaked = () => {
            SelectSongController.i.CoverAll.SetBackground(Album.GetBackground());
        };

        StartCoroutine(FuncGO.delayCoroutineRealtime(() => {
            SceneSwitch.SelectSong((loadingAmount) => {

            }, (async) => {
                async.allowSceneActivation = true;
            }, 0);
        }, 0.95f));
    }

    public void UnlockCoin() {
        if (CoinPref.getCoin() >= album.CoinPrice) {
            CoinPref.addCoin(-album.CoinPrice);
            SetAlbumAvailable();

            CoinViewController.UpdateUIAll(0, 0.6f);
        }
    }

    public void UnlockPurchase() {
        PurchaseFunction.PurchaseAlbum(album, (success) => {
            if (success) {
                SetAlbumAvailable();
            }
        });
    }

    private void SetAlbumAvailable() {
        album.status = DanceTree.Album.AlbumStatus.Available;
        parent.UpdateView();

        ActiveButton.AnimIn();
    }
}
