/*
 * Asset setting how much of a text region tape must cover, and the sampling grid used to measure
 * it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SO_TextRegionParameters", menuName = "Scriptable Objects/SO_TextRegionParameters")]
public class SO_TextRegionParameters : ScriptableObject
{
	public float requiredCoverage = 0.75f; // 75%
	[Space]
	public int samplesX = 6; // grid resolution horizontally
	public int samplesY = 3; // grid resolution vertically
}
