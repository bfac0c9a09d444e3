using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers a trial player the chance to buy the song after a run, then moves on to the complete or
/// game-over screen. Show records which of those screens applies. FinishBuy opens that screen after
/// buying or declining.
/// </summary>
public class TrialBuyController : MonoBehaviour
{
	public CanvasGroup UICanvasGroup;

	bool Complete;

	void Start()
	{
		transform.SetAsLastSibling();
		UICanvasGroup.alpha = 0;
		TweenAction.addTweenAction(gameObject, (value) =>
		{
			UICanvasGroup.alpha = value;
		}, new Vector2(0f, 1f), 0.5f);
	}

	public void Show(bool complete)
	{
		Complete = complete;
		// The offer appears only when GameplayCount is a multiple of 3. Otherwise the game-over UI
		// opens directly.
		if (GameplayController.GameplayCount % 3 == 0)
		{
			gameObject.SetActive(true);
		}
		else
		{
			GameplayController.i.GameOverUI.gameObject.SetActive(true);
		}
	}

	public void UnlockCoin()
	{
		// Coins are deducted only when the balance covers the price. A short balance shows a popup
		// and keeps the offer open.
		if (CoinPref.getCoin() >= GameplayController.playingInfo.Song.CoinPrice)
		{
			CoinPref.addCoin(-GameplayController.playingInfo.Song.CoinPrice);
			SetSongAvailable();
			FinishBuy();
			CoinViewController.UpdateUIAll(0f, 0.6f);
		}
		else
		{
			NotEnoughCoinPopupController.ShowPopup();
		}
	}

	private void SetSongAvailable()
	{
		GameplayController.playingInfo.Song.status = DanceTree.Song.SongStatus.Available;
		// Clearing Trial makes the run count as a normal play from here on.
		GameplayController.playingInfo.Trial = false;
	}
	public void No()
	{
		FinishBuy();
	}

	public void FinishBuy()
	{
		if (Complete)
			GameplayController.i.GameCompleteUI.gameObject.SetActive(true);
		else
			GameplayController.i.GameOverUI.gameObject.SetActive(true);
	}
}
