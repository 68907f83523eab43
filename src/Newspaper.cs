/*
 * Slides a newspaper from wherever it was placed to targetPosition while turning it to a random
 * tilt, after setting its headline. Calling SlideIn again stops the running animation and starts a
 * new one from the current position and angle. LevelManager places each new paper at its start and
 * passes the round's news.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class Newspaper : MonoBehaviour
{
    [Header("References")]
    public RectTransform rectTransform;
    public TextMeshProUGUI newspaperText;

    public Vector2 targetPosition;
    /// <summary>
    /// Both bounds are zero by default, so the paper lands untilted unless a range is set.
    /// </summary>
    public Vector2 randomRotationRange = new Vector2(0f, 0f);
    public float slideInDuration = 0.6f;

    private Coroutine slideRoutine;

    public void SlideIn(string text)
    {
        newspaperText.text = text;

        if (slideRoutine != null)
            StopCoroutine(slideRoutine);

        slideRoutine = StartCoroutine(SlideInRoutine());
    }

    private IEnumerator SlideInRoutine()
    {
        Vector2 startPos = rectTransform.anchoredPosition;
        float startRot = rectTransform.localEulerAngles.z;

        Vector2 endPos = targetPosition;
        float endRot = Random.Range(randomRotationRange.x, randomRotationRange.y);

        float elapsed = 0f;
        // Time-based rather than frame-based, so the duration holds at any frame rate; Clamp01
        // keeps the last frame from passing the target.
        while (elapsed < slideInDuration)
        {
            elapsed += Time.deltaTime;

            float tLinear = Mathf.Clamp01(elapsed / slideInDuration);
            // Ease-out cubic to mimic strong finish
            float t = 1f - Mathf.Pow(1f - tLinear, 3f);

            rectTransform.anchoredPosition = Vector2.LerpUnclamped(startPos, endPos, t);
            Vector3 euler = rectTransform.localEulerAngles;
            // Euler angles read back in 0..360, so LerpAngle turns the short way, from 350 to -10 by
            // 0 rather than nearly a full circle.
            euler.z = Mathf.LerpAngle(startRot, endRot, t);
            rectTransform.localEulerAngles = euler;

            yield return null;
        }

        // Snap to final transform
        rectTransform.anchoredPosition = endPos;
        Vector3 finalEuler = rectTransform.localEulerAngles;
        finalEuler.z = endRot;
        rectTransform.localEulerAngles = finalEuler;
        // Cleared so a later SlideIn finds no routine left to stop.
        slideRoutine = null;
    }
}
