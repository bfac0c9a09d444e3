/*
 * Holds avatar and name references; Start and Init do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserProfileViewController : MonoBehaviour
{
	public Image Avatar;
	public Text UserName;

	void Start ()
	{
	}

	public void Init ()
	{
	}
}
