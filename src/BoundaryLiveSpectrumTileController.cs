using UnityEngine;

public class BoundaryLiveSpectrumTileController : MonoBehaviour
{
	private void Start()
	{
		this.StartScale = this.Image.localScale;
	}

	public void SetSpectrum(float Normalized)
	{
		// The arguments are (value, min, max), so the height is StartScale.y clamped into the
		// range MaxScale to Normalized.
		this.Image.localScale = new Vector3(this.StartScale.x, Mathf.Clamp(this.StartScale.y, this.MaxScale, Normalized), 1f);
	}

	public float MaxScale;

	public Transform Image;

	private Vector3 StartScale;
}
