/*
 * Builds a column of DotCount dots at Start and lights a prefix of them from a 0–1 level.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreLiveSpectrumTileController : MonoBehaviour
{
	public int DotCount;
	public Vector3 DotVector;
	public Transform DotPrefab;

	Transform[] Dots;

	void Start()
	{
		UpdateView();
	}

	void UpdateView()
	{
		DotPrefab.gameObject.SetActive(false);
		Dots = new Transform[DotCount];
		for (int i = 0; i < DotCount; i++)
		{
			var dot = Instantiate(DotPrefab, transform, false);
			// Each dot is offset by DotVector times its index from the tile's origin.
			dot.localPosition = DotVector * i;
			Dots[i] = dot;
		}
	}

	public void SetSpectrum(float Normalized)
	{
		float step = 1f / DotCount;
		// For example, DotCount 10 and level 0.37 give floor(3.7) = 3, which lights dots 0 through
		// 3. Level 0 still lights dot 0, and 1.0 clamps to 9, which lights all ten.
		int Count = Mathf.Clamp(Mathf.FloorToInt(Normalized / step), 0, DotCount-1);
		for (int i = 0; i <= Count; i++)
		{
			Dots[i].gameObject.SetActive(true);
		}
		for (int i = Count + 1; i < DotCount; i++)
		{
			Dots[i].gameObject.SetActive(false);
		}
	}
}
