/*
 * Plays the fire-and-ice track with no input by scheduling a delayed coroutine for each tile hit
 * that is still ahead of the seek position. StartPlay reads the shared controllers from
 * TrackPlayController.i and measures each tile's FootprintTime from the end of the seek tile. It
 * then queues Flip, footprint, pre-subbeat and Clap calls. The hit callbacks call
 * ApplyNextAnimation to begin the tiles ahead and end the one behind. Every delay is worked out
 * once, when StartPlay runs.
 */
using UnityEngine;

public class FireAndIceAutomaticPlay : MonoBehaviour
{
    void Awake()
    {
        
    }

    public void StartPlay()
    {
        // Both controllers are read once here and captured by every queued callback.
        FireAndIceController FireAndIce = TrackPlayController.i.FireAndIce;
        TrackController Track = TrackPlayController.i.Track;
        float startProcessTime = FireAndIce.StartCountController.BeatStartTime;

        // The loop starts at 1, so tile 0 is never scheduled.
        for (int i = 1; i < Track.Tiles.Length; i++)
        {

            // This is the time left from the end of the seek tile to this tile's footprint, plus
            // BeatStartTime. For example, start 2, footprint 10, seek footprint 7 and duration 1
            // give 2 + 10 - 8 = 4.
            float hitDelay = startProcessTime + Track.Tiles[i].FootprintTime - (Track.Tiles[Track.Seek].FootprintTime + Track.Tiles[Track.Seek].TileDuration);
            // A negative delay means the tile lies before the seek point, and it is skipped.
            if (hitDelay >= 0)
            {
                if (Track.Tiles[i].PreSubbeat > 0)
                {
                    // Sub-beats run from the tile's BeginTime up to its FootprintTime. With
                    // FootprintTime 10, BeginTime 9 and hitDelay 4, firstSubbeatDelay is 3.
                    float firstSubbeatDelay = hitDelay - (Track.Tiles[i].FootprintTime - Track.Tiles[i].BeginTime);
                    for (int j = 0; j < Track.Tiles[i].PreSubbeat; j++)
                    {
                        // Delays are spaced evenly from firstSubbeatDelay to hitDelay. With
                        // PreSubbeat 3, they are 3, 3.5 and 4, so the last one lands on the hit; a
                        // single one is the hit.
                        float delayTime = Mathf.Lerp(firstSubbeatDelay, hitDelay, Track.Tiles[i].PreSubbeat > 1 ? (float)j / ((float)Track.Tiles[i].PreSubbeat - 1) : 1);
                        // The last sub-beat is tested before the first. With PreSubbeat 1, the
                        // single callback takes this branch and Flip is not called for that tile.
                        if (j == Track.Tiles[i].PreSubbeat - 1)
                        {
                            StartCoroutine(FuncGO.delayCoroutine(() =>
                            {
                                FireAndIce.Tile.ActivePreSubbeat(true);
                                FireAndIce.Tile.TileFootPrint();
                                ApplyNextAnimation(FireAndIce, Track);
                                FireAndIce.Clap();
                            }, delayTime));
                        }
                        else if (j == 0)
                        {
                            // The first of two or more sub-beats is the one that flips and turns
                            // the pre-subbeat off.
                            StartCoroutine(FuncGO.delayCoroutine(() =>
                            {
                                FireAndIce.Flip();
                                FireAndIce.Tile.ActivePreSubbeat(false);

                                FireAndIce.Clap();
                            }, delayTime));
                        }
                        else
                        {
                            StartCoroutine(FuncGO.delayCoroutine(() =>
                            {
                                FireAndIce.Tile.ActivePreSubbeat(true);
                                FireAndIce.Clap();
                            }, delayTime));
                        }

                    }
                }
                else
                {
                    // With no sub-beats, the whole hit runs in one callback at hitDelay, and
                    // TileFootPrint is called both before and after Flip.
                    StartCoroutine(FuncGO.delayCoroutine(() =>
                    {
                        FireAndIce.Tile.TileFootPrint();
                        FireAndIce.Flip();
                        FireAndIce.Tile.TileFootPrint();
                        ApplyNextAnimation(FireAndIce, Track);
                        FireAndIce.Clap();
                    }, hitDelay));

                }

            }
        }

    }
    /// <summary>
    /// Begins and prepares getTile(1). It runs TileInitBegin on the next BeginTile + InitTile tiles
    /// after that one and TileBegin on the first BeginTile of them, skipping indices past the end.
    /// For example, next index 5, BeginTile 2 and InitTile 3 give init on 6–10 and begin on 6–7.
    /// </summary>
    private void ApplyNextAnimation(FireAndIceController FireAndIce, TrackController Track)
    {
        TileController next = FireAndIce.Tile.getTile(1);
        TileController pre;
        if (next != null)
        {
            next.TileBegin(true);
            next.TilePrepair();
            for (int i = next.Index + 1; i < next.Index + 1 + Track.BeginTile + Track.InitTile; i++)
            {
                if (i < Track.Tiles.Length)
                {
                    Track.Tiles[i].TileInitBegin(true);
                }
            }
            for (int i = next.Index + 1; i < next.Index + 1 + Track.BeginTile; i++)
            {
                if (i < Track.Tiles.Length)
                {
                    Track.Tiles[i].TileBegin(true);
                }
            }
        }
        // getTile(-1) is ended even when no next tile exists.
        pre = FireAndIce.Tile.getTile(-1);
        if(pre != null)
        {
            pre.TileEnd();
        }
    }
}
