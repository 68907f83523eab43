/*
 * Decides whether tape covers enough of a box collider: GetCoverStatus samples an even grid inside
 * the padded bounds, counts points overlapping tapeMask, and stores the pass/fail result in
 * isCovered.
 */
using UnityEngine;

public class TextRegion : MonoBehaviour
{
	public bool isCovered = false;

	[Space]
	public LayerMask tapeMask;

	[Header("References")]
	public SO_TextRegionParameters textRegionParameters;
	[Space]
	public BoxCollider2D regionCollider;

	private float requiredCoverage => textRegionParameters.requiredCoverage;
	private float samplesX => textRegionParameters.samplesX;
	private float samplesY => textRegionParameters.samplesY;

	private void Awake()
	{
		if (regionCollider == null)
		{
			regionCollider = GetComponent<BoxCollider2D>();
		}
	}

	void Update()
	{

	}

	public bool GetCoverStatus()
	{
		var b = regionCollider.bounds;

		int sampleCount = 0, hitCount = 0;

		// Make padding relative to region size so thin regions are sampled correctly.
		float padX = b.size.x * 0.05f;
		// The grid is inset 5% of the width and 10% of the height from each edge.
		float padY = b.size.y * 0.1f;

		float minX = b.min.x + padX, maxX = b.max.x - padX;
		float minY = b.min.y + padY, maxY = b.max.y - padY;

		for (int sy = 0; sy < samplesY; sy++)
		{
			// Handle rows=1 -> center row
			float ty = (samplesY == 1) ? 0.5f : sy / (samplesY - 1);
			float y = Mathf.Lerp(minY, maxY, ty);

			for (int sx = 0; sx < samplesX; sx++)
			{
				// Handle cols=1 -> center column
				float tx = (samplesX == 1) ? 0.5f : sx / (samplesX - 1);
				float x = Mathf.Lerp(minX, maxX, tx);

				Vector2 p = new Vector2(x, y);

				sampleCount++;
				if (Physics2D.OverlapPoint(p, tapeMask) != null) hitCount++;
			}
		}

		// With the default 18 samples and 0.75 required, 14 hits (0.78) pass and 13 (0.72) fail;
		// zero samples count as uncovered.
		float cov = (sampleCount == 0) ? 0f : (float)hitCount / sampleCount;
		return isCovered = cov >= requiredCoverage;
	}
}
