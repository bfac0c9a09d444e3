/*
 * Computes and displays the rhythm score. FuncScore gives each hit an accuracy weight Si and a
 * combo weight Ci and turns them into points for a track of N scored notes. ScoreCountController
 * adds one Value per hit, keeps the hit and combo counts, and writes the rounded score digit by
 * digit into its text slots. Init can seed a run from InitScoresValue before any hits are added.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;

public static class FuncScore
{
	public class Value
	{
		public float Si;
		public float Ci;
		public ScoreCountController.ScoreType type;
	}

	public static float PerfectSi = 1, GreatSi = 0.7f, BadSi = 0.5f;
	static string ScorePrefix0 = "000000", ScorePrefix1 = "00000", ScorePrefix2 = "0000", ScorePrefix3 = "000", ScorePrefix4 = "00", ScorePrefix5 = "0";

	public static double Calculate(Value[] values, int N)
	{
		double total = 0;
		for (int i = 0; i < values.Length; i++)
		{
			total += GetValue(values[i], N);
		}
		return total;
	}

	public static double GetValue(Value value, int N)
	{
		// For a run of N perfect hits, the Si terms total 750000 and the Ci terms 0 through N-1
		// total N(N-1)/2, which gives 250000. An all-perfect run therefore scores 1000000. N must
		// be above 1, or the combo term divides by zero.
		return 750000 / (double)N * value.Si + 500000 / (N * (N - 1d)) * value.Ci;
	}

	/// <summary>
	/// Pads to six digits. For example, 42 becomes "0000" + "42" = "000042". Scores of 100000 and
	/// above are not padded, so 1000000 has seven digits.
	/// </summary>
	public static string ScoreToString(int score)
	{
		if (score <= 0)
			return ScorePrefix0;
		else if (score < 10)
			return ScorePrefix1 + score;
		else if (score < 100)
			return ScorePrefix2 + score;
		else if (score < 1000)
			return ScorePrefix3 + score;
		else if (score < 10000)
			return ScorePrefix4 + score;
		else if (score < 100000)
			return ScorePrefix5 + score;
		else
			return score.ToString();
	}
}

public class ScoreCountController : MonoBehaviour
{
	public enum ScoreType
	{
		Normal, Perfect, Great
	}

	public Text[] text;
	public Animator[] Anims;

	[System.NonSerialized]
	public List<FuncScore.Value> ScoresValue = new List<FuncScore.Value>();
	[System.NonSerialized]
	public double Score;
	[System.NonSerialized]
	public int Perfect, Great, Bad, BestCombo;

	public static List<FuncScore.Value> InitScoresValue = null;
	int ComboCount;
	[System.NonSerialized]
	public int CurrentIndex;

	private void Awake()
	{
		UpdateScoreView();
		Anims = GetComponentsInChildren<Animator>(true);
	}

	public void Init()
	{
		if (InitScoresValue != null)
		{
			int N = TrackPlayController.i.Track.ScoreParameterCount;
			// CurrentIndex always points at the last entry in ScoresValue, and AddScore advances
			// it before appending.
			CurrentIndex = InitScoresValue.Count - 1;
			ScoresValue.AddRange(InitScoresValue);
			// The stored entries keep their own Ci, so the seeded score equals what AddScore
			// produced for them.
			Score = FuncScore.Calculate(InitScoresValue.ToArray(), N);
			for (int i = 0; i < InitScoresValue.Count; i++)
			{
				if (InitScoresValue[i].type == ScoreType.Perfect)
					Perfect++;
				else if (InitScoresValue[i].type == ScoreType.Great)
					Great++;
				else
					Bad++;
				// The perfect streak and best combo carry over as AddScore counts them.
				ComboCount = InitScoresValue[i].type == ScoreType.Perfect ? ComboCount + 1 : 0;
				BestCombo = Mathf.Max(ComboCount, BestCombo);
			}
			// Clearing the static field makes the seed apply to only one Init.
			InitScoresValue = null;
			UpdateScoreView();
		}
	}

	public void AddScore(ScoreType type)
	{
		int N = TrackPlayController.i.Track.ScoreParameterCount;
		CurrentIndex++;
		// Perfect hits set Si = 1, Great 0.7 and Normal 0.5.
		float Si = FuncScore.BadSi;
		
		if (type == ScoreType.Normal)
		{
			Bad++;
			Si = FuncScore.BadSi;
		}
		else if (type == ScoreType.Great)
		{
			Great++;
			Si = FuncScore.GreatSi;
		}
		else
		{
			Si = FuncScore.PerfectSi;
		}

		if (type == ScoreType.Perfect)
		{
			Perfect++;
			
			ComboCount++;
			BestCombo = Mathf.Max(ComboCount, BestCombo);
		}
		else
		{
			ComboCount = 0;
		}
		
		// Ci is the streak minus one. The first Perfect in a streak adds 0, the fifth adds 4, and
		// any other hit type adds 0.
		ScoresValue.Add(new FuncScore.Value() { type = type, Si = Si, Ci = Mathf.Max(ComboCount - 1, 0) });

		Score += FuncScore.GetValue(ScoresValue[ScoresValue.Count - 1], N);
		string newCount = Mathf.RoundToInt((float)Score).ToString();
		UpdateScoreView();

		// The "up" trigger fires on as many trailing animators as the unpadded score has digits.
		// For example, 7500 fires the last four.
		for (int i = Anims.Length - newCount.Length; i < Anims.Length; i++)
		{
			Anims[i].SetTrigger("up");
		}
	}

	void UpdateScoreView()
	{
		string digits = FuncScore.ScoreToString(Mathf.RoundToInt((float)Score));

		// Slots are filled from the right. Extra leading slots show "0", except slot 0, which is
		// left blank.
		int textIndex = text.Length - 1;
		int digitIndex = digits.Length - 1;
		while (textIndex >= 0)
		{
			if (digitIndex < 0)
			{
				text[textIndex].text = "0";
				if (textIndex == 0)
				{
					text[textIndex].text = "";
				}
			}
			else
			{
				text[textIndex].text = digits[digitIndex].ToString();
			}
			textIndex--;
			digitIndex--;
		}
	}
}

public static class StrSpace
{
	/// <summary>
	/// Puts one space between characters, so "123" becomes "1 2 3". An empty string stays empty.
	/// </summary>
	public static string AddSpace(string str)
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		for (int i = 0; i < str.Length; i++)
		{
			builder.Append(str[i] + " ");
		}
		if (builder.Length > 0)
			builder.Remove(builder.Length - 1, 1);
		return builder.ToString();
	}
}
