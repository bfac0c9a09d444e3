using UnityEngine;

namespace GALBENO.IceAndFire
{
    /// <summary>
    /// Count-in clock of a run: BeginGame stamps the begin of play, and the count is complete once
    /// the game has started and BeatStartTime has passed since then, so the first beat is reached.
    /// </summary>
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

        /// <summary>
        /// offset is not needed here: an immortal start calls this after the first beat.
        /// </summary>
        public void StartGame(float offset)
        {
            Started = true;
        }
    }
}
