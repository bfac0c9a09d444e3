using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The pair of balls: one on the pivot Tile, the other orbiting it at the tile's TorqueSpeed.
/// RotateAngle is the signed angle from the next tile's contact point to the orbiting ball: it
/// moves by TorqueSpeed each second and is 0 at the next tile's BeginTime, so the track time is
/// Tile.EndTime + RotateAngle / TorqueSpeed.
/// </summary>
public class FireAndIceController : MonoBehaviour
{
    public Transform Fire;
    public Transform Ice;
    public AudioSource ClapAudio;
    public Behaviour FailAnimation;
    public AnimationCurve TorqueSwitchCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    /// <summary>
    /// The count-in lasts CountFrom beats of the seek tile.
    /// </summary>
    public int CountFrom = 5;
    /// <summary>
    /// How long before the tile ahead of a jump the tutorial pauses for its hold guide.
    /// </summary>
    public float CountTime = 0.05f;
    const float PrepairDuration = 0.5f;
    public UnityEvent onFinishTrack = new UnityEvent();

    [NonSerialized] public bool isClap = true;
    [NonSerialized] public bool Flipable = true;
    [NonSerialized] public bool IceCenter;
    [NonSerialized] public float RotateAngle;
    [NonSerialized] public float TorqueRadius;
    [NonSerialized] public GALBENO.IceAndFire.StartCountController StartCountController = new GALBENO.IceAndFire.StartCountController();

    public TileController Tile { get; set; }
    public float TorqueSpeed { get { return Tile.TorqueSpeed; } }
    public float CountPeriod { get { return Tile.HalfCycleDuration; } }

    Vector3 Center;
    float ContactDirection;
    bool Rotating;
    bool HoldingClock;
    TweenAction SwitchAction;

    /// <summary>
    /// Places the pair on Tile with the first beat BeatStartTime after BeginPlay. The game clock
    /// stands still from here until BeginPlay restarts it, so the sub-dance strip, whose clock
    /// starts when the track is initialized, counts from BeginPlay as FireAndIceAutomaticPlay does.
    /// </summary>
    public void Init()
    {
        StartCountController = new GALBENO.IceAndFire.StartCountController();
        StartCountController.BeatStartTime = CountFrom * CountPeriod;
        float trackTime = Tile.FootprintTime + Tile.TileDuration - StartCountController.BeatStartTime;
        RotateAngle = TorqueSpeed * (trackTime - Tile.EndTime);
        TorqueRadius = SetPivot();
        UpdateView();
        Time.timeScale = 0;
        HoldingClock = true;
    }

    public void StartRotate()
    {
        Rotating = true;
        HoldingClock = false;
    }

    /// <summary>
    /// A play left before BeginPlay does not leave the clock held.
    /// </summary>
    void OnDestroy()
    {
        if (HoldingClock)
            Time.timeScale = 1;
    }

    void Update()
    {
        if (!Rotating)
            return;
        RotateAngle += TorqueSpeed * Time.deltaTime;
        UpdateView();
    }

    /// <summary>
    /// Sets the centre on Tile and the contact direction toward the next tile; returns the
    /// distance to it (the current radius on the last tile).
    /// </summary>
    float SetPivot()
    {
        Center = Tile.transform.position;
        TileController next = Tile.getTile(1);
        if (next == null)
            return TorqueRadius;
        Vector3 toNext = next.transform.position - Center;
        ContactDirection = Mathf.Atan2(toNext.y, toNext.x) * Mathf.Rad2Deg;
        return toNext.magnitude;
    }

    void UpdateView()
    {
        Transform center = IceCenter ? Ice : Fire;
        Transform rotate = IceCenter ? Fire : Ice;
        center.position = Center;
        rotate.position = Center + Quaternion.Euler(0, 0, ContactDirection + RotateAngle) * new Vector3(TorqueRadius, 0, 0);
    }

    public bool Flip()
    {
        bool isPerfect = false;
        return Flip(ref isPerfect);
    }

    /// <summary>
    /// A tap: within the next tile's contact angle the orbiting ball lands on it, the hit is
    /// scored and the next tile becomes the pivot, keeping the clock; otherwise nothing moves.
    /// </summary>
    public bool Flip(ref bool isPerfect)
    {
        TileController next = Tile.getTile(1);
        float miss = Mathf.Abs(RotateAngle);
        if (!Flipable || next == null || miss > next.ContactAngleRange)
            return false;

        isPerfect = miss <= next.ContactPerfectAngle;
        next.main.AddScore(isPerfect ? ScoreCountController.ScoreType.Perfect : miss <= next.ContactGreatAngle ? ScoreCountController.ScoreType.Great : ScoreCountController.ScoreType.Normal);

        float late = RotateAngle / TorqueSpeed;
        Tile = next;
        IceCenter = !IceCenter;
        RotateAngle = TorqueSpeed * (late - Tile.TileDuration);

        // The radius moves to the distance of the following tile by the next contact (jumps).
        if (SwitchAction != null)
            Destroy(SwitchAction);
        SwitchAction = TweenAction.addTweenAction(gameObject, (float value) => TorqueRadius = value, new Vector2(TorqueRadius, SetPivot()), Mathf.Abs(RotateAngle / TorqueSpeed), TorqueSwitchCurve);
        UpdateView();

        if (Tile.getTile(1) == null)
            onFinishTrack.Invoke();
        return true;
    }

    /// <summary>
    /// Ends the tile at offset from tile, if there is one.
    /// </summary>
    public void SetEnd(TileController tile, int offset)
    {
        TileController end = tile.getTile(offset);
        if (end != null)
            end.TileEnd();
    }

    public void Clap()
    {
        if (isClap)
            PlayClapSound();
    }

    public void PlayClapSound()
    {
        ClapAudio.PlayOneShot(ClapAudio.clip);
    }

    public void Show(bool show)
    {
        Fire.gameObject.SetActive(show);
        Ice.gameObject.SetActive(show);
    }

    public void SetCenterHeartBeat(Vector3 position)
    {
        Center = position;
    }

    /// <summary>
    /// The balls grow in over PrepairDuration of real time (the clock is held), then onDone runs.
    /// </summary>
    public IEnumerator PrepairPlay(Action onDone)
    {
        Vector3 fireScale = Fire.localScale;
        Vector3 iceScale = Ice.localScale;
        TweenAction.addTweenAction(gameObject, (float value) =>
        {
            Fire.localScale = fireScale * value;
            Ice.localScale = iceScale * value;
        }, new Vector2(0, 1), PrepairDuration).ignoreTimeScale(true).action(0);
        yield return new WaitForSecondsRealtime(PrepairDuration);
        onDone();
    }
}
