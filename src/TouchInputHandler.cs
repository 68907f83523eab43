using UnityEngine;

/// <summary>
/// Persistent singleton that maps mouse, keyboard and first-touch input onto one set of per-frame
/// flags.
/// </summary>
public class TouchInputHandler : MonoBehaviour
{
	public static TouchInputHandler Instance { get; private set; }

	[Header("Touch Settings")]
	[Tooltip("Maximum time between taps to count as double tap")]
	public float doubleTapThreshold = 0.3f;
	[Tooltip("Time to hold for long press")]
	public float longPressThreshold = 0.5f;

	private float lastTapTime;
	private float touchStartTime;
	private bool isTouching;
	private Vector2 touchStartPosition;
	private bool longPressTriggered;
	private bool isDoubleTap;

	// Button states
	private bool primaryDown;
	private bool primaryHeld;
	private bool primaryUp;
	private bool secondaryDown;
	private bool spaceDown;
	private Vector2 inputPosition;

	public bool PrimaryDown => primaryDown;
	public bool PrimaryHeld => primaryHeld;
	public bool PrimaryUp => primaryUp;
	public bool SecondaryDown => secondaryDown;
	public bool SpaceDown => spaceDown;
	public Vector2 InputPosition => inputPosition;

	private void Awake()
	{
		// Keeps the first instance; a later one, for example from a reloaded scene, removes its
		// own GameObject.
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	private void Update()
	{
		// Reset states
		primaryDown = false;
		primaryUp = false;
		secondaryDown = false;
		spaceDown = false;

		if (IsTouchDevice())
		{
			HandleTouchInput();
		}
		else
		{
			HandleMouseKeyboardInput();
		}
	}

	private bool IsTouchDevice()
	{
		// Falls back to the mouse whenever no finger is down, so the last touch's held state is
		// not cleared here.
		return Input.touchSupported && Input.touchCount > 0;
	}

	private void HandleTouchInput()
	{
		if (Input.touchCount == 0)
		{
			primaryHeld = false;
			isTouching = false;
			return;
		}

		Touch touch = Input.GetTouch(0);
		inputPosition = touch.position;

		switch (touch.phase)
		{
			case TouchPhase.Began:
				OnTouchBegan(touch);
				break;
			case TouchPhase.Stationary:
			case TouchPhase.Moved:
				OnTouchHeld(touch);
				break;
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				OnTouchEnded(touch);
				break;
		}
	}

	private void OnTouchBegan(Touch touch)
	{
		isTouching = true;
		// Unscaled time keeps taps working while timeScale is 0.
		touchStartTime = Time.unscaledTime; // Use unscaled for menu touch handling
		touchStartPosition = touch.position;
		longPressTriggered = false;

		// Check for double tap
		float timeSinceLastTap = Time.unscaledTime - lastTapTime;
		// A second tap within the threshold is secondary only; primary is not set, so it does not
		// start tape.
		isDoubleTap = timeSinceLastTap <= doubleTapThreshold;
		if (isDoubleTap)
		{
			// Double tap detected
			secondaryDown = true;
			// Zeroing lastTapTime makes a third quick tap count as a new single tap.
			lastTapTime = 0; // Reset to prevent triple tap
			return;
		}

		// Single tap - treat as primary down
		primaryDown = true;
		primaryHeld = true;
	}

	private void OnTouchHeld(Touch touch)
	{
		primaryHeld = true;

		// Check for long press
		if (!longPressTriggered && (Time.unscaledTime - touchStartTime) >= longPressThreshold)
		{
			// Long press -> secondary down
			secondaryDown = true;
			longPressTriggered = true;
		}
	}

	private void OnTouchEnded(Touch touch)
	{
		primaryUp = true;
		primaryHeld = false;
		isTouching = false;

		// Check if it was a short tap (not long press)
		float touchDuration = Time.unscaledTime - touchStartTime;
		// Only short taps record lastTapTime, so a long press never starts a double tap.
		if (touchDuration < longPressThreshold && !longPressTriggered)
		{
			// Short tap without hold -> space down (Return)
			spaceDown = true;

			// Record tap time for double tap detection; the second tap of a double tap keeps it reset
			if (!isDoubleTap) lastTapTime = Time.unscaledTime;
		}
	}

	private void HandleMouseKeyboardInput()
	{
		inputPosition = Input.mousePosition;

		primaryDown = Input.GetMouseButtonDown(0);
		primaryHeld = Input.GetMouseButton(0);
		primaryUp = Input.GetMouseButtonUp(0);
		secondaryDown = Input.GetMouseButtonDown(1);
		spaceDown = Input.GetKeyDown(KeyCode.Space);
	}

	/// <summary>
	/// Returns true on the frame primary button/touch is pressed
	/// </summary>
	public static bool GetPrimaryButtonDown()
	{
		// Without an instance these fall back to raw mouse and keyboard input.
		if (Instance != null) return Instance.PrimaryDown;
		return Input.GetMouseButtonDown(0);
	}

	/// <summary>
	/// Returns true while primary button/touch is held
	/// </summary>
	public static bool GetPrimaryButton()
	{
		if (Instance != null) return Instance.PrimaryHeld;
		return Input.GetMouseButton(0);
	}

	/// <summary>
	/// Returns true on the frame primary button/touch is released
	/// </summary>
	public static bool GetPrimaryButtonUp()
	{
		if (Instance != null) return Instance.PrimaryUp;
		return Input.GetMouseButtonUp(0);
	}

	/// <summary>
	/// Returns true on the frame secondary button/touch is pressed (right-click or double tap/long press)
	/// </summary>
	public static bool GetSecondaryButtonDown()
	{
		if (Instance != null) return Instance.SecondaryDown;
		return Input.GetMouseButtonDown(1);
	}

	/// <summary>
	/// Returns true on the frame space key or short tap is pressed
	/// </summary>
	public static bool GetSpaceDown()
	{
		if (Instance != null) return Instance.SpaceDown;
		return Input.GetKeyDown(KeyCode.Space);
	}

	/// <summary>
	/// Returns the current input position (first touch or mouse)
	/// </summary>
	public static Vector2 GetInputPosition()
	{
		if (Instance != null) return Instance.InputPosition;
		return Input.mousePosition;
	}
}
