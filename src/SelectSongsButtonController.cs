/*
 * Builds and animates the vertical list of song entries for the current album. Init creates one
 * entry per song with SongID equal to its index, so it must run before anything that indexes
 * Buttons. SetButtonActive marks one entry active, records it as currentCenterButton and refreshes
 * SongView and every entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectSongsButtonController : MonoBehaviour {
    public Transform CenterPosition;
    public SelectSongButtonController Prefab;
    public CanvasGroup canvasGroup;

    [NonSerialized]
    public int currentCenterButton;

    private List<SelectSongButtonController> Buttons = new List<SelectSongButtonController>();

    void Awake() {
        Prefab.gameObject.SetActive(false);
        canvasGroup.alpha = 0;
    }

    // Use this for initialization
    void Start() {

    }

    public void Init() {
        DanceTree.Album Album = SongList.danceTree.Albums[SelectSongController.AlbumID];
        for (int i = 0; i < Album.Songs.Length; i++) {
            SelectSongButtonController button = Instantiate(Prefab, transform, false);
            button.SongID = i;
            button.Init();
            Buttons.Add(button);
        }
    }

    public void AnimIn(int _centerButton = -1, float normalizedY = -1) {
        DanceTree.Album Album = SongList.danceTree.Albums[SelectSongController.AlbumID];
        for (int i = 0; i < Album.Songs.Length; i++) {
            int _i = i;
            // Entries appear one after another, with a delay of i * 0.08, so entry 5 gets 0.4.
            StartCoroutine(FuncGO.delayCoroutine(() => {
                Buttons[_i].Show();
            }, i * 0.08f));
        }

        // A negative argument means no entry was given, so the album's last played song is used,
        // clamped into range.
        int CenterButton = _centerButton < 0 ? Mathf.Clamp(Album.LastPlayPreference.value, 0, Album.Songs.Length - 1) : _centerButton;
        SetButtonActive(CenterButton);

        // Centring runs one frame later through FuncGO.JumpFrame, and destroying the CanvasGroup
        // there ends the zero alpha set in Awake.
        StartCoroutine(FuncGO.JumpFrame(() => {
            SetButtonCenter(CenterButton, normalizedY);
            Destroy(canvasGroup);
        }, 1));
    }

    public void AnimOut() {
        DanceTree.Album Album = SongList.danceTree.Albums[SelectSongController.AlbumID];
        for (int i = 0; i < Album.Songs.Length; i++) {
            int _i = i;
            StartCoroutine(FuncGO.delayCoroutine(() => {
                Buttons[_i].Hide();
            }, i * 0.1f));
        }
    }

    private void SetButtonCenter(int ButtonID, float normalizedPositionY = -1) {
        // The list moves by the gap between the centre marker and the entry: a centre y of 100 and
        // an entry y of 40 move it up by 60.
        float distanceToTravel = CenterPosition.position.y - Buttons[ButtonID].transform.position.y;

        transform.position += new Vector3(0, distanceToTravel, 0);
        // A negative normalizedPositionY keeps the current scroll position clamped to 0 to 1, and
        // any other value is applied as given.
        GetComponentInParent<ScrollRect>().verticalNormalizedPosition = normalizedPositionY < 0 ? Mathf.Clamp(GetComponentInParent<ScrollRect>().verticalNormalizedPosition, 0, 1) : normalizedPositionY;
    }

    public void UpdateView() {
        foreach (SelectSongButtonController button in Buttons) {
            button.UpdateView();
        }
    }

    public void SetButtonActive(int ButtonID) {
        // While SongViewController.ButtonClicked is set, selection changes are ignored.
        if (SongViewController.ButtonClicked)
            return;

        currentCenterButton = ButtonID;
        for (int i = 0; i < Buttons.Count; i++) {
            Buttons[i].SetView(i == ButtonID);
        }

        SelectSongController.i.SongView.UpdateView(ButtonID, true);
        UpdateView();
    }
}
