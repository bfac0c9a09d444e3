/*
 * Scrolls the dance lane. Init builds TrackDanceData and creates one Note per beat: a beat view
 * for zero-length beats and a jump view otherwise. It also wires each beat's events to its view
 * and queues every non-unit speed scale. Each Update moves every note's Position toward and past
 * zero by Speed times the frame time, applying a queued speed change part-way through the frame,
 * and then repositions the views.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public class SubDanceController : MonoBehaviour
{
    [NonSerialized]
    public List<Note> notes = new List<Note>();
    [NonSerialized]
    public List<SpeedChange> speedChanges = new List<SpeedChange>();
    public float Distance;
    public float LeftOverDistance;
    public float StartSpeed;
    public SubDanceCueController Cue;
    public SubDanceBeatController BeatPrefab;
    public SubDanceJumpController JumpPrefab;
    TrackDanceData BeatData;
    float Speed;
    /// <summary>
    /// Seconds accumulated since Init, compared against each SpeedChangeTime.
    /// </summary>
    float time;
    void Start()
    { 
    }

    public void Init(TrackController track, FireAndIceController FireAndIce) 
    {
        // The prefabs are scene objects, so they are hidden. Their clones start inactive and are
        // switched on by Note.UpdatePosition.
        BeatPrefab.gameObject.SetActive(false);
        JumpPrefab.gameObject.SetActive(false);
        TrackDanceData danceData = new TrackDanceData(track, FireAndIce, StartSpeed);
        for(int i = 0; i < danceData.Beats.Count; i++)
        {
            if (danceData.Beats[i].SpeedScale != 1)
            {
                // The change is keyed by the beat's time, in seconds, not by its scaled position.
                speedChanges.Add(new SpeedChange() { SpeedChangeTime = danceData.Beats[i].Time, SpeedScale = danceData.Beats[i].SpeedScale });
            }
        }
        notes =  danceData.Beats.Select((TrackDanceData.Beat note) =>{
            Note NewNote = new Note();
            NewNote.Info = note;
            // Length comes from Duration, so sub-beats and tap beats (Duration 0) get a beat view
            // and only jump beats get a jump view.
            if (note.Length == 0)
            {
                NewNote.Beat = Instantiate(BeatPrefab, transform, false);
                NewNote.Beat.Init(note.color);
                // Handlers are added with +=; the beat's default empty actions keep invoking safe
                // even when nothing else subscribes.
                note.OnFootPrinted += () => NewNote.Beat.FootPrinted();
            }
            else
            {
                NewNote.Jump = Instantiate(JumpPrefab, transform, false);
                NewNote.Jump.Init(note.color);
                note.AnimatePreFootprint += () => NewNote.Jump.AnimatePreFootprint(note.Duration);
                note.OnFootPrinted += () => NewNote.Jump.FootPrinted();

            }

            NewNote.Position = note.Position;
            NewNote.Length = note.Length;
            return NewNote;
        }).ToList();
        for (int i = 0; i < notes.Count; i++)
        {
            // The initial placement also activates every view.
            notes[i].UpdatePosition();
        }
        BeatData = danceData;
        Speed = StartSpeed;
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        // At most one speed change is used per frame, the first in the queue once its time is reached;
        // one already passed (two in a frame, or a long frame) is applied at once.
        if (speedChanges.Count > 0 && speedChanges[0].SpeedChangeTime <= time + deltaTime)
        {
            var speedChange = speedChanges[0];
            speedChanges.RemoveAt(0);
            // The change time is converted to an offset within this frame and clamped at 0. With
            // Speed 10, deltaTime 0.1 and a change 0.04 into the frame at scale 2, notes move 0.4
            // and then 20*0.06=1.2, 1.6 in total.
            UpdatePosition(deltaTime, Mathf.Max(0, speedChange.SpeedChangeTime - time), speedChange.SpeedScale);
        }
        else
        {
            UpdatePosition(deltaTime,0,1);
        }
        // time advances after the move, so the comparison above uses the time at the start of the
        // frame.
        time += deltaTime; 
        for (int i = 0; i < notes.Count; i++)
        {
            notes[i].UpdatePosition();
        }
    }

    public class SpeedChange
    {
        public float SpeedChangeTime;
        public float SpeedScale;
    }

    void UpdatePosition(float deltaTime, float SpeedChangeTime, float SpeedScale)
    {
        // Speed scales multiply, so changes add up: 2 then 0.5 brings it back to StartSpeed. The notes
        // move at the old speed up to the change and at the new one for the rest of the frame.
        if (SpeedScale != 1)
        {
            UpdatePosition(Speed * SpeedChangeTime);
            Speed *= SpeedScale;
            UpdatePosition(Speed * (deltaTime - SpeedChangeTime));
        }
        else
        {
            float distance = Speed * deltaTime;
            UpdatePosition(distance);
        }
    }
    void UpdatePosition(float distance)
    {
        for (int i = 0; i < notes.Count; i++)
        {
            notes[i].Position -= distance;
        }
    }

    public class Note
    {
        public TrackDanceData.Beat Info;
        public SubDanceBeatController Beat;
        public SubDanceJumpController Jump;
        public float Position;
        public float Length;
        public enum Status
        {
            Potential,
            Active,
            Expired
        }

        public void UpdatePosition()
        {
            if (Beat != null)
            {
                Beat.gameObject.SetActive(true);
                // A negative StartSpeed flips placement to positive x.
                Beat.SetPosition(Position, Beat.main.StartSpeed >= 0);
            }
            else
            {
                Jump.gameObject.SetActive(true);
                Jump.SetPosition(Position, Length, Jump.main.StartSpeed >= 0);
            }
        }
        public bool isShow()
        {
            if (Beat != null)
            {
                return Beat.isShow(Position);
            }
            else
            {
                return Jump.isShow(Position);
            }
        }

    }
}
