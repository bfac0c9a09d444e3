/*
 * Static reward formulas turn play results into experience and diamonds as weighted sums rounded
 * to the nearest integer, alongside fixed first-play amounts.
 */
using UnityEngine;

public static class FuncUserLevel {
	public static int FirstPlayEXP = 50;
	public static int FirstPlayDiamond = 100;



	public static int GetEXP(float length, float perfect, float combo) {
		return Mathf.RoundToInt (length * 150 + perfect*25 + combo*75);
	}

	public static int GetRewardDiamond(float perfect, float combo) {
		return Mathf.RoundToInt (perfect * 100 + combo*50);
	}

}
