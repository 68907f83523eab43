/*
 * Asset holding the tape strip's fixed height and minimum width.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SO_TapeParameters", menuName = "Scriptable Objects/SO_TapeParameters")]
public class SO_TapeParameters : ScriptableObject
{
	public float height = 28f;
	public float minWidth = 12f;
}
