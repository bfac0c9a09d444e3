/*
 * Drives the failed-level screen. Init reads the final score and counters from GameplayController,
 * stores them as the song's best for the current mode when not in a trial, and reports the
 * failure. Show runs Init and opens the popup. Replay and NextLevel share a ButtonClicked latch so
 * only one exit action runs, and each leaves after a 0.55 s realtime delay for the out animation.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using System;

public class GameOverController : MonoBehaviour
{
	public class GameFailValue
	{
		public ModePref.Mode mode;
		public int Score, Perfect, BestCombo, Great, Bad, EXP;
	}

	public Image AlbumIcon;
	public Text ScoreText;
	public Text EXPText;
	public Image Background;
	public SkeletonGraphic CenterSpineAnimation;
	public Popup popup;
	public ScaleDown mapScaleDown;

	/// <summary>
	/// Starts as a no-op, so ScoreCount does nothing until Init has built the counting tween.
	/// </summary>
	Action CountScore = () => { };
	/// <summary>
	/// Blocks double taps on Replay and NextLevel. It is cleared again whenever the screen stays
	/// open.
	/// </summary>
	bool ButtonClicked;

	void Start()
	{
		transform.SetAsLastSibling();
	}

	public void Init()
	{
		Background.sprite = null;
		Background.sprite = GameplayController.i.BackgroundImage.sprite;

		DanceTree.Song song = GameplayController.playingInfo.Song;
		int Score = Mathf.RoundToInt((float)GameplayController.i.ScoreCount.Score);
		GameCompleteController.GetRankFromScore(Score);

		AlbumIcon.sprite = SongList.danceTree.Albums[SelectSongController.AlbumID].GetLockIcon();
		ScoreText.text = FuncScore.ScoreToString(0);

		// The count-up from 0 to Score over 0.7 s is stored here and runs only when ScoreCount is
		// called.
		CountScore = () =>
		{
			TweenAction.addTweenAction(gameObject, (value) =>
			{
				ScoreText.text = FuncScore.ScoreToString(Mathf.RoundToInt(value));
			}, new Vector2(0, Score), 0.7f, null);
		};

		// Negative EXP is shown as +0.
		EXPText.text = "+" + Mathf.Max(GameplayController.i.EXP, 0) + " EXP";

		if (!GameplayController.playingInfo.Trial)
		{
			// The mode's stored best is compared, and a tie also overwrites it. Each of the five
			// stored values then comes from this run.
			if (Score >= (ModePref.mode == ModePref.Mode.Easy ? song.EasyScorePreference.value : song.HardScorePreference.value))
			{
				if (ModePref.mode == ModePref.Mode.Easy)
				{
					song.EasyScorePreference.value = Score;
					song.EasyPerfectPreference.value = GameplayController.i.ScoreCount.Perfect;
					song.EasyComboPreference.value = GameplayController.i.ScoreCount.BestCombo;
					song.EasyGreatPreference.value = GameplayController.i.ScoreCount.Great;
					song.EasyBadPreference.value = GameplayController.i.ScoreCount.Bad;
				}
				else
				{
					song.HardScorePreference.value = Score;
					song.HardPerfectPreference.value = GameplayController.i.ScoreCount.Perfect;
					song.HardComboPreference.value = GameplayController.i.ScoreCount.BestCombo;
					song.HardGreatPreference.value = GameplayController.i.ScoreCount.Great;
					song.HardBadPreference.value = GameplayController.i.ScoreCount.Bad;
				}
			}

			// The reported EXP is clamped the same way as the displayed value.
			GlobalFunction.LevelFail(new GameFailValue()
			{
				mode = ModePref.mode,
				Score = Score,
				Perfect = GameplayController.i.ScoreCount.Perfect,
				BestCombo = GameplayController.i.ScoreCount.BestCombo,
				Great = GameplayController.i.ScoreCount.Great,
				Bad = GameplayController.i.ScoreCount.Bad,
				EXP = Mathf.Max(GameplayController.i.EXP, 0)
			});
		}
	}

	public void Show()
	{
		Init();
		gameObject.SetActive(true);
		popup.show();
		mapScaleDown.ShowMap();
		// If a level-up popup opens, the buttons are left unlatched for use after it closes.
		if (LevelUpPopupController.ShowPopup(GameplayController.i.PopupCanvas) != null)
		{
			ButtonClicked = false;
			return;
		}
	}

	public void CenterAnimationShow()
	{
		CenterSpineAnimation.AnimationState.SetAnimation(0, "in", false);
		CenterSpineAnimation.AnimationState.AddAnimation(0, "idle", true, 0);
	}

	public void CenterAnimationHide()
	{
		CenterSpineAnimation.AnimationState.SetAnimation(0, "out", false);
	}

	public void ScoreCount()
	{
		CountScore();
	}

	public void AnimOut()
	{
		popup.hide();
	}

	public void Replay()
	{
		if (ButtonClicked)
			return;
		ButtonClicked = true;

		if (GameplayController.i.IsReplayable())
		{
			// One key is spent for each replay.
			PlayLifePref.AddFullKey(-1);
			AnimOut();
			StartCoroutine(FuncGO.delayCoroutineRealtime(() =>
			{
				GameplayController.i.Replay();
			}, 0.55f));
		}
		else
		{
			// Without a key, the map is disabled behind the key popup and the latch is released so
			// the player can try again.
			mapScaleDown.DisableMap();
			NotEnoughKeyPopupController.ShowPopup(mapScaleDown);
			ButtonClicked = false;
		}
		// The interstitial is requested in both branches.
		Bridge.instance.ShowInterstitial();
	}

	public void NextLevel()
	{
		if (ButtonClicked)
			return;
		// An open level-up popup takes priority. The tap is consumed without latching, so a later
		// tap can still leave.
		if (LevelUpPopupController.ShowPopup(GameplayController.i.PopupCanvas) != null)
		{
			ButtonClicked = false;
			return;
		}

		ButtonClicked = true;
		AnimOut();
		StartCoroutine(FuncGO.delayCoroutineRealtime(() =>
		{
			GameplayController.i.SelectSongMenu();
		}, 0.55f));
	}

    public void Share()
	{
		GlobalFunction.Share();
	}
}
