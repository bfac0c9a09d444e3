/*
 * Keeps this RectTransform matched to the followed one, resizing on each dimension-change event
 * raised from it and optionally moving to its position.
 */
using UnityEngine;

public class RectTransformCloneSize : MonoBehaviour
{
	public bool smaller;

	public bool applyPositon = true;

	public RectTransform follow;

	private RectTransform _rectTransform;

	public RectTransform rectTransform
	{
		get
		{
			if (_rectTransform == null)
			{
				_rectTransform = GetComponent<RectTransform>();
			}
			return _rectTransform;
		}
	}

	private void Awake()
	{
		// Adds the callback component to follow during Awake, so follow must already be assigned.
		follow.gameObject.AddComponent<ContentDimensionChangeCallBack>().onChange.AddListener(delegate
		{
			if (smaller)
			{
				rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, follow.rect.width);
				rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, follow.rect.height);
			}
			else
			{
				// Grow-only: a follow width of 200 against an own width of 300 keeps 300.
				rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Max(follow.rect.width, rectTransform.rect.width));
				rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(follow.rect.height, rectTransform.rect.height));
			}
			if (applyPositon)
			{
				rectTransform.position = follow.position;
			}
		});
	}
}
