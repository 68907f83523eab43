using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Draws, trims and deletes tape strips on one document, and only while that document is the
/// current one in the level manager.
/// </summary>
public class TapeDrawer : MonoBehaviour
{
	public bool isPlacing = false;
	[SerializeField] private RectTransform activeTape;
	private Vector2 startTapePosition;

	[Header("References")]
	public RectTransform canvasRect;
	public RectTransform documentRect;
	public RectTransform tapeParent;
	[Space]
	public Document parentDocument;
	public LevelManager levelManager;
	private readonly List<RectTransform> placedTapes = new List<RectTransform>();

	[Space]
	public SO_TapeParameters tapeParameters;
	private float tapeHeight => tapeParameters.height;
	private float minTapeWidth => tapeParameters.minWidth;
	public GameObject tapePrefab;

	public AudioSource tapeSound;

	private void Awake()
	{
		if (parentDocument == null)
		{
			parentDocument = transform.GetComponent<Document>();
		}
		if (levelManager == null)
		{
			levelManager = FindObjectOfType<LevelManager>();
		}
		if (tapeSound == null)
		{
			tapeSound = FindObjectOfType<AudioManager>().tapeSound;
		}
	}

	void Update()
	{
		// Every document runs this Update, so without this guard one click would draw tape on all
		// of them.
		if (levelManager.currentDocumentIndex != parentDocument.index) return;

		if (TouchInputHandler.GetPrimaryButtonDown() && levelManager.currentCursorState == CursorState.Tape)
		{
			BeginTape();
		}

		if (TouchInputHandler.GetPrimaryButton() && isPlacing)
		{
			UpdateTape();
		}

		if (TouchInputHandler.GetPrimaryButtonUp() && isPlacing)
		{
			EndTape();
		}

		// remove tape objects if collide with scissors or pen while placing
		if (TouchInputHandler.GetSecondaryButtonDown() ||
			(TouchInputHandler.GetPrimaryButtonDown() && levelManager.currentCursorState == CursorState.Pen))
		{
			RemoveTape();
		}
	}

	private void BeginTape()
	{
		if (documentRect != null)
		{
			// Overlay canvases need a null camera for screen-point tests; other render modes need
			// the canvas camera.
			Camera? eventCamera = null;
			if (canvasRect)
			{
				Canvas? c = canvasRect.GetComponentInParent<Canvas>();
				if (c && c.renderMode != RenderMode.ScreenSpaceOverlay) eventCamera = c.worldCamera;
			}
			// A press outside the document starts no tape at all, and isPlacing stays false.
			if (!RectTransformUtility.RectangleContainsScreenPoint(documentRect, TouchInputHandler.GetInputPosition(), eventCamera)) return;
		}

		// Only start placing while the pointer is over a UI element
		if (EventSystem.current.IsPointerOverGameObject())
		{
			isPlacing = true;
			// Initialize tape object at mouse click position, sizing at 0 width and fixed height
			startTapePosition = ClampLocalToRect(GetMouseLocalPosition());
			GameObject tapeObj = Instantiate(tapePrefab, tapeParent);
			activeTape = tapeObj.GetComponent<RectTransform>();
			activeTape.anchoredPosition = startTapePosition;
			// Starts 1 unit wide rather than 0, so the strip can be seen before the first drag
			// frame.
			activeTape.sizeDelta = new Vector2(1, tapeHeight);
			tapeSound.Play();

			Debug.Log("Started placing tape");
		}
	}

	private void UpdateTape()
	{
		Vector2 currentLocal = ClampLocalToRect(GetMouseLocalPosition());
		// Negative dx means a drag to the left; the strip then starts at the pointer and its width
		// is -dx, so the width is never negative.
		float dx = currentLocal.x - startTapePosition.x;

		if (dx < 0f)
		{
			// Anchor right edge to the start point when dragging left
			activeTape.anchoredPosition = new Vector2(currentLocal.x, startTapePosition.y);
			activeTape.sizeDelta = new Vector2(-dx, tapeHeight);
		}
		else
		{
			// Anchor left edge to the start point when dragging right
			activeTape.anchoredPosition = new Vector2(startTapePosition.x, startTapePosition.y);
			activeTape.sizeDelta = new Vector2(dx, tapeHeight);
		}
	}

