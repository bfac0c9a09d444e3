/*
 * Pushes this RectTransform's top edge down by an estimated banner-ad height, converted from
 * screen pixels to canvas units.
 */
using UnityEngine;

public class RectTransformResizeByAds : MonoBehaviour
{
	private void Start()
	{
		RectTransform rectTransform = GetComponent<RectTransform>();
		float bannerHeight = base.transform.GetComponentInParent<Canvas>().GetComponent<RectTransform>()
			.rect.height * (GetBannerAdsPixelHeight() / Screen.height);
		rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, -bannerHeight);
	}

	public static float GetBannerAdsPixelHeight()
	{
		// Height in dp at a 160 dpi baseline; the banner's dp height is chosen by bracket, then
		// scaled back to pixels.
		float screenHeightDp = Screen.height / Screen.dpi * 160f;
		float bannerHeightDp;
		if (screenHeightDp <= 400f)
		{
			bannerHeightDp = 32f;
		}
		else if (screenHeightDp <= 720f)
		{
			bannerHeightDp = 50f;
		}
		else
		{
			bannerHeightDp = 90f;
		}
		return bannerHeightDp * (Screen.dpi / 160f);
	}
}
