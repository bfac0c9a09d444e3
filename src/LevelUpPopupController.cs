/*
 * Drives the level-up popup. Static ShowPopup grants the current level's reward once, guarded by
 * that level's RewardReceived preference, before it instantiates the "Level Up" prefab. Awake then
 * reads the level for the stored EXP and fills the reward view. Start defers Show, which sets the
 * animator's "show" flag. DoubleReward goes through Bridge and a rewarded video, and a successful
 * video grants the amounts a second time. Close hides the popup, then invokes onClose, destroys
 * the object and refreshes the counters after a realtime delay. While the popup is enabled, the
 * scale-down track object is hidden, and its earlier active state is put back on disable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;
using UnityEngine.Events;
using Spine.Unity;
using System.Linq;

public class LevelUpPopupController : MonoBehaviour {
    /// <summary>
    /// Update runs these actions, so work queued from the Bridge callback executes from the main
    /// loop whichever thread invokes that callback.
    /// </summary>
    public Queue<Action> ExecuteOnMainThread = new Queue<Action>();
	public UnityEvent onClose = new UnityEvent();
	public LevelUpPopupRewardController RewardView;
	public SkeletonGraphic SpineAnimation;
	public Transform MoreRewardButton;
    public Animator anim;
    GameObject mapScaleDown;
    ScaleDown scaleDown;
    /// <summary>
    /// Holds the track object's active state captured in OnEnable, which OnDisable restores.
    /// </summary>
    bool isScaleDowntate;
    private void Awake()
    {
          mapScaleDown = GameObject.FindGameObjectWithTag("scaledown");
        if (mapScaleDown)
        {
            scaleDown = mapScaleDown.GetComponent<ScaleDown>();
        }
        // ShowPopup records the reward before instantiating, so the level read here is the one
        // just reached.
        var lastLvl =UserLevelList.GetLevel(UserLevelList.EXP.value);
        Init(lastLvl);
    }
    void Start () {
		transform.SetAsLastSibling ();
		this.StartCoroutine (FuncGO.JumpFrame (() => {
			Show();
		},(2)));
	}

    void Update()
    {
        // Drains the whole queue each frame, including actions enqueued by actions already run in
        // this loop.
        while (ExecuteOnMainThread.Count > 0)
        {
            ExecuteOnMainThread.Dequeue().Invoke();
        }
    }

    public void Init(UserLevelList.Level level){
        // The Spine graphic stays disabled until ShowSpineAnimation turns it on.
        SpineAnimation.enabled =false;
		RewardView.SetValue (level);

	}

    float time = 0;

    public void Show(){
		anim.SetBool("show", true);
		// Each Show adds another component whose update listener accumulates unscaled time, so the
		// count keeps running while the time scale is zero; Hide resets it.
		gameObject.AddComponent<BlankBehaviour>().events.onUpdate.AddListener (()=>{
            time+=Time.unscaledDeltaTime;
		});
	}

    
	public void ShowSpineAnimation(){
		SpineAnimation.enabled = true;
		SpineAnimation.AnimationState.ClearTracks ();
		SpineAnimation.AnimationState.SetAnimation (0, "in", false);
		// Queues the looping "idle" on track 0 to follow the one-shot "in" with no delay.
		SpineAnimation.AnimationState.AddAnimation (0,"idle",true,0);
	}

	public void Hide(){
		SpineAnimation.AnimationState.ClearTracks ();
		SpineAnimation.AnimationState.SetAnimation (0, "out", false);
		anim.SetBool("show", false);
        time = 0;
        // The follow-up callback runs at most once, because it is cleared right after it is
        // invoked.
        if (nextPopupCallback != null)
        {
            nextPopupCallback();
            nextPopupCallback = null;
        }
	}

	public void DoubleReward(){
        UnityEvent callback = new UnityEvent();
        callback.AddListener(() =>
        {
            ExecuteOnMainThread.Enqueue(() =>
            {
                GlobalFunction.ShowVideoReward(() => { }, (success) =>
                {
                    // Because the button is checked and then hidden, a second successful video
                    // cannot double the reward again.
                    if (success && MoreRewardButton.gameObject.activeInHierarchy)
                    {
                        MoreRewardButton.gameObject.SetActive(false);
                        RewardView.DoubleValue();
                    }

                });
            });
        });


        Bridge.instance.DoubleReward(callback);
	}

	public void Close(){
		Hide ();
		// The 1.1-second realtime delay lets Hide's "out" animation play before the object is
		// destroyed.
		this.StartCoroutine (FuncGO.delayCoroutineRealtime(() => {
			onClose.Invoke();
			DestroyImmediate(gameObject);

            PlayLifeViewController.UpdateUIAll(0, 0.6f);
            CoinViewController.UpdateUIAll(0, 0.6f);
        } , 1.1f));
	}

	private static void ReceiveReward(){
		UserLevelList.Level lvl = UserLevelList.GetLevel ();
		CoinPref.addCoin(lvl.Diamond);
		PlayLifePref.AddFullKey (lvl.Key);

		CoinViewController.UpdateUIAll (0, 0.6f);
		UserLevelViewController.UpdateUIAll ();

        
        // Unlocks the songs of every level from 0 through the current one, so songs of any skipped
        // level also become available; names SongList cannot resolve are ignored.
        for (int i= 0; i <= lvl.Index; i++)
        {
            foreach (var song in UserLevelList.Levels[i].songs.Select(name=> SongList.GetSong(name)))
            {
                if (song != null)
                {
                    song.status = DanceTree.Song.SongStatus.Available;
                }
                    
            }
        }
    }

	public static LevelUpPopupController ShowPopup(RectTransform parent){
		UserLevelList.Level lvl = UserLevelList.GetLevel ();
		// The persisted flag makes the grant happen once per level; if it is already set, no popup
		// is created and null is returned.
		if (!lvl.RewardReceived.value) {
			ReceiveReward ();
            lvl.RewardReceived.value = true;
			return Instantiate (Resources.Load<LevelUpPopupController> ("Level Up"), parent, false);
		}
		return null;
	}

    /// <summary>
    /// Same as the other overload, but it also stores a callback that Hide invokes.
    /// </summary>
    public static LevelUpPopupController ShowPopup(RectTransform parent, UnityAction NextPopupCallback)
    {
        UserLevelList.Level lvl = UserLevelList.GetLevel();
        if (!lvl.RewardReceived.value)
        {
            ReceiveReward();
            lvl.RewardReceived.value = true;
            var popup = Instantiate(Resources.Load<LevelUpPopupController>("Level Up"), parent, false);
            popup.nextPopupCallback = NextPopupCallback;
            return popup;
        }
        return null;
    }
    UnityAction nextPopupCallback;

    public void OnDisable()
    {
        // Acts only when a ScaleDown component was found on the tagged object and its track is
        // set.
        if (scaleDown && scaleDown.trackPlayController.Track)
        {
            scaleDown.trackPlayController.Track.gameObject.SetActive(isScaleDowntate);
        }

    }
    public void OnEnable()
    {
        if (scaleDown && scaleDown.trackPlayController.Track)
        {
            isScaleDowntate = scaleDown.trackPlayController.Track.gameObject.activeInHierarchy;
            scaleDown.trackPlayController.Track.gameObject.SetActive(false);
        }
    }
}
