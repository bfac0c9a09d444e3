/*
 * Holds the fixed table of user levels, the persisted total experience, and the lookup from
 * experience to level. The table is built on first access. Each level's cumulative range is
 * derived from the per-level EXP values, and each Index is set before level 0's reward is marked
 * as received. GetLevel finds the level whose half-open range holds a total, and falls back to the
 * last level.
 */
using UnityEngine;

public static class UserLevelList{
	/// <summary>
	/// One row of the level table. Index, ToNextEXP, TotalStartEXP and TotalEndEXP are filled by
	/// the Levels getter, not by the initializers.
	/// </summary>
	public class Level
	{
		public int Index;
		/// <summary>
		/// Experience needed to reach this level from the previous one; level 0 has 0.
		/// </summary>
		public int EXP;
		public int ToNextEXP;
		public long TotalStartEXP;
		public long TotalEndEXP;
		public int Diamond;
        public int Key;
		public string[] songs;

		GameBooleanPreference _RewardReceived;
        /// <summary>
        /// Created lazily with key "ULR"+Index, so Index must already be set at first access. The
        /// Levels getter assigns it before it touches this property.
        /// </summary>
        public GameBooleanPreference RewardReceived
        {
            get
            {
                if(_RewardReceived == null)
                {
                    _RewardReceived = new GameBooleanPreference("ULR"+Index, false);
                }
                return _RewardReceived;
            }
        }

	}


	/// <summary>
	/// Persisted total experience under key "EXP", starting at 0; GetLevel maps it to a level.
	/// </summary>
	public static GameLongPreference EXP = new GameLongPreference("EXP", 0);

	private static Level[] _Levels = null;
    /// <summary>
    /// Built once on first access and cached for the rest of the run.
    /// </summary>
    public static Level[] Levels
    {
        get
        {
            if(_Levels == null)
            {
                _Levels = new Level[]
                {
                    new Level
                    {
                        // Level 0 needs no experience, so its range starts at total 0; rows with
                        // an empty songs array unlock nothing.
                        EXP=0,
                        Diamond=0,
                        Key=0,
                        songs=new string []{"unity","worthatry"}

                    },
                    new Level
                    {
                        EXP=300,
                        Diamond=300,
                        Key=5,
                        songs=new string []{"tokyotakedown","memories"}

                    },
                    new Level
                    {
                        EXP=375,
                        Diamond=500,
                        Key=5,
                        songs=new string []{"bassknight","chillsax"}

                    },
                    new Level
                    {
                        EXP=445,
                        Diamond=500,
                        Key=5,
                        songs=new string []{"memoryofsummer"}

                    },
                    new Level
                    {
                        EXP=512,
                        Diamond=1000,
                        Key=10,
                        songs=new string []{"surge"}

                    },
                    new Level
                    {
                        EXP=576,
                        Diamond=500,
                        Key=5,
                        songs=new string[0]{},

                    },
                    new Level
                    {
                        EXP=638,
                        Diamond=750,
                        Key=5,
                        songs=new string []{"moveon"}
                    },
                    new Level
                    {
                        EXP=698,
                        Diamond=750,
                        Key=5,
                        songs=new string []{"infinitecosmos"}

                    },
                    new Level
                    {
                        EXP=756,
                        Diamond=1000,
                        Key=5,
                        songs=new string[0]{},

                    },
                    new Level
                    {
                        EXP=812,
                        Diamond=1500,
                        Key=10,
                        songs=new string []{"hopup"}

                    },
                    new Level
                    {
                        EXP=868,
                        Diamond=750,
                        Key=5,
                        songs=new string []{"kombat"}

                    },
                    new Level
                    {
                        EXP=922,
                        Diamond=1000,
                        Key=5,
                        songs=new string[0]{},

                    },
                    new Level
                    {
                        EXP=975,
                        Diamond=1000,
                        Key=5,
                        songs=new string []{"echo"}

                    },
                    new Level
                    {
                        EXP=1028,
                        Diamond=1500,
                        Key=5,
                        songs=new string[0]{},

                    },
                    new Level
                    {
                        EXP=1079,
                        Diamond=2000,
                        Key=10,
                        songs=new string []{"funkyouup"}

                    },
                    new Level
                    {
                        EXP=1113,
                        Diamond=750,
                        Key=5,
                        songs=new string[0]{},

                    },
                    new Level
                    {
                        EXP=1162,
                        Diamond=1000,
                        Key=5,
                        songs=new string[0]{},

                    },
                    new Level
                    {
                        EXP=1210,
                        Diamond=1000,
                        Key=5,
                        songs=new string []{"zaphkiel"}

                    },
                    new Level
                    {
                        EXP=1258,
                        Diamond=1500,
                        Key=5,
                        songs=new string[0]{},

                    },
                    new Level
                    {
                        EXP=1305,
                        Diamond=2000,
                        Key=10,
                        songs=new string []{"dragonstrike"}

                    },
                    new Level
                    {
                        EXP=1352,
                        Diamond=1000,
                        Key=5,
                        songs=new string[0]{},

                    },
                    new Level
                    {
                        EXP=1398,
                        Diamond=1500,
                        Key=5,
                        songs=new string []{"smash"}

                    },
                    new Level
                    {
                        EXP=1443,
                        Diamond=2000,
                        Key=5,
                        songs=new string[0]{},

                    },
                    new Level
                    {
                        EXP=1488,
                        Diamond=2000,
                        Key=5,
                        songs=new string[0]{},

                    },
                    new Level
                    {
                        EXP=1533,
                        Diamond=2500,
                        Key=10,
                        songs=new string []{"firewall"}

                    },
                };
                // Running sum of per-level EXP, which gives each level's cumulative start.
                long total =0;
                for (int i = 0; i < _Levels.Length; i++)
                {
                    _Levels[i].Index = i;
                    total += _Levels[i].EXP;
                    // A level's start includes its own EXP: level 0 starts at 0, level 1 at 300,
                    // level 2 at 675.
                    _Levels[i].TotalStartEXP = total;
                    if (i < _Levels.Length - 1)
                    {
                        // The end is the start plus the next level's EXP, so level 1 covers [300,
                        // 675) and level 2 covers [675, 1120).
                        _Levels[i].TotalEndEXP = _Levels[i].TotalStartEXP + _Levels[i + 1].EXP;
                        _Levels[i].ToNextEXP = _Levels[i + 1].EXP;
                    }
                    else
                    {

                        // The last level's end equals its start, so its range is empty and a total
                        // of 23246 or more reaches it only through GetLevel's fallback; ToNextEXP
                        // 0 marks it as the maximum.
                        _Levels[i].TotalEndEXP = _Levels[i].TotalStartEXP;
                        _Levels[i].ToNextEXP = 0;
                    }
                }
                // Level 0 is marked as received, so ShowPopup never grants it or shows a popup for
                // it.
                _Levels[0].RewardReceived.value = true;
            }
            return _Levels;
        }
    }

	public static Level GetLevel(){
		return GetLevel(EXP.value);
	}

	/// <summary>
	/// Linear search over half-open ranges [TotalStartEXP, TotalEndEXP). For example, 675 falls in
	/// level 2, not level 1.
	/// </summary>
	public static Level GetLevel(long EXP){
        for (int i = 0; i < Levels.Length; i++)
        {
			if (EXP >= Levels [i].TotalStartEXP && EXP < Levels[i].TotalEndEXP) {
				return Levels [i];
			}
		}
		// Any total that matches no range, such as one at or beyond the last level's start,
		// returns the last level.
		return Levels[Levels.Length-1];
	}


}
