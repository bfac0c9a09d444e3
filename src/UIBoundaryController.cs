/*
 * Holds an Animator reference for other components; has no logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBoundaryController : MonoBehaviour
{
	private void Start()
	{
	}

	public Animator Anim;
}
