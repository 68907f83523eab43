/*
 * Slides the score slip from its placed position to targetPosition while turning it to a random
 * tilt, within ±10° by default, after writing the score text. Calling SlideIn again stops the
 * running animation and starts a new one from the current pose. LevelManager creates one slip per
 * round and passes a "covered / total" string.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class ReviewSlip : MonoBehaviour
{
    [Header("References")]
    public RectTransform rectTransform;
    public TextMeshProUGUI reviewSlipText;

    public Vector2 targetPosition;
    public Vector2 randomRotationRange = new Vector2(-10f, 10f);
    public float slideInDuration = 0.5f;

    private Coroutine slideRoutine;

    public void SlideIn(string text)
    {
        reviewSlipText.text = text;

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
        // Time-based, so the duration holds at any frame rate; Clamp01 keeps the last frame from
        // passing the target.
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
