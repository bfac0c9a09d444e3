using UnityEngine;

public class RectTransformResizeByAds : MonoBehaviour
{
	private void Start()
	{
		RectTransform component = GetComponent<RectTransform>();
		// Scales banner pixels into canvas units.
		float num = base.transform.GetComponentInParent<Canvas>().GetComponent<RectTransform>()
			.rect.height * (GetBannerAdsPixelHeight() / (float)Screen.height);
		component.offsetMax = new Vector2(component.offsetMax.x, 0f - num);
	}

	public static float GetBannerAdsPixelHeight()
	{
		// E.g. 1920 px at 480 dpi is 640 dp, so a 50 dp banner, 150 px.
		float num = (float)Screen.height / Screen.dpi * 160f;
		float num2;
		if (num <= 400f)
		{
			num2 = 32f;
		}
		else if (num <= 720f)
		{
			num2 = 50f;
		}
		else
		{
			num2 = 90f;
		}
		return num2 * (Screen.dpi / 160f);
	}
}