	private void EndTape()
	{
		// Cleared before the null check, so a lost activeTape still stops the drag.
		isPlacing = false;

		if (activeTape != null)
		{
			// Ensure box collider bounds match the final visual rect
			var bc = activeTape.GetComponent<BoxCollider2D>();
			if (bc != null)
			{
				// The collider is resized here only, so during a drag the tape collider does not
				// follow the visual rect.
				bc.size = activeTape.rect.size;
				bc.offset = activeTape.rect.center;
			}

			// Register placed tape and enforce max 9
			if (!DestroyIfTooThin(activeTape))
				RegisterTape(activeTape);
		}

		// Finish editing this piece of tape
		activeTape = null;
		tapeSound.Stop();
	}

	private void RegisterTape(RectTransform tape)
	{
		if (tape == null) return;
		placedTapes.Add(tape);
		EnforceTapeLimit();
	}

	private void EnforceTapeLimit()
	{
		const int maxTapes = 9;
		// Oldest first: an 11th strip removes entries 0 and 1 until 9 remain.
		while (placedTapes.Count > maxTapes)
		{
			RectTransform oldest = placedTapes[0];
			placedTapes.RemoveAt(0);
			// Entries can already be destroyed, and Unity's null test skips them here.
			if (oldest)
			{
				Destroy(oldest.gameObject);
			}
		}
	}

	// Delete tape from scene if the cursor overlaps with it while clicking the mouse button
	private void RemoveTape()
	{
		// Hits only colliders on the "Tape" layer, at the world point under the pointer.
		Collider2D hit = Physics2D.OverlapPoint(GetMouseWorldPosition(), LayerMask.GetMask("Tape"));
		if (hit)
		{
			RectTransform rt = hit.GetComponent<RectTransform>();
			if (rt)
			{
				// Keeps the list in step so the limit count does not include deleted strips.
				placedTapes.Remove(rt);
			}
			Destroy(hit.gameObject);
		}
	}

	// Convert current mouse position to the parent's local coordinates
	private Vector2 GetMouseLocalPosition()
	{
		// Choose the space we’ll convert into
		RectTransform parentSpace = tapeParent ? tapeParent
									: (documentRect ? documentRect : canvasRect);

		// Pick the correct event camera (null for Overlay canvases)
		Camera? eventCamera = null;
		if (canvasRect)
		{
			var c = canvasRect.GetComponentInParent<Canvas>();
			if (c && c.renderMode != RenderMode.ScreenSpaceOverlay)
				eventCamera = c.worldCamera;
		} 

		RectTransformUtility.ScreenPointToLocalPointInRectangle(parentSpace, TouchInputHandler.GetInputPosition(), eventCamera, out Vector2 local);
		return local;
	}

	// Convert current mouse position to world coords, useful for world vs UI layer conflicts
	private Vector2 GetMouseWorldPosition()
	{
		RectTransform parentSpace = tapeParent ? tapeParent
									: (documentRect ? documentRect : canvasRect);

		// Pick the correct event camera (null for Overlay canvases)
		Camera? eventCamera = null;
		if (canvasRect)
		{
			var c = canvasRect.GetComponentInParent<Canvas>();
			if (c && c.renderMode != RenderMode.ScreenSpaceOverlay)
				eventCamera = c.worldCamera;
		}

		RectTransformUtility.ScreenPointToWorldPointInRectangle(parentSpace, TouchInputHandler.GetInputPosition(), eventCamera, out Vector3 world);
		return world;
	}

	// Clamp the position to one of the activateable bounds
	private Vector2 ClampLocalToRect(Vector2 localPos)
	{
		RectTransform parentSpace = tapeParent ? tapeParent
						: (documentRect ? documentRect : canvasRect);
		// With no space set the point passes through unclamped.
		if (parentSpace == null) return localPos;

		Rect r = parentSpace.rect;
		// Clamping in local space keeps both tape ends inside the parent rect, however far the
		// pointer leaves it.
		float x = Mathf.Clamp(localPos.x, r.xMin, r.xMax);
		float y = Mathf.Clamp(localPos.y, r.yMin, r.yMax);
		return new Vector2(x, y);
	}

	private bool DestroyIfTooThin(RectTransform tape)
	{
		if (tapeParameters == null) return false;

		if (tape.rect.width < minTapeWidth)
		{
			Destroy(tape.gameObject);
			activeTape = null;
			return true;
		}

		return false;
	}
}
