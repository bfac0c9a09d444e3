/*
 * Shows one song entry, reading its song by SongID from the album chosen through
 * SelectSongController.AlbumID. Init hides the content and the Spine art and sets the entry's
 * alpha to zero. Show reveals it, sets the name, plays the long-button animations and destroys the
 * CanvasGroup so that zero alpha no longer applies. UpdateView repaints the background, rank and
 * lock state for the current ModePref mode, and a click passes SongID to the enclosing list.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class SelectSongButtonController : MonoBehaviour {
    public int SongID;
    public ShakingTextController SongName;
    public Text RateText;
    public Image Background;
    public Sprite EasyBackgroundSprite, HardBackgroundSprite;
    public Transform BlankSong;
    public Image imgLockedMask, imgLocked;
    public Text RankText;
    public Image imgRankBG;
    public Transform RankedSong;

    public Image ActiveMarkImage;
    public Animator Anim;
    public SkeletonGraphic SpineAnim;

    public Transform ContentTransform;

    public CanvasGroup canvasGroup;

    public Sprite sptPlayed, sptHard, sptEZ, sptGold, sptLockk, sptRedRankBG, sptBlueRankBG;

    // Use this for initialization
    void Start() {

    }

    public void Init() {
        SpineAnim.gameObject.SetActive(false);
        ContentTransform.gameObject.SetActive(false);
        canvasGroup.alpha = 0;
        gameObject.SetActive(true);
    }

    public void Show() {
        SpineAnim.gameObject.SetActive(true);
        ContentTransform.gameObject.SetActive(true);

        DanceTree.Song Song = SongList.danceTree.Albums[SelectSongController.AlbumID].Songs[SongID];

        SetName(Song.SongName);

        SpineAnim.AnimationState.ClearTracks();
        SpineAnim.AnimationState.SetAnimation(0, "in_button_long", false);
        SpineAnim.AnimationState.AddAnimation(0, "idle_button_long", true, 0);

        Destroy(canvasGroup);
        Anim.SetBool("show", true);
    }

    public void Hide() {
        Anim.SetBool("show", false);
        SpineAnim.AnimationState.SetAnimation(0, "out_button_long", false);
    }

    public void UpdateView() {
        // Easy mode uses the EZ and blue sprites, and any other mode uses the hard and red ones.
        Background.sprite = ModePref.mode == ModePref.Mode.Easy ? sptEZ : sptHard;
        imgRankBG.sprite = ModePref.mode == ModePref.Mode.Easy ? sptBlueRankBG : sptRedRankBG;

        DanceTree.Song Song = SongList.danceTree.Albums[SelectSongController.AlbumID].Songs[SongID];

        DanceTree.Song.SongRank rank = ModePref.mode == ModePref.Mode.Easy ? Song.EasyRank : Song.HardRank;

        // All three state overlays are hidden first so that each branch below turns on only its
        // own.
        RankedSong.gameObject.SetActive(false);
        BlankSong.gameObject.SetActive(false);
        imgLockedMask.gameObject.SetActive(false);

        if (Song.status == DanceTree.Song.SongStatus.Available) {
            // Rank None is displayed as the blank, unplayed state with no rank badge.
            if (rank == DanceTree.Song.SongRank.None) {
                BlankSong.gameObject.SetActive(true);
                // An unplayed song replaces the mode background chosen above with the played
                // sprite.
                Background.sprite = sptPlayed;

                imgRankBG.gameObject.SetActive(false);
            } else {
                imgRankBG.gameObject.SetActive(true);
                RankedSong.gameObject.SetActive(true);
                RankText.text = rank.ToString();
            }

            ActiveMarkImage.color = new Color(1, 1, 1, 1);
        } else {
            imgLockedMask.gameObject.SetActive(true);
            // A locked song with a coin price shows the gold icon at its native size, and any
            // other locked song shows the plain lock icon.
            if(Song.CoinPrice != 0)
            {
                imgLocked.sprite = sptGold;
                imgLocked.SetNativeSize();
            }
            else
            {
                imgLocked.sprite = sptLockk;
            }
            // Locked songs get an active mark at 60% opacity, while available ones get a fully
            // opaque one.
            ActiveMarkImage.color = new Color(1, 1, 1, 0.6f);
        }

        
        
        RateText.text = (ModePref.mode == ModePref.Mode.Easy ? Song.EasyRate : Song.HardRate).ToString();
    }

    public void SetName(string name) {
        SongName.SetText(name);
    }

    public void SetView(bool Active) {
        Anim.SetBool("active", Active);
        SetDynamicName(Active);

        // Only the active entry moves its name, and every other entry stops.
        if (Active)
            SongName.StartMove();
        else
            SongName.StopMove();
    }

    public void SetDynamicName(bool Dynamic) {
    }

    public void ButtonClicked() {
        // The parent list decides which entry is active, and it ignores the call while
        // SongViewController.ButtonClicked is set.
        GetComponentInParent<SelectSongsButtonController>().SetButtonActive(SongID);
    }
}
