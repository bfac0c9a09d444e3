/*
 * Shows the user's level number and a circular progress fill. It refreshes on Awake and OnEnable,
 * and UpdateUIAll refreshes every instance in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserLevelViewController : MonoBehaviour {
	public Text LevelName;
	public Image CircleBottom;
	public Image CircleTop;

	void Awake () {
		UpdateView ();
	}

	void OnEnable(){
		UpdateView ();
	}

    public void UpdateView(){
		UserLevelList.Level lvl = UserLevelList.GetLevel ();
		int levelEXP = (int)(UserLevelList.EXP.value - lvl.TotalStartEXP);
		LevelName.text = ( lvl.Index+1).ToString();
        // At EXP 500, level 1 (start 300, ToNextEXP 375) fills 200/375, about 0.53. The last level
        // has ToNextEXP 0 and shows as full, and the bottom circle takes the remainder.
        CircleTop.fillAmount = lvl.ToNextEXP == 0 ? 1 : Mathf.Clamp((float)levelEXP / lvl.ToNextEXP, 0, 1);
		CircleBottom.fillAmount = 1 - CircleTop.fillAmount;
	}

	public static void UpdateUIAll(){
		foreach(var view in FindObjectsOfType<UserLevelViewController>()){
			view.UpdateView ();
		}
	}

}
