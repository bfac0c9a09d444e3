/*
 * A MonoBehaviour whose only member is an empty Start.
 */
using UnityEngine;

public class OverloadController : MonoBehaviour
{
	void Start () {
		
	}
}
