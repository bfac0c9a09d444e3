/*
 * Each frame it maps the faded spectrum onto the tiles: each value is scaled, clamped to 0–1 and
 * reshaped by ValueCurve.
 */
using UnityEngine;
using System.Linq;

public class ScoreLiveSpectrumController : MonoBehaviour
{
	public AnimationCurve ValueCurve;
	public float SpectrumScale = 10f;

	public ScoreLiveSpectrumTileController[] Tiles;

	public SpectrumValueProcess SpectrumValue;

	void Start()
	{
	}

	void Update()
	{
		SetSpectrum(SpectrumValue.FadingSpectrum);
	}

	public void SetSpectrum(float[] _spectrums)
	{
		// For example, 0.05 × 10 = 0.5, and ValueCurve.Evaluate(0.5) goes to the tile. The i-th
		// value feeds the i-th tile, so the array needs at least Tiles.Length entries.
		var normalized = _spectrums
			.Select(spectrum => ValueCurve.Evaluate(Mathf.Clamp(spectrum * SpectrumScale, 0f, 1f)))
			.ToArray();

		for (int i = 0; i < Tiles.Length; i++)
		{
			Tiles[i].SetSpectrum(normalized[i]);
		}
	}
}
