/*
 * Runs tutorial lessons in sequence, each a fresh copy of a TrackPlayController template.
 * PlayLesson removes the running copy, makes the new one and wires its events. A miss or fail
 * restarts the lesson after LessonResetDelay, a completion moves on after NextLessonDelay, and
 * finishing the last lesson shows the congratulation view. Before jump tiles the game pauses with
 * the hold guide until the next press resumes it. Awake publishes the static i, which other views
 * use.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialSceneController : MonoBehaviour
{
	private void Awake()
	{
		// i is set before OnAwaked runs so queued actions can reach this instance. The actions are
		// then replaced with an empty delegate so a later Awake does not repeat them.
		TutorialSceneController.i = this;
		this.HoldGuide.Init();
		TutorialSceneController.OnAwaked.Invoke();
		TutorialSceneController.OnAwaked = delegate()
		{
		};
	}

	private void Start()
	{
		this.TrackGuideDescription[0].Show();
		this.PlayLesson(0, true);
	}

	public void PlayLesson(int lessonID, bool Force = true)
	{
		this.objHandGuide.SetActive(false);
		Bridge.instance.TutorialPlayed(lessonID);
		// With Force the old copy is destroyed at once; otherwise it stays for 2 more seconds.
		if (this.PlayingLesson != null)
		{
			if (Force)
			{
				UnityEngine.Object.Destroy(this.PlayingLesson.gameObject);
			}
			else
			{
				UnityEngine.Object.Destroy(this.PlayingLesson.gameObject, 2f);
			}
		}
		this.OverLoadView.gameObject.SetActive(false);
		this.CurrentLessonID = lessonID;
		// Restarts the same lesson with Force after LessonResetDelay. It starts from seek, which
		// the miss path leaves unchanged and OnFail sets to a checkpoint.
		Action ResetLesson = delegate()
		{
			base.StartCoroutine(FuncGO.delayCoroutine(delegate
			{
				this.PlayLesson(lessonID, true);
			}, this.LessonResetDelay));
		};
		// The copy goes under the template's parent, and the template stays as the source for
		// later restarts.
		TrackPlayController trackPlayController = UnityEngine.Object.Instantiate<TrackPlayController>(this.Lessons[lessonID], this.Lessons[lessonID].transform.parent, false);
		trackPlayController.gameObject.SetActive(true);
		trackPlayController.cameraFollower = this.cameraFollower;
		this.SpectrumProcess.audioProcessor.audioSource = trackPlayController.TrackMusicPlayer.BackgroundAudioSource;
		trackPlayController.FireAndIce.isClap = ClapSoundPref.isClapOn();
		trackPlayController.OnTrackInitialized += delegate()
		{
			if (this.StartCount != null)
			{
				this.StartCount.Init(trackPlayController);
			}
			// Without Force, the camera tracks at 2 until the player steps on tile 1, then drops
			// to 0.5.
			if (Force)
			{
				this.ManualCameraMove.CameraFollower.trackingSpeed = 0.5f;
			}
			else
			{
				this.ManualCameraMove.CameraFollower.trackingSpeed = 2f;
				trackPlayController.Track.Tiles[1].Event.OnFootPrint.AddListener(delegate
				{
					this.ManualCameraMove.CameraFollower.trackingSpeed = 0.5f;
				});
			}
			this.ManualCameraMove.ApplyMove(trackPlayController, Force);
			// Each jump tile with two tiles before it gets a timed pause. When the player steps on
			// the tile two back, the pause waits until the tile one back, minus CountTime. Times
			// of 3.0 and 3.5 with a CountTime of 0.2 give 0.3 seconds. Reaching the tile one back
			// first swaps that jump's PauseAction for an empty one, which cancels the pause.
			for (int j = 0; j < trackPlayController.Track.Tiles.Length; j++)
			{
				if (trackPlayController.Track.Tiles[j].Jump > 0f && trackPlayController.Track.Tiles[j].getTile(-2) != null)
				{
					TileController NearJumpTile = trackPlayController.Track.Tiles[j].getTile(-1);
					TileController LastNearJumpTile = trackPlayController.Track.Tiles[j].getTile(-2);
					Action PauseAction = delegate()
					{
						this.Pause();
						this.HoldGuide.Show();
					};
					LastNearJumpTile.Event.OnFootPrint.AddListener(delegate
					{
						base.StartCoroutine(FuncGO.delayCoroutine(delegate
						{
							PauseAction.Invoke();
						}, NearJumpTile.FootprintTime - LastNearJumpTile.FootprintTime - this.PlayingLesson.FireAndIce.CountTime));
					});
					NearJumpTile.Event.OnFootPrint.AddListener(delegate
					{
						PauseAction = delegate()
						{
						};
					});
				}
			}
		};
		// Init starts from seek, which is 0 unless a fail set a checkpoint.
		trackPlayController.Init(this.seek);
		this.InitMissTap(trackPlayController, delegate
		{
			this.OverLoadView.gameObject.SetActive(true);
			this.LessonMissed();
			ResetLesson.Invoke();
		});
		// Non-perfect hits add 0, and nothing is counted when the view is missing or inactive.
		trackPlayController.OnAddScore += delegate(ScoreCountController.ScoreType ScoreType)
		{
			if (this.PerfectCount != null && this.PerfectCount.gameObject.activeInHierarchy)
			{
				this.PerfectCount.AddPerfect((ScoreType == ScoreCountController.ScoreType.Perfect) ? 1 : 0);
			}
		};
		trackPlayController.OnFail += delegate()
		{
			this.seek = 0;
			// Scans back from the current tile, inclusive, for the nearest checkpoint. A fail on
			// tile 12 with checkpoints at 5 and 10 gives seek 10; none gives 0.
			for (int k = trackPlayController.FireAndIce.Tile.Index; k >= 0; k--)
			{
				if (trackPlayController.Track.Tiles[k].CheckPoint)
				{
					this.seek = k;
					break;
				}
			}
			this.LessonMissed();
			trackPlayController.FireAndIce.FailAnimation.enabled = true;
			trackPlayController.TrackMusicPlayer.Stop(this.LessonResetDelay);
			ResetLesson.Invoke();
		};
		trackPlayController.OnComplete += delegate()
		{
			// The last lesson hides its description and finishes at once, without NextLessonDelay.
			if (lessonID == this.Lessons.Length - 1)
			{
				this.TrackGuideDescription[lessonID].Hide();
				this.TutorialCompleted();
				return;
			}
			base.StartCoroutine(FuncGO.delayCoroutine(delegate
			{
				this.TrackGuideDescription[lessonID].Hide();
				int NextLesson = lessonID + 1;
				// A checkpoint of this lesson does not carry over: the next lesson starts at its top.
				this.seek = 0;
				this.PlayLesson(NextLesson, false);
				base.StartCoroutine(FuncGO.delayCoroutine(delegate
				{
					this.TrackGuideDescription[NextLesson].Show();
				}, 0.4f));
			}, this.NextLessonDelay));
		};
		trackPlayController.TrackMusicPlayer.OnMusicDataLoaded.AddListener(delegate
		{
			base.StartCoroutine(FuncGO.JumpFrame(delegate
			{
				trackPlayController.OnStarted += delegate()
				{
					// The immortal start applies only when playing from the top. Play then begins
					// when the player steps on tile Seek+ImmortalStart. The phase is the time
					// since TrackBeginTime modulo CycleDuration, shifted into [-half, half): with
					// a cycle of 1.0 and 3.7 seconds elapsed, 0.7 becomes -0.3.
					bool hasImmortalStart = trackPlayController.Track.ImmortalStart > 0 && trackPlayController.Track.Seek <= 0;
					if (hasImmortalStart)
					{
						int startTileIndex = trackPlayController.Track.Seek + trackPlayController.Track.ImmortalStart;
						trackPlayController.Track.Tiles[startTileIndex].Event.OnFootPrint.AddListener(delegate
						{
							float cycleDuration = trackPlayController.Track.CycleDuration;
							float phase = (Time.time - trackPlayController.Track.TrackBeginTime) % cycleDuration;
							if (phase >= cycleDuration / 2f)
							{
								phase -= cycleDuration;
							}
							trackPlayController.StartPlay(phase);
						});
					}
					else
					{
						trackPlayController.StartPlay(0f);
					}
					// The count-in shows only when the immortal start is not used.
					if (!hasImmortalStart && this.StartCount != null)
					{
						this.StartCount.StartCount();
					}
				};
				trackPlayController.BeginPlay();
			}, 5));
		});
		this.PlayingLesson = trackPlayController;
	}

	public void Pause()
	{
		// Sets Pausing, which FlipFireAndIceDown reads to resume.
		this.Pausing = true;
		Time.timeScale = 0f;
		this.PlayingLesson.TrackMusicPlayer.Pause();
	}

	public void Resume()
	{
		Time.timeScale = 1f;
		this.PlayingLesson.TrackMusicPlayer.Resume();
		this.Pausing = false;
	}

	public void FlipFireAndIceDown()
	{
		// A press during a pause resumes and hides the guide, then still goes on to the lesson as
		// a normal press.
		if (this.Pausing)
		{
			this.Resume();
			this.HoldGuide.Hide();
		}
		if (this.PlayingLesson != null)
		{
			this.PlayingLesson.FlipFireAndIceDown();
		}
	}

	public void FlipFireAndIceUp()
	{
		if (this.PlayingLesson != null)
		{
			bool clapped = this.PlayingLesson.FlipFireAndIceUp();
			TileController tile = this.PlayingLesson.FireAndIce.Tile.getTile(1);
			// A release just before a jump tile, without a clap and with a positive RotateAngle,
			// pauses again with the guide.
			if (tile != null && tile.Jump > 0f && !clapped && this.PlayingLesson.FireAndIce.RotateAngle > 0f)
			{
				this.Pause();
				this.HoldGuide.Show();
			}
		}
	}

	private void InitMissTap(TrackPlayController PlayController, Action OnMissed)
	{
		Color MissTapColor = FuncStr.parseColor("ee4c4c");
		PlayController.OnMissTap += delegate(int MissTap)
		{
			// Misses just before a jump tile are ignored. Three misses blink with 0.5 and four
			// with 1.
			TileController tile = PlayController.FireAndIce.Tile.getTile(1);
			if (tile != null && tile.Jump > 0f)
			{
				return;
			}
			if (MissTap == 3)
			{
				TutorialSceneController.i.SpeedChangeBlink.Blink(MissTapColor, 0.5f, 0.2f);
			}
			else if (MissTap == 4)
			{
				TutorialSceneController.i.SpeedChangeBlink.Blink(MissTapColor, 1f, 0.2f);
			}
			// The lesson resets only at four or more misses, and only once the start count has
			// finished.
			if (MissTap >= 4 && PlayController.FireAndIce.StartCountController.StartCountComplete)
			{
				OnMissed.Invoke();
			}
		};
	}

	public void LessonMissed()
	{
	}

	public void LessonCompleted()
	{
	}

	public void TutorialCompleted()
	{
		base.StartCoroutine(FuncGO.delayCoroutine(delegate
		{
			this.SkipButton.gameObject.SetActive(false);
			this.CongratulationView.Show();
		}, 1f));
	}

	public void BackButton()
	{
		// The skip is reported on every call, and ClosedScene guards only the scene change after
		// it.
		Bridge.instance.SkipPressed(this.CurrentLessonID.ToString());
		if (this.ClosedScene)
		{
			return;
		}
		this.ClosedScene = true;
		// Restores time, since a tutorial pause may have left timeScale at 0.
		Time.timeScale = 1f;
		this.CoverAll.SetBackground(SettingController.GetBackgroundImage());
		this.CoverAll.AnimOut();
		SelectSongController.AlbumID = 0;
		SceneSwitch.SelectSong(delegate(float loadingAmount)
		{
		}, delegate(AsyncOperation operation)
		{
			operation.allowSceneActivation = true;
		}, 0.33f);
	}

	/// <summary>
	/// Actions to run once on the next Awake.
	/// </summary>
	public static Action OnAwaked = delegate()
	{
	};

	public static TutorialSceneController i;

	public static string LastScreen;

	public float NextLessonDelay;

	public float LessonResetDelay;

	public TrackPlayController[] Lessons;

	public TutorialTrackDescriptionViewController[] TrackGuideDescription;

	public ManualCameraMoveController ManualCameraMove;

	public ScoreLiveSpectrumController ScoreLiveSpectrum;

	public SpectrumLiveController SpectrumLive;

	public BoundaryLiveSpectrumController BoundaryLiveSpectrum;

	public SpeedChangeBlinkController SpeedChangeBlink;

	public PerfectCountViewController PerfectCount;

	public StartCountController StartCount;

	public SubbeatUIViewController SubbeatCount;

	public OverloadController OverLoadView;

	public RectTransform PopupCanvas;

	public SpectrumValueProcess SpectrumProcess;

	public TutorialHoldGuideViewController HoldGuide;

	public StartCountController startCountController;

	public Transform SkipButton;

	public TutorialCongratulationViewController CongratulationView;

	public SelectAlbumCoverAllController CoverAll;

	private TrackPlayController PlayingLesson;

	public CameraFollower cameraFollower;

	public GameObject objHandGuide;

	/// <summary>
	/// Tile index the next PlayLesson starts from. OnFail sets it, and moving to the next lesson
	/// clears it.
	/// </summary>
	private int seek;

	public int CurrentLessonID;

	[NonSerialized]
	public bool Pausing;

	[NonSerialized]
	public bool ClosedScene;
}
