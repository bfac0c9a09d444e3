/*
 * Turns the track's tiles into timed dance beats and wires each beat's callbacks to tile events.
 * Each tile yields either several evenly spread sub-beats, a jump spanning from the previous
 * footprint, or a single tap beat. Times are measured from the end of the seek tile and shifted by
 * the countdown's BeatStartTime. UpdateDistanceData then converts times to positions at StartSpeed
 * and stretches everything after each speed change. SubDanceController reads Beats and subscribes
 * views to the actions.
 */
using System.Collections.Generic;
using UnityEngine;
using GALBENO.IceAndFire;
using System.Linq;
using System;

public class TrackDanceData{
    public List<Beat> Beats = new List<Beat>();

    public TrackDanceData(TrackController Track,FireAndIceController FireAndIce,float StartSpeed)
    {
        float StartTime = FireAndIce.StartCountController.BeatStartTime;
        // Tile 0 never produces a beat, and i-1 below is always valid.
        for(int i = 1; i < Track.Tiles.Length; i++)
        {
            var Position = StartTime + Track.Tiles[i].FootprintTime - ((Track.Tiles[Track.Seek].FootprintTime + Track.Tiles[Track.Seek].TileDuration));
            // Only the footprint time is tested. Earlier sub-beats of the same tile can still get
            // negative times.
            if (Position >= 0)
            {
                if (Track.Tiles[i].PreSubbeat > 0)
                {
                    // With PreSubbeat 3, Position 2 and a footprint 1 after BeginTime, the
                    // sub-beats land at 1, 1.5 and 2.
                    float minTime = Position - (Track.Tiles[i].FootprintTime - Track.Tiles[i].BeginTime);
                    for (int preSubbeatIndex = 0;preSubbeatIndex<Track.Tiles[i].PreSubbeat;preSubbeatIndex++)
                    {
                        TileController tile = Track.Tiles[i];
                        // Sub-beats are spread evenly from BeginTime to the footprint; a single
                        // one is the last, on the footprint.
                        float presubbeatTime = Mathf.Lerp(minTime, Position, Track.Tiles[i].PreSubbeat > 1 ? ((float)(preSubbeatIndex)/(Track.Tiles[i].PreSubbeat-1)) : 1);
                        Beat beat = new Beat()
                        {
                            Time = presubbeatTime,
                            Duration = 0,
                            SpeedScale = Track.Tiles[i].SpeedScale,
                            color = TileSprite.GetFootPrintColor(Track.Tiles[i].SpriteType)
                        };
                        Beats.Add(beat);
                        // The loop variable is shared by all iterations, so it and the tile are
                        // copied for the closure.
                        int beatIndex = preSubbeatIndex;
                        if (preSubbeatIndex != tile.PreSubbeat - 1)
                        {
                            tile.Event.OnSubbeat.AddListener((index) => {
                                // Sub-beat events count down. With 3 sub-beats, the first fires on
                                // OnSubbeat(2), the second on OnSubbeat(1) and the last on
                                // OnFootPrint.
                                if (index == tile.PreSubbeat - beatIndex-1) { 
                                    beat.OnFootPrinted();
                                }
                            });
                        }else{
                            Track.Tiles[i].Event.OnFootPrint.AddListener(()=> beat.OnFootPrinted());
                        }
                    }

                    // A tile with sub-beats yields only those beats.
                    continue;
                }
                if (!Track.Tiles[i].TouchDown&&i-1>=0)
                {
                    var lastPosition = StartTime + Track.Tiles[i-1].FootprintTime - ((Track.Tiles[Track.Seek].FootprintTime + Track.Tiles[Track.Seek].TileDuration));
                    // A tile with TouchDown false becomes a jump from the previous footprint to
                    // this one, coloured by the previous tile's sprite.
                    Beat beat = new Beat()
                    {
                        Time = Position,
                        Duration = Position - lastPosition,
                        SpeedScale = Track.Tiles[i].SpeedScale,
                        color = TileSprite.GetFootPrintColor(Track.Tiles[i-1].SpriteType)
                    };
                    Beats.Add(beat);
                    Track.Tiles[i].Event.OnPrepair.AddListener(()=> beat.AnimatePreFootprint());
                    Track.Tiles[i].Event.OnFootPrint.AddListener(() => beat.OnFootPrinted());
                }
                else
                {
                    Beat beat = new Beat()
                    {
                        Time = Position,
                        SpeedScale = Track.Tiles[i].SpeedScale,
                        color = TileSprite.GetFootPrintColor(Track.Tiles[i].SpriteType)
                    };
                    Beats.Add(beat);
                    Track.Tiles[i].Event.OnFootPrint.AddListener(() => beat.OnFootPrinted());
                }
            }
        }
        UpdateDistanceData(StartSpeed);
    }

    void UpdateDistanceData(float StartSpeed)
    {
        float Speed = StartSpeed;
        for (int i = 0; i < Beats.Count; i++)
        {
            // Positions start as plain Time*StartSpeed before any speed change is applied.
            Beats[i].Position = Beats[i].Time * Speed;
            Beats[i].Length = Beats[i].Duration * Speed;
        }
        float TotalScale = 1;
        for (int i = 0; i < Beats.Count; i++)
        {
            if (Beats[i].SpeedScale != 1)
            {
                TotalScale *= Beats[i].SpeedScale;
                if (i + 1 < Beats.Count)
                {
                    Beats[i+1].Length *= Beats[i].SpeedScale;
                }
                for(int j = (i+1); j < Beats.Count; j++)
                {
                    // Everything after beat i is stretched away from it by its scale. Later
                    // changes work on positions that are already stretched, so scales compound.
                    // Example: with StartSpeed 10 and times 1, 2, 3, a scale of 2 on the first
                    // beat moves the others from 20 and 30 to 30 and 50.
                    Beats[j].Position = Beats[i].Position + (Beats[j].Position - Beats[i].Position) * Beats[i].SpeedScale;
                    if(j+1<Beats.Count)
                    {
                        // Together with the line above the loop, this scales each later beat's
                        // Length exactly once per change.
                        Beats[j + 1].Length *= Beats[i].SpeedScale;
                    }
                }
            }
        }
    }
    public class Beat
    {
        public float Time;//time to footprint
        public float Duration;//duration for prefootprint
        public float Position;//=Time*Speed;
        public float Length;//=Duration*Speed;
        public Color color;
        public float SpeedScale = 1;
        /// <summary>
        /// Both actions start as empty delegates, so they can be invoked before any view
        /// subscribes.
        /// </summary>
        public Action AnimatePreFootprint = () => { };
        public Action OnFootPrinted = () => { };
    }
}
