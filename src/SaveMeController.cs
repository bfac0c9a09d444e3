using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers a save prompt with a five-second countdown. Show stores the caller's two callbacks and
/// opens the popup. Start runs the countdown tween, and when it ends No runs, so timing out counts
/// as declining. SaveMe spends a key and invokes OnSaveMe, or pauses the countdown while the
/// not-enough-key popup is up.
/// </summary>
public class SaveMeController : MonoBehaviour
{
	public LineRenderer CountLine;
	public Transform[] Trails;
	public Image background;

	public Popup popup;

	[System.NonSerialized]
	public System.Action OnSaveMe = () => { }, OnFail = () => { };

	TweenAction countdownAction;

	void Awake()
	{
		foreach (var trail in Trails)
			trail.gameObject.SetActive(false);
		CountLine.gameObject.SetActive(false);
	}

	void Start()
	{
		transform.SetAsLastSibling();

		background.sprite = GameplayController.i.BackgroundImage.sprite;

		float duration = 5;
		var tweenAction = TweenAction.addTweenAction(gameObject, (value) =>
		{
			// The tween value goes from 1 to 0, and the offset lerps from 0.5 to -0.5, which
			// scrolls the line texture across the countdown.
			CountLine.material.mainTextureOffset = new Vector2(Mathf.Lerp(-0.5f, 0.5f, value), CountLine.material.mainTextureOffset.y);
		}, new Vector2(1, 0), duration).ignoreTimeScale(false);
		tweenAction.onFinish += () =>
		{
			No();
		};
		countdownAction = tweenAction;
	}

	/// <summary>
	/// Queued actions are all run in Update on the next frame, in arrival order.
	/// </summary>
	public Queue<System.Action> ExecuteOnMainThread = new Queue<System.Action>();

	void Update()
	{
		while (ExecuteOnMainThread.Count > 0)
		{
			ExecuteOnMainThread.Dequeue().Invoke();
		}
	}

	public void SaveMe()
	{
		if (GameplayController.i.IsReplayable())
		{
			PlayLifePref.AddFullKey(-1);
			CountLine.gameObject.SetActive(false);
			foreach (var trail in Trails)
				trail.gameObject.SetActive(false);

			OnSaveMe();
			popup.hide();
		}
		else
		{
			if (countdownAction)
			{
				countdownAction.Pause();
				gameObject.SetActive(false);
			}
			// Closing the key popup resumes the countdown and reactivates this prompt.
			NotEnoughKeyPopupController.ShowPopup(()=> {
				countdownAction.Resume();
				gameObject.SetActive(true);
			});
		}
	}

	public void No()
	{
		CountLine.gameObject.SetActive(false);
		foreach (var trail in Trails)
			trail.gameObject.SetActive(false);

		OnFail();
		popup.hide();
	}

	public void Show(System.Action SaveMe, System.Action No)
	{
		OnSaveMe = SaveMe;
		OnFail = No;
		gameObject.SetActive(true);

		popup.show();
		foreach (var trail in Trails)
			trail.gameObject.SetActive(false);
		CountLine.gameObject.SetActive(false);

		// The trails and countdown line appear only 0.2 s after the popup opens.
		StartCoroutine(FuncGO.delayCoroutineRealtime(() =>
		{
			foreach (var trail in Trails)
				trail.gameObject.SetActive(true);
			CountLine.gameObject.SetActive(true);
		}, 0.2f));
	}
	public void SetBackground(Sprite backgroundSprite)
	{
		background.sprite = null;
		background.sprite = backgroundSprite;
	}
}
