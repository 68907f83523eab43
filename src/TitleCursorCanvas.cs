/*
 * Moves a custom cursor with the pointer each frame; while stamper mode is active, the next
 * primary press spawns the stamp prefab at the cursor, stores it as LastStampRect, leaves stamper
 * mode and restores the stamper button's image.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleCursorCanvas : MonoBehaviour
{
    public Vector2 hotspot;

	[Space]
	public bool isActivated = false;

	[Header("References")]
	public RectTransform canvasRect;
	public RectTransform cursorRect;
	public RectTransform stampLayerRect;

	[Space]
	public Image stamperImage;
	[Space]
	public TitleStamperButton stamperButton;
	[Space]
	public GameObject stampPrefab;

	public AudioSource stampSound;

	public RectTransform LastStampRect { get; private set; }

	void Update()
	{
		UpdatePosition();

		if (isActivated && TouchInputHandler.GetPrimaryButtonDown())
		{
			SpawnStamp();
			ActivateStamperCursor(false);
			stamperButton.Return();
		}
	}

	private void UpdatePosition()
	{
		// Convert mouse position to UI space, add hotspot and target the pivot for cursorRect
		RectTransformUtility.ScreenPointToLocalPointInRectangle(
			canvasRect, 
			TouchInputHandler.GetInputPosition(), 
			null, 
			out Vector2 localPoint
		);
		// The hotspot offsets the drawn cursor from the pointer position.
		cursorRect.anchoredPosition = localPoint + hotspot;
	}

	public void ActivateStamperCursor(bool activate = true) {
		stamperImage.enabled = activate;
		// Hides the system cursor while the stamper image stands in for it.
		Cursor.visible = !activate;
		isActivated = activate;
	}

	private void SpawnStamp()
	{
		var stamp = Instantiate(stampPrefab, stampLayerRect);
		var rt = stamp.GetComponent<RectTransform>();
		rt.anchoredPosition = cursorRect.anchoredPosition;  // spawn at cursor
		LastStampRect = rt;
		stampSound.Play();
	}
}
