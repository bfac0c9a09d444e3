/*
 * Base for components that lazily find and cache their parent TrackPlayController.
 */
using UnityEngine;

public abstract class TrackPlayChild : MonoBehaviour {
	TrackPlayController _main;
	public TrackPlayController main{
		get{
			if(_main == null){
				_main = GetComponentInParent<TrackPlayController>();
			}
			return _main;
		}
	}
}
