/*
 * Shows the closing tutorial popup; its play button sets LastScreen and calls BackButton.
 */
using UnityEngine;

public class TutorialCongratulationViewController : MonoBehaviour
{
	private void Start()
	{
	}

	public void Show()
	{
		this.popup.show();
	}

	public void GetPlayButton()
	{
		TutorialSceneController.LastScreen = "Select Song";
		TutorialSceneController.i.BackButton();
	}

	public Popup popup;
}
