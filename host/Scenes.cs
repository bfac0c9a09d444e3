// Scene builders: stand in for the scene files that are not written. Each makes a scene's root controllers plus what the
// code needs beyond the blank serialized references the engine fills (child names it finds, tags, array entries,
// templates it clones, field values, a main camera).
using System.Linq;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Registers one builder per scene name with EngineHost and then loads "Start Scene". A builder
/// creates the scene's objects and components in code and assigns their fields directly, in place
/// of a scene file. Small helpers create named objects under a parent, attach components, make
/// labels with optional language text IDs, and mark references as deliberately empty through
/// destroyed placeholders. Larger shared pieces are reused by several scenes: the track player, the
/// count view, the spectrum set, the cover, the top bar and popups. Start must run once before any
/// command, since it also derives the download address list from SongServer.
/// </summary>
public static class Scenes
{
    public static string SongServer;

    // Registers the scene builders, sets the song server (without one, downloads fail: no address to try) and loads
    // the first scene.
    public static void Start()
    {
        EngineHost.RegisterScene("Start Scene", StartScene);
        EngineHost.RegisterScene("Select Album", SelectAlbum);
        EngineHost.RegisterScene("Select Song", SelectSong);
        EngineHost.RegisterScene("Gameplay", Gameplay);
        EngineHost.RegisterScene("Tutorial", Tutorial);
        EngineHost.RegisterScene("Shop", Shop);
        EngineHost.RegisterScene("Setting", Setting);
        EngineHost.RegisterScene("Calibrate", Calibrate);
        EngineHost.RegisterScene("Calibrate Tool", CalibrateTool);
        // With no server the list is empty. Otherwise a trailing slash is appended when missing,
        // so one ending in "/songs" becomes "/songs/".
        SongList.danceTree.CloudFile = SongServer == null ? new string[0] : new[] { SongServer.EndsWith("/") ? SongServer : SongServer + "/" };
        SceneManager.LoadScene("Start Scene");
        EngineHost.Step();
    }

    // --- helpers ---
    static GameObject Go(string name, Transform parent = null, bool active = true, bool rect = false)
    {
        // Passing typeof(RectTransform) to the constructor gives a UI transform from the start
        // instead of a plain Transform.
        var go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // SetParent with false keeps local position, rotation and scale, so new children sit at
        // the parent's origin.
        if (parent != null) go.transform.SetParent(parent, false);
        // Deactivation happens after parenting, so only this object is switched off and its parent
        // stays active.
        if (!active) go.SetActive(false);
        return go;
    }

    static GameObject Rect(string name, Transform parent = null) { return Go(name, parent, true, true); }

    /// <summary>
    /// Each call makes a fresh object holding just the one component T, named as given.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component { return Go(name, parent, active).AddComponent<T>(); }

    static Text Label(string name, Transform parent, string text = "", string id = null)
    {
        var t = Add<Text>(name, parent);
        t.text = text;
        // The text is set first; the language updater gets the text ID and is attached only when
        // an ID is given.
        if (id != null) t.gameObject.AddComponent<UITextLanguageUpdate>().textID = id;
        return t;
    }

    static T[] Many<T>(string name, Transform parent, int n) where T : Component
    {
        // Names are numbered from 1, so Many<Image>("Bar", p, 4) yields "Bar 1" to "Bar 4".
        return Enumerable.Range(1, n).Select(i => Add<T>(name + " " + i, parent)).ToArray();
    }

