using UnityEngine;

namespace GALBENO.IceAndFire
{
    // Count-in clock of a run: BeginGame stamps the begin of play, and the count is complete once
    // the game has started and BeatStartTime has passed since then, so the first beat is reached.
    public class StartCountController
    {
        public float BeatStartTime;
        float BeginTime;
        bool Started;

        public bool StartCountComplete
        {
            get { return Started && Time.time >= BeginTime + BeatStartTime; }
        }

        public void BeginGame()
        {
            BeginTime = Time.time;
        }

        // offset is not needed here: an immortal start calls this after the first beat.
        public void StartGame(float offset)
        {
            Started = true;
        }
    }
}
