/*
 * Draws a UI cursor that follows the pointer and acts on the tool that LevelManager says is held.
 * Each frame a secondary press drops back to the default cursor, the graphic moves to the pointer,
 * and a primary press while holding the stamper places a stamp. A stamp on the current document is
 * parented to it and ends the round after half a second. A miss lands on a separate layer and
 * keeps the stamper in hand. Tool buttons are shown or hidden to match the held tool.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CursorCanvas : MonoBehaviour
{
    [Header("References")]
    public RectTransform canvasRect;
    public RectTransform cursorRect;
    public Transform stampLayer;

    [Space(10)]
    public LevelManager levelManager;

    [Space(10)]
    public GameObject taperCursor;
    public GameObject stamperCursor;
    public ToolButton[] allTools;

    [Space(10)]
    public GameObject stampPrefab;
    public AudioSource stampSound;

    public Vector2 hotspot = Vector2.zero;

    void Awake()
    {
        if (levelManager == null)
            levelManager = FindObjectOfType<LevelManager>();

        // Replaces any Inspector list with the scene's ToolButtons; FindObjectsOfType skips
        // inactive objects, so only buttons active at Awake are collected.
        allTools = FindObjectsOfType<ToolButton>();
    }

    void Start()
    {
        // Inactive children are included so the hidden tool graphics also stop catching raycasts
        // and never block clicks on the UI under the cursor.
        Image[] images = cursorRect.GetComponentsInChildren<Image>(true);
        foreach (var img in images)
        {
            img.raycastTarget = false;
        }

        UpdateCursor(levelManager.currentCursorState);
    }

    void Update()
    {
        // This runs before the stamp test, so when both buttons go down in the same frame the
        // cursor returns to default and no stamp is placed.
        if (TouchInputHandler.GetSecondaryButtonDown() && levelManager.currentCursorState != CursorState.Default)
        {
            SwitchBackToDefaultCursor();
        }
        
        UpdatePosition();

        if (TouchInputHandler.GetPrimaryButtonDown() && levelManager.currentCursorState == CursorState.Stamper)
        {
            stampSound.Play(); // Before SpawnRealStampAndEndRound() because endround destroys this, therefore audio wont play since too far away from the Cam object
            SpawnRealStampAndEndRound();
        }
            
    }

    void UpdatePosition()
    {
        // The null camera fits an overlay canvas; hotspot then offsets the graphic from the
        // pointer by a fixed amount.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, TouchInputHandler.GetInputPosition(), null, out Vector2 localPoint); // Get the ui flat position of the cursor
        cursorRect.anchoredPosition = localPoint + hotspot; // Move the flat cursor to follow the actual cursor
    }

    public void UpdateCursor(CursorState state)
    {
        // At most one custom graphic is active; the system cursor is hidden only while the Tape or
        // Stamper graphic is showing.
        taperCursor.SetActive(state == CursorState.Tape);
        stamperCursor.SetActive(state == CursorState.Stamper);

        // Does not hide the actual cursor in the default state
        Cursor.visible = state == CursorState.Default || (!taperCursor.activeSelf && !stamperCursor.activeSelf);
    }

    private void SwitchBackToDefaultCursor()
    {
        // The manager is updated first because UpdateToolsStatus compares each button against its
        // state.
        levelManager.currentCursorState = CursorState.Default;
        UpdateCursor(CursorState.Default); // For the hiding to work
        UpdateToolsStatus();
    }

    private void UpdateToolsStatus()
    {
        foreach (ToolButton t in allTools)
        {
            // The button for the held tool is hidden and every other button is shown, so after
            // returning to Default every button whose tool is not Default reappears.
            bool isCorrectType = t.designatedTool == levelManager.currentCursorState;
            t.gameObject.SetActive(!isCorrectType);
        }
    }

    void SpawnRealStampAndEndRound()
    {
        if (stampPrefab == null || canvasRect == null || levelManager?.currentDocument == null)
            return;

        // Determine camera for UI conversions (null for Overlay canvases)
        Canvas canvasForRaycast = canvasRect.GetComponentInParent<Canvas>();
        // World-space and camera canvases need their camera for screen-to-rect conversion; overlay
        // canvases take null.
        Camera cam = (canvasForRaycast != null && canvasForRaycast.renderMode != RenderMode.ScreenSpaceOverlay)
            ? canvasForRaycast.worldCamera
            : null;

        RectTransform docRT = levelManager.currentDocument.GetComponent<RectTransform>();
        if (docRT == null)
            return;

        if (RectTransformUtility.RectangleContainsScreenPoint(docRT, TouchInputHandler.GetInputPosition(), cam))
        {
            // Slam onto the paper
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(docRT, TouchInputHandler.GetInputPosition(), cam, out Vector2 localOnDoc))
                return;

            // Parented to the document, so the stamp travels with the paper when LevelManager
            // slides it off to the right.
            GameObject stampInstance = Instantiate(stampPrefab, docRT);
            RectTransform stampRT;
            if (stampInstance.TryGetComponent(out stampRT))
            {
                stampRT.anchoredPosition = localOnDoc;
                stampRT.localRotation = Quaternion.identity;
                stampRT.localScale = Vector3.one;
            }

            // Switch back, then end round after a delay
            SwitchBackToDefaultCursor();
            // The half-second delay lets the stamp show before EndRound moves the paper; the
            // cursor is already default, so another click cannot stamp meanwhile.
            StartCoroutine(InvokeEndRoundDelayed(0.5f));
        }
        else
        {
            // Missed the paper: place onto stampLayer

            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, TouchInputHandler.GetInputPosition(), cam, out Vector2 localOnCanvas))
                return;

            // A missed stamp stays on stampLayer and the Stamper state is kept, so the player can
            // try again without ending the round.
            GameObject stampInstance = Instantiate(stampPrefab, stampLayer);
            RectTransform stampRT;
            if (stampInstance.TryGetComponent(out stampRT))
            {
                stampRT.anchoredPosition = localOnCanvas;
                stampRT.localRotation = Quaternion.identity;
                stampRT.localScale = Vector3.one;
            }
        }
    }

    IEnumerator InvokeEndRoundDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Finds EndRound by name on the manager's runtime type, public or not; if the manager is
        // gone or has no such method, the coroutine ends quietly.
        var mi = levelManager?.GetType().GetMethod("EndRound", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
        if (mi == null) yield break;
        mi.Invoke(levelManager, null);
    }

}
