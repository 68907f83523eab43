/*
 * Loads a named scene after a delay once a stamp lands inside a target rectangle: OnStamped reads
 * the title cursor canvas's last stamp, tests its position, and starts the timed load.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StampAreaToNextLevel : MonoBehaviour
{
    public string nextLevelName;
	[Header("References")]
	private TitleCursorCanvas titleCursorCanvas;
	[SerializeField]
	private float loadDelaySeconds = 2f;
	[SerializeField]
	private RectTransform targetAreaRect;

	private void Awake()
	{
		if (titleCursorCanvas == null)
		{
			// The field is private and not serialized, so it is found here.
			titleCursorCanvas = FindObjectOfType<TitleCursorCanvas>();
		}
		if (targetAreaRect == null)
		{
			targetAreaRect = GetComponent<RectTransform>();
		}
	}

	public void OnStamped()
	{
		RectTransform? stamp = titleCursorCanvas?.LastStampRect;
		// Does nothing until the first stamp has been placed.
		if (stamp == null) return;

		// Check if the stamp's position is within a specific bounds
		if (RectTransformUtility.RectangleContainsScreenPoint(targetAreaRect, stamp.position))
		{
			StartCoroutine(LoadNextLevelRoutine());
		}
	}

	System.Collections.IEnumerator LoadNextLevelRoutine() {
		yield return new WaitForSeconds(loadDelaySeconds);
		SceneManager.LoadScene(nextLevelName);
	}
}
