/*
 * Builds the end-of-song results screen from the gameplay singleton's counts, pays rewards and
 * saves best results. Init must run before the object is first enabled, because Start reads Score
 * to fill the diamond image over fixed-update steps. Show opens the popup, sometimes through a
 * level-up popup, and SpineAnimShow, ScoreCount and AnimOut drive the animations. Replay and
 * NextLevel share the ButtonClicked latch, so only the first press acts.
 */
using System;
using System.Collections;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameCompleteController : MonoBehaviour
{
	private void Start()
	{
		base.transform.SetAsLastSibling();
		this.ShowDiamondScore(this.Score);
	}

	public void Init()
	{
		this.Background.sprite = null;
		this.Background.sprite = GameplayController.i.BackgroundImage.sprite;
		DanceTree.Song song = GameplayController.playingInfo.Song;
		this.AlbumIcon.sprite = SongList.danceTree.Albums[SelectSongController.AlbumID].GetIcon();
		this.SongName.text = song.SongName;
		this.SongRate.text = ((ModePref.mode == ModePref.Mode.Easy) ? ("Easy " + song.EasyRate) : ("Hard " + song.HardRate));
		this.txtRank.text = ((ModePref.mode == ModePref.Mode.Easy) ? ("Easy " + song.EasyRate) : ("Hard " + song.HardRate));
		if (ModePref.mode == ModePref.Mode.Easy)
		{
			this.txtRank.color = this.colorEasy;
			this.imgDiamond.sprite = this.spBlueDiamond;
		}
		else
		{
			this.txtRank.color = this.colorHard;
			this.imgDiamond.sprite = this.spRedDimamond;
		}
		// The label starts at zero; the stored CountScore tween counts it up to Score over 1.2
		// seconds only when ScoreCount is called.
		this.ScoreText.text = FuncScore.ScoreToString(0);
		this.Score = Mathf.RoundToInt((float)GameplayController.i.ScoreCount.Score);
		this.CountScore = delegate()
		{
			TweenAction.addTweenAction(base.gameObject, delegate(float value)
			{
				this.ScoreText.text = FuncScore.ScoreToString(Mathf.RoundToInt(value));
			}, new Vector2(0f, this.Score), 1.2f, null);
		};
		DanceTree.Song.SongRank rankFromScore = GameCompleteController.GetRankFromScore(this.Score);
		this.RankText.text = rankFromScore.ToString();
		this.PerfectText.text = GameplayController.i.ScoreCount.Perfect.ToString();
		this.ComboText.text = GameplayController.i.ScoreCount.BestCombo.ToString();
		this.GreatText.text = GameplayController.i.ScoreCount.Great.ToString();
		this.BadText.text = GameplayController.i.ScoreCount.Bad.ToString();
		long coin = CoinPref.getCoin();
		// Pads small totals toward three characters: 7 shows as "  7  " and 42 as " 42 ".
		this.DiamondText.text = ((coin < 10L) ? ("  " + coin + "  ") : ((coin < 100L) ? (" " + coin + " ") : coin.ToString()));
		int num = 0;
		int num2 = 0;
		// The first-play bonus applies only outside trial plays, and only when the current mode's
		// rank is still None. This check must come before the rank is saved further down.
		if (!GameplayController.playingInfo.Trial)
		{
			if (ModePref.mode == ModePref.Mode.Easy)
			{
				if (song.EasyRank == DanceTree.Song.SongRank.None)
				{
					num += FuncUserLevel.FirstPlayEXP;
					num2 += FuncUserLevel.FirstPlayDiamond;
				}
			}
			else if (song.HardRank == DanceTree.Song.SongRank.None)
			{
				num += FuncUserLevel.FirstPlayEXP;
				num2 += FuncUserLevel.FirstPlayDiamond;
			}
		}
		if (num > 0)
		{
			// Only the bonus goes into the stored EXP here; the play's own EXP is sent in the
			// GameCompleteValue.
			UserLevelList.EXP.value += num;
		}
		// Diamonds are added only outside trial plays and only when the total is positive. The
		// reward label below is set either way.
		if (!GameplayController.playingInfo.Trial && GameplayController.i.RewardDiamond + num2 > 0)
		{
			CoinPref.addCoin(GameplayController.i.RewardDiamond + num2);
			CoinViewController.UpdateUIAll(0f, 0.6f);
		}
		this.RewardDiamondText.text = "+ " + (GameplayController.i.RewardDiamond + num2);
		// Mathf.Max keeps the label from going negative: an EXP of -50 with no bonus shows "+0
		// EXP".
		this.EXPText.text = "+" + Mathf.Max(GameplayController.i.EXP + num, 0) + " EXP";
		if (!GameplayController.playingInfo.Trial)
		{
			// A tie with the stored best also counts, and this run's counts replace the saved
			// ones. The rank is only written when it is not lower than the saved rank.
			if (ModePref.mode == ModePref.Mode.Easy && this.Score >= song.EasyScorePreference.value)
			{
				song.EasyScorePreference.value = this.Score;
				if (song.EasyRank <= rankFromScore)
				{
					song.EasyRank = rankFromScore;
				}
				song.EasyPerfectPreference.value = GameplayController.i.ScoreCount.Perfect;
				song.EasyComboPreference.value = GameplayController.i.ScoreCount.BestCombo;
				song.EasyGreatPreference.value = GameplayController.i.ScoreCount.Great;
				song.EasyBadPreference.value = GameplayController.i.ScoreCount.Bad;
			}
			if (ModePref.mode == ModePref.Mode.Hard && this.Score >= song.HardScorePreference.value)
			{
				song.HardScorePreference.value = this.Score;
				if (song.HardRank <= rankFromScore)
				{
					song.HardRank = rankFromScore;
				}
				song.HardPerfectPreference.value = GameplayController.i.ScoreCount.Perfect;
				song.HardComboPreference.value = GameplayController.i.ScoreCount.BestCombo;
				song.HardGreatPreference.value = GameplayController.i.ScoreCount.Great;
				song.HardBadPreference.value = GameplayController.i.ScoreCount.Bad;
			}
			// The EXP sent here leaves out the first-play bonus and floors negatives at 0.
			GameCompleteController.GameCompleteValue completeValue = new GameCompleteController.GameCompleteValue
			{
				mode = ModePref.mode,
				Score = this.Score,
				Perfect = GameplayController.i.ScoreCount.Perfect,
				BestCombo = GameplayController.i.ScoreCount.BestCombo,
				Great = GameplayController.i.ScoreCount.Great,
				Bad = GameplayController.i.ScoreCount.Bad,
				EXP = Mathf.Max(GameplayController.i.EXP, 0)
			};
			GlobalFunction.LevelCompleted(completeValue);
			Bridge.instance.SongComplete(song.SongName, ModePref.mode);
		}
	}

	public void ShowDiamondScore(int score)
	{
		this.imgDiamond.fillAmount = 0f;
		base.StartCoroutine(this.Round(score));
	}

	private IEnumerator Round(int score)
	{
		// The fill is a fraction of 1,000,000. Each step adds 1% of the target, so 850000 gives a
		// target of 0.85 and steps of 0.0085, about 100 fixed updates. A score of 0 skips the
		// loop.
		float target = score / 1000000f;
		float deltaT = 0.01f * target;
		float value = 0f;
		while (this.imgDiamond.fillAmount != target)
		{
			yield return new WaitForFixedUpdate();
			value += deltaT;
			// The last step is clamped so fillAmount lands exactly on target and the inequality
			// test ends.
			if (value > target)
			{
				value = target;
			}
			this.imgDiamond.fillAmount = value;
		}
		yield break;
	}

	public void Show()
	{
		// When ShowPopup returns an object, opening the results goes through the delegate passed
		// to it; otherwise it happens at once. Both paths clear Spine tracks before popup.show.
		if (LevelUpPopupController.ShowPopup(GameplayController.i.PopupCanvas, delegate
		{
			base.gameObject.SetActive(true);
			foreach (SkeletonGraphic skeletonGraphic in this.SpineAnims)
			{
				skeletonGraphic.AnimationState.ClearTracks();
			}
			this.popup.show();
		}) != null)
		{
			this.ButtonClicked = false;
		}
		else
		{
			base.gameObject.SetActive(true);
			foreach (SkeletonGraphic skeletonGraphic in this.SpineAnims)
			{
				skeletonGraphic.AnimationState.ClearTracks();
			}
			this.popup.show();
		}
	}

	public void SpineAnimShow()
	{
		foreach (SkeletonGraphic skeletonGraphic in this.SpineAnims)
		{
			// Plays "in" once on track 0, then queues a looping "idle" after it.
			skeletonGraphic.AnimationState.SetAnimation(0, "in", false);
			skeletonGraphic.AnimationState.AddAnimation(0, "idle", true, 0f);
		}
	}

	public void ScoreCount()
	{
		this.CountScore.Invoke();
	}

	public void AnimOut()
	{
		foreach (SkeletonGraphic skeletonGraphic in this.SpineAnims)
		{
			skeletonGraphic.AnimationState.SetAnimation(0, "out", false);
		}
		this.popup.hide();
	}

	/// <summary>
	/// For example, 950000 gives A and 299999 gives D.
	/// </summary>
	public static DanceTree.Song.SongRank GetRankFromScore(int Score)
	{
		if (Score >= 1000000)
		{
			return DanceTree.Song.SongRank.S;
		}
		if (Score >= 900000)
		{
			return DanceTree.Song.SongRank.A;
		}
		if (Score >= 700000)
		{
			return DanceTree.Song.SongRank.B;
		}
		if (Score >= 300000)
		{
			return DanceTree.Song.SongRank.C;
		}
		return DanceTree.Song.SongRank.D;
	}

	public void Replay()
	{
		// In Replay the latch is cleared again when the replay is refused, so the player can retry
		// after the key popup.
		if (this.ButtonClicked)
		{
			return;
		}
		this.ButtonClicked = true;
		if (GameplayController.i.IsReplayable())
		{
			this.AnimOut();
			// The 0.7 second wait gives the "out" animations time to play before the scene
			// changes.
			base.StartCoroutine(FuncGO.delayCoroutineRealtime(delegate
			{
				GameplayController.i.Replay();
			}, 0.7f));
		}
		else
		{
			NotEnoughKeyPopupController.ShowPopup();
			this.ButtonClicked = false;
		}
		// The interstitial is requested on every press that gets past the latch, in both branches.
		Bridge.instance.ShowInterstitial();
	}

	public void NextLevel()
	{
		if (this.ButtonClicked)
		{
			return;
		}
		this.ButtonClicked = true;
		this.AnimOut();
		base.StartCoroutine(FuncGO.delayCoroutineRealtime(delegate
		{
			GameplayController.i.SelectSongMenu();
		}, 0.7f));
	}

	public void Share()
	{
		GlobalFunction.Share();
	}

	public Image AlbumIcon;

	public Text SongName;

	public Text SongRate;

	public Text ScoreText;

	public Text RankText;

	public Text PerfectText;

	public Text ComboText;

	public Text GreatText;

	public Text BadText;

	public Text DiamondText;

	public Text RewardDiamondText;

	public Text EXPText;

	public Image Background;

	public Popup popup;

	public SkeletonGraphic[] SpineAnims;

	public Sprite spRedDimamond;

	public Sprite spBlueDiamond;

	public Image imgDiamond;

	public Text txtRank;

	public Color colorHard;

	public Color colorEasy;

	public GameObject content;

	public GameObject top;

	/// <summary>
	/// The empty default makes ScoreCount do nothing if Init has not run.
	/// </summary>
	private Action CountScore = delegate()
	{
	};

	private int Score;

	/// <summary>
	/// Set by Replay and NextLevel. It is cleared in Show's level-up branch and when a replay is
	/// refused.
	/// </summary>
	private bool ButtonClicked;

	public class GameCompleteValue
	{
		public ModePref.Mode mode;

		public int Score;

		public int Perfect;

		public int BestCombo;

		public int Great;

		public int Bad;

		public int EXP;
	}
}
