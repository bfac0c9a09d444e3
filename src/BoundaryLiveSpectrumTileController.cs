using UnityEngine;

public class BoundaryLiveSpectrumTileController : MonoBehaviour
{
	private void Start()
	{
		this.StartScale = this.Image.localScale;
	}

	public void SetSpectrum(float Normalized)
	{
		// The height goes from StartScale.y at 0 to MaxScale at 1.
		this.Image.localScale = new Vector3(this.StartScale.x, Mathf.Lerp(this.StartScale.y, this.MaxScale, Normalized), 1f);
	}

	public float MaxScale;

	public Transform Image;

	private Vector3 StartScale;
}
