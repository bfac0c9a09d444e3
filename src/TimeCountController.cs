using UnityEngine;

public class TimeCountController : MonoBehaviour
{
	public RectTransform Bottom;
	public RectTransform Top;

	void Start()
	{
	}

	/// <summary>
	/// Sizes Top as a fraction of Bottom's width. For example, width 400 and amount 0.25 give 100.
	/// </summary>
	public void SetAmount(float amount)
	{
		Top.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Bottom.rect.width * amount);
	}
}
