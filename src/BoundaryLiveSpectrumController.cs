/*
 * Turns spectrum samples into tile heights and places tiles along a path. SetSpectrum scales each
 * sample by SpectrumScale, clamps it to 0..1 and passes it through ValueCurve. It then gives the
 * same value to the top and bottom tile at each index. Start stores MoveSpeed as a fraction of
 * this RectTransform's width.
 */
using System.Linq;
using UnityEngine;

public class BoundaryLiveSpectrumController : MonoBehaviour
{
	private void Start()
	{
		this.NormalizedMoveSpeed = this.MoveSpeed / base.GetComponent<RectTransform>().rect.width;
	}

	public void Beat()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Tiles are spread evenly from StartTop to EndTop and shifted by Normalized, wrapping past the
	/// end. With 4 tiles and an offset of 0.25 they sit at 0.25, 0.5, 0.75 and 0.0.
	/// </summary>
	public void SetPosition(BoundaryLiveSpectrumTileController[] Tiles, float Normalized)
	{
		Vector3 startPosition = this.StartTop.position;
		Vector3 endPosition = this.EndTop.position;
		for (int i = 0; i < Tiles.Length; i++)
		{
			float fraction = Normalized + (float)i / Tiles.Length;
			// Vector3.Lerp clamps its factor, so a negative result here, which a negative
			// Normalized would give, places the tile at the start point.
			fraction %= 1f;
			Tiles[i].transform.position = Vector3.Lerp(startPosition, endPosition, fraction);
		}
	}

	public void SetSpectrum(float[] _spectrums)
	{
		// With the default scale of 10, a sample of 0.05 becomes 0.5 before the curve, and any
		// sample from 0.1 up clamps to 1.
		float[] values = _spectrums.Select((float spectrum) => this.ValueCurve.Evaluate(Mathf.Clamp(spectrum * this.SpectrumScale, 0f, 1f))).ToArray();
		// _spectrums and BottomTiles each need at least as many entries as TopTiles.
		for (int i = 0; i < this.TopTiles.Length; i++)
		{
			this.TopTiles[i].SetSpectrum(values[i]);
			this.BottomTiles[i].SetSpectrum(values[i]);
		}
	}

	public AnimationCurve ValueCurve;

	public float MoveSpeed;

	public float SpectrumScale = 10f;

	public BoundaryLiveSpectrumTileController[] TopTiles;

	public BoundaryLiveSpectrumTileController[] BottomTiles;

	public Transform StartTop;

	public Transform EndTop;

	public Transform StartBottom;

	public Transform EndBottom;

	public Animator Anim;

	private float NormalizedMoveSpeed;

	private float NormalizedPosition;
}