    static void Set(object o, string field, object value)
    {
        // Finds an instance field by name, public or not; a misspelled name makes GetField return
        // null and SetValue then throws NullReferenceException.
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);
    }

    // A reference left empty on purpose ("None" in the inspector): a destroyed object, which the code reads as null
    // and the engine's blank filling leaves alone.
    static T None<T>() where T : Component
    {
        var c = new GameObject("None").AddComponent<T>();
        UnityEngine.Object.DestroyImmediate(c.gameObject);
        // The returned component is destroyed, so Unity's == null is true for it while the
        // reference itself is not null.
        return c;
    }

    /// <summary>
    /// A straight curve from (0, 0) to (1, 1), so a curve evaluation returns its input on that
    /// range.
    /// </summary>
    static AnimationCurve Linear() { return AnimationCurve.Linear(0, 0, 1, 1); }

    static Camera MainCamera(string name = "Main Camera", Transform parent = null)
    {
        var cam = Add<Camera>(name, parent);
        // The "MainCamera" tag is what Unity's Camera.main looks for.
        cam.gameObject.tag = "MainCamera";
        return cam;
    }

    static CameraFollower Follower()
    {
        var f = Add<CameraFollower>("Camera Follower");
        // The camera is a child of the follower object, so moving the follower carries the camera.
        MainCamera("Camera", f.transform);
        return f;
    }

    static Transform Canvas(string name = "Canvas", int order = 0)
    {
        var c = Rect(name).AddComponent<Canvas>();
        // Higher sorting orders draw on top: the popup canvases use 10 and the shop canvas uses 20
        // over the default 0.
        c.sortingOrder = order;
        return c.transform;
    }

    // Stands in for a full-screen EventTrigger: mouse (touch) down / up anywhere call the scene's handlers.
    public class TapArea : MonoBehaviour
    {
        /// <summary>
        /// Events are created up front so listeners can be added right after AddComponent.
        /// </summary>
        public UnityEvent down = new UnityEvent(), up = new UnityEvent();

        void Update()
        {
            // No hit testing: any press or release of button 0 fires, wherever the pointer is.
            if (Input.GetMouseButtonDown(0)) down.Invoke();
            if (Input.GetMouseButtonUp(0)) up.Invoke();
        }
    }

    static void Tap(Transform parent, UnityAction down, UnityAction up = null)
    {
        var t = Add<TapArea>("Tap Area", parent);
        t.down.AddListener(down);
        // The release handler is optional; Start Scene and Calibrate pass only a press handler.
        if (up != null) t.up.AddListener(up);
    }

    static SelectAlbumCoverAllController Cover(Transform parent)
    {
        var c = Add<SelectAlbumCoverAllController>("Cover", parent);
        // The image and animator sit on the cover's own object rather than on children.
        c.background = c.gameObject.AddComponent<Image>();
        c.Anim = c.gameObject.AddComponent<Animator>();
        return c;
    }

    // Coins, keys (with refill countdown) and player level.
    static void TopBar(Transform parent)
    {
        var bar = Go("Top Bar", parent).transform;
        // bar.Find("Coins") returns the object just made by Add, so the value label becomes its
        // child.
        Add<CoinViewController>("Coins", bar).text = Label("Value", bar.Find("Coins"));
        var keys = Add<PlayLifeViewController>("Keys", bar);
        keys.text = Label("Value", keys.transform);
        keys.countdown = Add<PlayLifeViewCountdownController>("Countdown", keys.transform);
        // The countdown is linked back to the keys view that owns it.
        keys.countdown.Controller = keys;
        var time = keys.countdown.timeCount = Label("Time", keys.countdown.transform);
        // The time label is shown and hidden only through these two events, using the captured
        // label.
        keys.countdown.TimeCountShow.AddListener(() => time.gameObject.SetActive(true));
        keys.countdown.TimeCountHide.AddListener(() => time.gameObject.SetActive(false));
        var level = Add<UserLevelViewController>("Level", bar);
        level.LevelName = Label("Value", level.transform);
        level.CircleTop = Add<Image>("Circle Top", level.transform);
        level.CircleBottom = Add<Image>("Circle Bottom", level.transform);
    }

    // A popup view's content sits on a child that the Popup shows and hides (the view's own coroutines keep running).
    static Transform Popup(Component view, out Popup popup, bool shown = true)
    {
        // The popup is a child of the view; "shown" decides whether it starts active, and
        // Tutorial's congratulation popup starts hidden.
        popup = Add<Popup>("Popup", view.transform, shown);
        return popup.transform;
    }

    // --- Start Scene ---
    static void StartScene()
    {
        MainCamera();
        Add<MainGameController>("Main Game");
        var ui = Canvas();
        var start = Add<StartSceneController>("Start", ui);
        start.Anim = Add<StartScreenAnimationController>("Animation", ui);
        Label("Tap To Start", ui, "", "TapToStart");
        Tap(ui, start.TapStart);
    }

    // --- Select Album ---
    static void SelectAlbum()
    {
        MainCamera();
        var ui = Canvas();
        var c = Add<SelectAlbumController>("Select Album", ui);
        c.BackgroundImage = Add<Image>("Background", ui);
        var list = Add<AlbumsButtonController>("Albums", ui);
        list.gameObject.AddComponent<HorizontalLayoutGroup>();
        list.gameObject.AddComponent<ContentSizeFitter>();
        list.CenterPosition = Go("Center", ui).transform;
        list.MoveToCenterCurve = Linear();
        c.AlbumsButton = list;
        var b = list.Prefab = Add<AlbumButtonController>("Album", list.transform);
        b.parent = list;
        // Each of these fields holds one-element arrays with a single label or image.
        b.AlbumName = new[] { Label("Name", b.transform) };
        b.SongNumber = new[] { Label("Songs", b.transform) };
        b.Icon = new[] { Add<Image>("Icon", b.transform) };
        b.LockIcon = new[] { Add<Image>("Lock Icon", b.transform) };
        // Three state children are made; only the open state gets a visible "open" label.
        b.OpenTransform = AlbumState("Open", b.transform, "open");
        b.LockPurchaseTransform = AlbumState("Locked (purchase)", b.transform, null);
        b.LockCoinTransform = AlbumState("Locked (coins)", b.transform, null);
        // Price and coin labels go under the two locked state objects, so they follow those
        // objects' active state.
        b.UnlockPurchaseText = Label("Price", b.LockPurchaseTransform.transform);
        b.UnlockCoinText = Label("Coins", b.LockCoinTransform.transform);
        c.CoverAll = Cover(ui);
        TopBar(ui);
    }

    static AlbumButtonAnimationController AlbumState(string name, Transform parent, string label)
    {
        var a = Add<AlbumButtonAnimationController>(name, parent);
        a.anim = a.gameObject.AddComponent<Animator>();
        a.SpineAnimations = new[] { Add<SkeletonGraphic>("Spine", a.transform) };
        // Each spine graphic is given a data asset object created with new.
        a.SpineAnimations[0].skeletonDataAsset = new SkeletonDataAsset();
        if (label != null) Label("State", a.transform, label);
        return a;
    }

    // --- Select Song ---
    static void SelectSong()
    {
        MainCamera();
        var ui = Canvas();
        var c = Add<SelectSongController>("Select Song", ui);
        c.AlbumName = Label("Album Name", ui);
        c.AlbumBackground = Add<Image>("Album Background", ui);
        c.scrollRect = Add<ScrollRect>("Songs", ui);
        // The list template sits inside the scroll rect, with its centre point placed under the
        // canvas.
        var list = c.SongsButtonPrefab = Rect("List", c.scrollRect.transform).AddComponent<SelectSongsButtonController>();
        list.CenterPosition = Go("Center", ui).transform;
        list.canvasGroup = list.gameObject.AddComponent<CanvasGroup>();
        list.Prefab = SongRow(list.transform);
        c.SongView = SongView(ui);
        c.BackgroundMusic = Add<SelectSongBackgroundMusicController>("Music", ui);
        c.BackgroundMusic.SongPrefab = Add<SelectSongBackgroundMusicSongController>("Song", c.BackgroundMusic.transform);
        c.BackgroundMusic.SongPrefab.audioSource = c.BackgroundMusic.SongPrefab.gameObject.AddComponent<AudioSource>();
        // The "can't load" view starts inactive, and its popup content is its child.
        var cant = c.CantLoadView = Add<CantLoadSongController>("Cant Load", ui, false);
        cant.Background = cant.gameObject.AddComponent<Image>();
        Label("Title", Popup(cant, out cant.popup), "Can't load the song");
        cant.Description = Label("Message", cant.popup.transform);
        c.CoverAll = Cover(ui);
        TopBar(ui);
        // Popups are parented to a separate canvas with sorting order 10, so they draw over the
        // main UI.
        c.PopupCanvas = Rect("Popups", Canvas("Popup Canvas", 10)).GetComponent<RectTransform>();
    }

    static SelectSongButtonController SongRow(Transform parent)
    {
        var b = Add<SelectSongButtonController>("Song", parent);
        var content = b.ContentTransform = Go("Content", b.transform).transform;
        b.SongName = Add<ShakingTextController>("Name", content);
        // The shaking-text controller's Text is on its own object, not on a child.
        b.SongName.text = b.SongName.gameObject.AddComponent<Text>();
        b.RateText = Label("Rate", content);
        b.Background = Add<Image>("Background", b.transform);
        // Unplayed songs show "-" on the blank marker; ranked songs have a separate object holding
        // the rank label.
        b.BlankSong = Label("Unplayed", content, "-").transform;
        b.RankedSong = Go("Ranked", content).transform;
        b.RankText = Label("Rank", b.RankedSong);
        b.imgRankBG = Add<Image>("Rank Background", content);
        b.imgLockedMask = Add<Image>("Locked", content);
        // A "locked" label under the mask shows the locked state in text output.
        Label("State", b.imgLockedMask.transform, "locked");
        b.imgLocked = Add<Image>("Lock Icon", b.imgLockedMask.transform);
        b.ActiveMarkImage = Add<Image>("Active Mark", b.transform);
        b.Anim = b.gameObject.AddComponent<Animator>();
        b.SpineAnim = Add<SkeletonGraphic>("Spine", b.transform);
        b.canvasGroup = b.gameObject.AddComponent<CanvasGroup>();
        return b;
    }

    static SongViewController SongView(Transform parent)
    {
        var v = Add<SongViewController>("Song View", parent);
        var t = v.transform;
        v.NameText = Add<ShakingTextController>("Name", t);
        v.NameText.text = v.NameText.gameObject.AddComponent<Text>();
        v.AuthorText = Label("Author", t);
        v.BPMText = Label("BPM", t);
        v.ScoreText = Label("Best Score", t);
        v.EasyText = Label("Easy Rate", t);
        v.HardText = Label("Hard Rate", t);
        v.EasyButton = Add<Button>("Easy", t);
        Label("Label", v.EasyButton.transform, "EASY");
        v.HardButton = Add<Button>("Hard", t);
        Label("Label", v.HardButton.transform, "HARD");
        v.SfxButton = Go("Sfx", t).transform;
        v.CalibrateButton = Go("Calibrate", t).transform;
        v.SfxButtonSpineAnimation = Add<SkeletonGraphic>("Spine", v.SfxButton);
        v.CalibrateButtonSpineAnimation = Add<SkeletonGraphic>("Spine", v.CalibrateButton);
        v.PlayButtonController = Add<SongViewButtonController>("Play", t);
        Label("Label", v.PlayButtonController.transform, "PLAY");
        var s = v.SpectrumView = Add<SelectSongSymmetrySpectrumController>("Spectrum", t);
        // Spectrum size 100 and spacing 10, with a linear value curve and an empty fading array to
        // begin with.
        s.SpectrumSize = 100;
        s.SpectrumSpace = 10;
        s.ValueCurve = Linear();
        s.LinePrefab = Rect("Line", s.transform).AddComponent<SelectSongSpectrumLineController>();
        s.SpectrumValue = s.gameObject.AddComponent<SpectrumValueProcessOrigin>();
        s.FadingSpectrum = new float[0];
        var l = v.LockViewController = Add<SongViewLockController>("Lock", t);
        l.BuyCoinButtonController = Add<SongViewButtonController>("Unlock Coins", l.transform);
        l.CoinButton = l.BuyCoinButtonController.transform;
        l.CoinText = Label("Price", l.CoinButton);
        l.TrialButtonController = Add<SongViewButtonController>("Try", l.transform);
        l.TrialButton = l.TrialButtonController.transform;
        Label("Label", l.TrialButton, "TRY");
        l.LvRequiredController = Add<SongViewButtonController>("Level Unlock", l.transform);
        l.LvUnlock = l.LvRequiredController.transform;
        l.LVText = Label("Level", l.LvUnlock);
        // The ads and purchase buttons start inactive, unlike the coin, trial and level buttons.
        l.AdsButton = Go("Unlock Ads", l.transform, false).transform;
        l.VideoAdsText = Label("Ads", l.AdsButton);
        l.VideoAdsFill = Add<Image>("Fill", l.AdsButton);
        l.PurchaseButton = Go("Purchase", l.transform, false).transform;
        l.PurchaseText = Label("Price", l.PurchaseButton);
        v.anim = v.gameObject.AddComponent<Animator>();
        return v;
    }

    // --- the play of a track: Gameplay, the tutorial lessons and the calibrate demo ---
    static TrackPlayController TrackPlay(string name, Transform parent, string track, CameraFollower follower, bool active = true)
    {
        var tp = Add<TrackPlayController>(name, parent, active);
        var t = tp.transform;
        var level = tp.LevelInitializer = Add<LevelInitializer>("Level", t);
        // With no track name the level gets a destroyed placeholder. Otherwise the track is loaded
        // from Resources and cloned under the level object.
        level.Track = track == null ? None<TrackController>() : UnityEngine.Object.Instantiate(Resources.Load<TrackController>(track), level.transform, false);
        // These links start as deliberately empty references; Gameplay and Tutorial fill in their
        // own controller after this returns.
        tp.Track = None<TrackController>();
        tp.gameplayController = None<GameplayController>();
        tp.tutorialSceneController = None<TutorialSceneController>();
        var fire = tp.FireAndIce = Add<FireAndIceController>("Fire And Ice", t);
        fire.ClapAudio = fire.gameObject.AddComponent<AudioSource>();
        fire.ClapAudio.clip = Resources.Load<AudioClip>("clap");
        fire.FailAnimation = Add<Animator>("Fail Animation", fire.transform);
        // The fail animator is disabled from the start.
        fire.FailAnimation.enabled = false;
        tp.TrackMusicPlayer = Add<TrackMusicPlayer>("Music", t);
        tp.TrackMusicPlayer.BackgroundAudioSource = tp.TrackMusicPlayer.gameObject.AddComponent<AudioSource>();
        tp.StartAudioPlayer = Add<TrackStartAudioPlayController>("Start Audio", t);
        // The start audio player keeps a back reference to the track player that owns it.
        tp.StartAudioPlayer.main = tp;
        tp.GuideCircle = Add<TrackTileGuideCircleController>("Guide Circle", t);
        tp.AutomaticPlayController = Add<FireAndIceAutomaticPlay>("Automatic Play", t);
        tp.cameraFollower = follower;
        // An empty array gives the init-effect list no entries.
        tp.objsInitEffect = new GameObject[0];
        var bg = tp.SpriteBackground = Add<SpriteBackground>("Sprite Background", t);
        bg.sptBg1 = Add<SpriteRenderer>("Background 1", bg.transform);
        bg.sptBg2 = Add<SpriteRenderer>("Background 2", bg.transform);
        bg.sptBg3 = Add<SpriteRenderer>("Background 3", bg.transform);
        bg.pbjMask = Go("Mask", bg.transform);
        bg.imgBackground = Add<Image>("Image", bg.transform);
        return tp;
    }

    // Count-in numbers and the sub-beat number share one count view.
    static void CountView(Transform parent, out StartCountController start, out SubbeatUIViewController subbeat)
    {
        var view = Add<NumberCountViewController>("Count", parent);
        start = Add<StartCountController>("Start Count", view.transform);
        // The count finishes after 0.5; the number and "Dance" templates are built the same way
        // and start inactive.
        start.FinishDuration = 0.5f;
        start.NumberPrefab = CountNumber("Number", start.transform);
        start.DancePrefab = CountNumber("Dance", start.transform);
        subbeat = Add<SubbeatUIViewController>("Subbeat", view.transform);
        subbeat.Number = Label("Number", subbeat.transform);
    }

    static StartCountNumberController CountNumber(string name, Transform parent)
    {
        var n = Add<StartCountNumberController>(name, parent, false);
        n.text = Label("Text", n.transform);
        n.Anim = n.gameObject.AddComponent<Animator>();
        // Builds four children named "1", "2", "3" and "Go", showing "1", "2", "3" and "GO"; all
        // start inactive.
        n.count = Enumerable.Range(1, 4).Select(i => Label(i == 4 ? "Go" : i.ToString(), n.transform, i == 4 ? "GO" : i.ToString()).gameObject).ToArray();
        foreach (var g in n.count) g.SetActive(false);
        return n;
    }

    static void Spectrums(Transform ui, out ScoreLiveSpectrumController score, out SpectrumLiveController live, out BoundaryLiveSpectrumController boundary, SpectrumValueProcess process)
    {
        score = Add<ScoreLiveSpectrumController>("Score Spectrum", ui);
        score.ValueCurve = Linear();
        // The tile arrays start empty: no score or boundary tiles are built.
        score.Tiles = new ScoreLiveSpectrumTileController[0];
        score.SpectrumValue = process;
        live = Add<SpectrumLiveController>("Live Spectrum", ui);
        // The live spectrum gets four bar images, "Bar 1" to "Bar 4".
        live.View.Bars = Many<Image>("Bar", live.transform, 4);
        live.Background = live.gameObject.AddComponent<Image>();
        boundary = Rect("Boundary Spectrum", ui).AddComponent<BoundaryLiveSpectrumController>();
        boundary.ValueCurve = Linear();
        boundary.TopTiles = new BoundaryLiveSpectrumTileController[0];
        boundary.BottomTiles = new BoundaryLiveSpectrumTileController[0];
    }

    static SpeedChangeBlinkController Blink(Transform ui)
    {
        var b = Add<SpeedChangeBlinkController>("Blink", ui);
        b.BlinkCurve = Linear();
        // The blink image starts inactive.
        b.image = Add<Image>("Image", b.transform, false);
        return b;
    }

    static PerfectCountViewController PerfectCount(Transform ui)
    {
        var p = Add<PerfectCountViewController>("Perfect", ui);
        p.text = Label("Count", p.transform);
        p.anim = p.gameObject.AddComponent<Animator>();
        return p;
    }

    // --- Gameplay ---
    static void Gameplay()
    {
        var follower = Follower();
        var ui = Canvas();
        var g = Go("Gameplay").AddComponent<GameplayController>();
        g.BackgroundImage = Add<Image>("Background", ui);
        g.SongName = Label("Song Name", ui);
        g.SongRate = Label("Song Rate", ui);
        // Gameplay's player is passed no track name, so its level track is a destroyed
        // placeholder; it sits at the scene root.
        var tp = g.PlayController = TrackPlay("Track Play", null, null, follower);
        // Replaces the empty gameplay link set by TrackPlay with this controller.
        tp.gameplayController = g;
        g.ManualCameraMove = Add<ManualCameraMoveController>("Camera Move", g.transform);
        g.ManualCameraMove.CameraFollower = follower;
        var dance = g.SubDance = Add<SubDanceController>("Sub Dance", ui);
        dance.Distance = 10;
        dance.StartSpeed = 5;
        dance.BeatPrefab = Add<SubDanceBeatController>("Beat", dance.transform);
        dance.BeatPrefab.ColorImages = new[] { Add<SpriteRenderer>("Image", dance.BeatPrefab.transform) };
        dance.JumpPrefab = Add<SubDanceJumpController>("Jump", dance.transform);
        dance.JumpPrefab.ColorImages = new[] { Add<SpriteRenderer>("Image", dance.JumpPrefab.transform) };
        var process = Add<SpectrumValueProcess>("Spectrum Process", g.transform);
        // The spectrum process reads the same audio source the track music player uses.
        process.audioProcessor.audioSource = tp.TrackMusicPlayer.BackgroundAudioSource;
        // Out arguments write straight into the controller's own fields.
        Spectrums(ui, out g.ScoreLiveSpectrum, out g.SpectrumLive, out g.BoundaryLiveSpectrum, process);
        g.SpeedChangeBlink = Blink(ui);
        g.TimeCountView = Rect("Progress", ui).AddComponent<TimeCountController>();
        g.TimeCountView.Bottom = Rect("Bottom", g.TimeCountView.transform).GetComponent<RectTransform>();
        g.TimeCountView.Top = Rect("Top", g.TimeCountView.transform).GetComponent<RectTransform>();
        g.ScoreCount = Add<ScoreCountController>("Score", ui);
        // Seven digit labels, each given its own Animator.
        g.ScoreCount.text = Many<Text>("Digit", g.ScoreCount.transform, 7);
        foreach (var d in g.ScoreCount.text) d.gameObject.AddComponent<Animator>();
        g.PerfectCount = PerfectCount(ui);
        CountView(ui, out g.StartCount, out g.SubbeatCount);
        g.PauseUI = Add<PauseUIController>("Pause", ui, false);
        g.OverLoadView = Add<OverloadController>("Overload", ui, false);
        g.TrialBuyView = Add<TrialBuyController>("Trial Buy", ui, false);
        g.TrialBuyView.UICanvasGroup = g.TrialBuyView.gameObject.AddComponent<CanvasGroup>();
        Label("Message", g.TrialBuyView.transform, "Unlock this song?");
        // Two save-me views, "Save Me 1" and "Save Me 2", both start inactive.
        g.SaveMe = Enumerable.Range(1, 2).Select(i => SaveMe("Save Me " + i, ui)).ToList();
        g.GameOverUI = GameOver(ui, tp);
        g.GameCompleteUI = GameComplete(ui);
        g.CoverAll = Cover(ui);
        g.PopupCanvas = Rect("Popups", Canvas("Popup Canvas", 10)).GetComponent<RectTransform>();
        // Any press and release of button 0 anywhere drive the fire-and-ice flip handlers.
        Tap(ui, g.FlipFireAndIceDown, g.FlipFireAndIceUp);
    }

    static SaveMeController SaveMe(string name, Transform ui)
    {
        var s = Add<SaveMeController>(name, ui, false);
        s.background = s.gameObject.AddComponent<Image>();
        var p = Popup(s, out s.popup);
        Label("Message", p, "Continue for a key?");
        s.CountLine = Add<LineRenderer>("Count Line", p);
        s.Trails = new[] { Go("Trail 1", p).transform, Go("Trail 2", p).transform };
        return s;
    }

    static GameOverController GameOver(Transform ui, TrackPlayController tp)
    {
        var o = Add<GameOverController>("Game Over", ui, false);
        o.Background = o.gameObject.AddComponent<Image>();
        var p = Popup(o, out o.popup);
        Label("Title", p, "GAME OVER");
        o.ScoreText = Label("Score", p);
        o.EXPText = Label("EXP", p);
        o.AlbumIcon = Add<Image>("Album Icon", p);
        o.CenterSpineAnimation = Add<SkeletonGraphic>("Spine", p);
        // The map scaler is a root object carrying the "scaledown" tag and a link to this scene's
        // track player.
        var map = o.mapScaleDown = Add<ScaleDown>("Map", null);
        map.gameObject.tag = "scaledown";
        map.trackPlayController = tp;
        return o;
    }

    static GameCompleteController GameComplete(Transform ui)
    {
        var c = Add<GameCompleteController>("Game Complete", ui, false);
        c.Background = c.gameObject.AddComponent<Image>();
        var p = Popup(c, out c.popup);
        Label("Title", p, "COMPLETE");
        // The twelve text fields are set by field name through reflection, each label named after
        // its field.
        foreach (var f in new[] { "SongName", "SongRate", "ScoreText", "RankText", "PerfectText", "ComboText", "GreatText", "BadText", "DiamondText", "RewardDiamondText", "EXPText", "txtRank" })
            Set(c, f, Label(f, p));
        c.AlbumIcon = Add<Image>("Album Icon", p);
        c.imgDiamond = Add<Image>("Diamond", p);
        c.SpineAnims = new[] { Add<SkeletonGraphic>("Spine", p) };
        // Fixed display colours, bluish for easy and reddish for hard.
        c.colorEasy = new Color(0.3f, 0.6f, 1f);
        c.colorHard = new Color(1f, 0.3f, 0.3f);
        return c;
    }

    // --- Tutorial: lessons are inactive TrackPlayController templates, each giving its own track ---
    static void Tutorial()
    {
        var follower = Follower();
        var ui = Canvas();
        var c = Go("Tutorial").AddComponent<TutorialSceneController>();
        c.NextLessonDelay = 1;
        c.LessonResetDelay = 1;
        var lessons = Go("Lessons").transform;
        // Three inactive player templates, "Lesson 1" to "Lesson 3", each loading the track
        // "Tutorial 1" to "Tutorial 3".
        c.Lessons = Enumerable.Range(1, 3).Select(i => TrackPlay("Lesson " + i, lessons, "Tutorial " + i, follower, false)).ToArray();
        // Each lesson's tutorial link points back at this controller instead of the empty
        // placeholder.
        foreach (var l in c.Lessons) l.tutorialSceneController = c;
        c.TrackGuideDescription = Enumerable.Range(1, 3).Select(i =>
        {
            var d = Add<TutorialTrackDescriptionViewController>("Description " + i, ui, false);
            d.anim = d.gameObject.AddComponent<Animator>();
            // Text IDs "Lesson1" to "Lesson3" match the description numbering.
            Label("Text", d.transform, "", "Lesson" + i);
            return d;
        }).ToArray();
        c.cameraFollower = follower;
        c.ManualCameraMove = Add<ManualCameraMoveController>("Camera Move", c.transform);
        c.ManualCameraMove.CameraFollower = follower;
        c.SpectrumProcess = Add<SpectrumValueProcess>("Spectrum Process", c.transform);
        Spectrums(ui, out c.ScoreLiveSpectrum, out c.SpectrumLive, out c.BoundaryLiveSpectrum, c.SpectrumProcess);
        c.SpeedChangeBlink = Blink(ui);
        c.PerfectCount = PerfectCount(ui);
        CountView(ui, out c.StartCount, out c.SubbeatCount);
        // The start count is stored in both fields, so the two refer to one object.
        c.startCountController = c.StartCount;
        c.objHandGuide = Go("Hand Guide", ui, false);
        c.StartCount.handGuide = Add<DG.Tweening.DOTweenAnimation>("Hand", c.objHandGuide.transform);
        // The hand tween gets the id "tap".
        c.StartCount.handGuide.id = "tap";
        c.OverLoadView = Add<OverloadController>("Overload", ui, false);
        // Unlike Gameplay, tutorial popups sit under the main canvas rather than a separate higher
        // one.
        c.PopupCanvas = Rect("Popups", ui).GetComponent<RectTransform>();
        var hold = c.HoldGuide = Add<TutorialHoldGuideViewController>("Hold Guide", ui);
        hold.anim = hold.gameObject.AddComponent<Animator>();
        hold.text = Label("Text", hold.transform);
        c.SkipButton = Label("Skip", ui, "", "Skip").transform;
        var congrats = c.CongratulationView = Add<TutorialCongratulationViewController>("Congratulation", ui);
        Label("Text", Popup(congrats, out congrats.popup, false), "", "Congratulation");
        c.CoverAll = Cover(ui);
        Tap(ui, c.FlipFireAndIceDown, c.FlipFireAndIceUp);
    }

    // --- Shop (loaded on top of another scene, whose main camera it uses) ---
    static void Shop()
    {
        // No main camera is made here; the shop has its own camera object and draws its canvas at
        // sorting order 20.
        var ui = Canvas("Shop Canvas", 20);
        var c = Add<ShopController>("Shop", ui);
        c.SceneCamera = Add<Camera>("Shop Camera");
        c.canvases = new[] { ui.GetComponent<Canvas>() };
        c.BackgroundsImage = new[] { Add<Image>("Background", ui) };
        var anim = c.anim = Add<ShopAnimationController>("Animation", ui);
        anim.anim = anim.gameObject.AddComponent<Animator>();
        var tabs = anim.TabsController = Add<ShopTabsController>("Tabs", ui);
        var coins = ShopContent<ShopCoinController>("Coins", tabs.transform);
        // One item per entry of ShopCoinItemList.Items, with ItemID as the zero-based index; keys
        // follow the same pattern.
        coins.Items = Enumerable.Range(0, ShopCoinItemList.Items.Length).Select(i =>
        {
            var it = Add<ShopCoinItemController>("Item " + i, coins.transform);
            it.ItemID = i;
            it.NumberText = Label("Coins", it.transform);
            it.PriceText = Label("Price", it.transform);
            it.SpineAnimation = Add<SkeletonGraphic>("Spine", it.transform);
            it.dOTweenAnimation = it.gameObject.AddComponent<DG.Tweening.DOTweenAnimation>();
            return it;
        }).ToArray();
        var keys = ShopContent<ShopKeyController>("Keys", tabs.transform);
        keys.Items = Enumerable.Range(0, ShopKeyList.Items.Length).Select(i =>
        {
            var it = Add<ShopKeyItemController>("Item " + i, keys.transform);
            it.ItemID = i;
            it.NumberText = Label("Keys", it.transform);
            // The key price label starts with the text "Free".
            it.CoinPriceText = Label("Price", it.transform, "Free");
            it.SpineAnimation = Add<SkeletonGraphic>("Spine", it.transform);
            it.dOTweenAnimation = it.gameObject.AddComponent<DG.Tweening.DOTweenAnimation>();
            return it;
        }).ToArray();
        // Exactly two tabs, coins then keys, each pairing a button with its content.
        tabs.Contents = new[] { TabButton("Coins Tab", tabs.transform, coins), TabButton("Keys Tab", tabs.transform, keys) };
        TopBar(ui);
    }

    static T ShopContent<T>(string name, Transform parent) where T : ShopContentChild
    {
        var c = Add<T>(name, parent);
        c.scrollRect = c.gameObject.AddComponent<ScrollRect>();
        // canvasGroup is assigned by name through reflection rather than as a typed member.
        Set(c, "canvasGroup", c.gameObject.AddComponent<CanvasGroup>());
        return c;
    }

    static ShopTabsController.TabContent TabButton(string name, Transform parent, ShopContentChild content)
    {
        var b = Add<ShopTabButtonController>(name, parent);
        b.Anim = b.gameObject.AddComponent<Animator>();
        b.SpineAnimation = Add<SkeletonGraphic>("Spine", b.transform);
        return new ShopTabsController.TabContent { Button = b, Content = content };
    }

    // --- Setting ---
    static void Setting()
    {
        MainCamera();
        var ui = Canvas();
        var c = Add<SettingController>("Setting", ui);
        Label("Title", ui, "", "Setting");
        c.BackgroundImage = Add<Image>("Background", ui);
        c.AvatarImage = Add<Image>("Avatar", ui);
        c.CalibrateValue = Label("Calibrate Value", ui);
        c.TutorialButtonAnimation = Add<SettingTutorialButtonAnimationController>("Tutorial Button", ui);
        c.CalibrateButtonAnimation = Add<SettingTutorialButtonAnimationController>("Calibrate Button", ui);
        c.CoverAll = Cover(ui);
        c.anim = Add<SettingSceneAnimationController>("Animation", ui);
        Label("Text", Add<LanguageButtonController>("Language", ui).transform, "", "LanguageName");
        var clap = Add<ClapSoundButtonController>("Clap Sound", ui);
        var clapText = Label("Text", clap.transform);
        // Fresh events replace any existing ones, and their listeners write the clap state into
        // the label.
        clap.buttonOn = new UnityEvent();
        clap.buttonOn.AddListener(() => clapText.text = "Clap sound: on");
        clap.buttonOff = new UnityEvent();
        clap.buttonOff.AddListener(() => clapText.text = "Clap sound: off");
        var cache = Add<CacheButtonController>("Cache", ui);
        cache.text = Label("Text", cache.transform);
        var profile = Add<UserProfileViewController>("Profile", ui);
        profile.UserName = Label("Name", profile.transform);
        TopBar(ui);
    }

    // --- Calibrate: the demo track loops under automatic play; taps clap ---
    static void Calibrate()
    {
        var follower = Follower();
        var ui = Canvas();
        var c = Go("Calibrate").AddComponent<NaturallyCalibrateController>();
        // The demo player is an inactive template with the track "Calibrate Demo" and automatic
        // play switched on.
        c.PlayControllerPrefab = TrackPlay("Demo", null, "Calibrate Demo", follower, false);
        c.PlayControllerPrefab.AutomaticPlay = true;
        c.CoverAll = Cover(ui);
        var edit = Add<NatruallyCalibrateHandEdit>("Offset", ui);
        edit.text = Label("Value", edit.transform);
        // Only a press handler is given, so releases do nothing here.
        Tap(ui, c.TapClap);
    }

    // --- Calibrate Tool: the BPM simulation station on the built-in click track ---
    static void CalibrateTool()
    {
        MainCamera();
        Add<BPMSimulationController>("BPM Simulation");
        var s = Add<BPMSimulationStationController>("Station");
        s.Pitch = 1;
        // Pitch 1 and BPM 105, with zero offsets for the music and clap clips loaded from
        // Resources.
        s.BPM = 105;
        s.Music = new BeatNote { Clip = Resources.Load<AudioClip>("unity"), Offset = 0 };
        s.MusicAudioSource = Add<AudioSource>("Music", s.transform);
        s.Clap = new BeatNote { Clip = Resources.Load<AudioClip>("clap"), Offset = 0 };
        s.ClapAudioSource = Add<AudioSource>("Clap", s.transform);
        // The centre object is at the scene root, with its glow renderer and time TextMesh.
        s.Center = Add<BPMSimulationCenterController>("Center");
        s.Center.CenterGlow = s.Center.gameObject.AddComponent<SpriteRenderer>();
        s.Center.time = Add<TextMesh>("Time", s.Center.transform);
        s.Prefab = Add<BPMSimulationTileController>("Tile", s.transform);
        // The tile template gets one sprite renderer child named "Image".
        Add<SpriteRenderer>("Image", s.Prefab.transform);
    }
}
