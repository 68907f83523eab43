/*
 * Pressing zeroes the button image's alpha and starts stamper cursor mode; Return, which the
 * cursor canvas calls after stamping, sets alpha back to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleStamperButton : MonoBehaviour
{
	public Image stamperImage;

	[Header("References")]
	public TitleCursorCanvas cursorCanvas;

	private void Awake()
	{
		if (stamperImage == null)
		{
			stamperImage = GetComponent<Image>();
		}
	}

	public void OnPressed()
	{
		Color c = stamperImage.color;
		c.a = 0f;
		stamperImage.color = c;
		cursorCanvas.ActivateStamperCursor();
	}

	public void Return()
	{
		Color c = stamperImage.color;
		c.a = 1f;
		stamperImage.color = c;
	}
}
