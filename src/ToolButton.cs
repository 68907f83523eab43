using System.Collections.Generic;
using UnityEngine;

public class ToolButton : MonoBehaviour
{
	public CursorState designatedTool;

	[Header("References")]
	public LevelManager levelManager;
	public CursorCanvas cursorCanvas;
	public List<ToolButton> allTools;

	private void Awake()
	{
		// Initialize levelmanager
		if (levelManager == null)
		{
			levelManager = FindObjectOfType<LevelManager>();
		}

		// Find cursorcanvas
		if (cursorCanvas == null)
		{
			cursorCanvas = FindObjectOfType<CursorCanvas>();
		}

		// Initialize all tool objects
		allTools = new List<ToolButton>(FindObjectsOfType<ToolButton>());
	}

	private void Start()
	{
		UpdateToolsStatus();
	}

	// Reference for button event
	public void SwitchTool() {
		// Change level manager mode
		levelManager.currentCursorState = designatedTool;
		// Switch all tool buttons
		UpdateToolsStatus();
		// Switch cursor image
		cursorCanvas.UpdateCursor(designatedTool);
	}

	private void UpdateToolsStatus()
	{
		// Check all tool states, set active_state to !designatedTool == currentState
		foreach (var t in allTools)
		{
			// The button of the tool in use is hidden, so only the other tools stay clickable.
			bool active_state = !(t.designatedTool == levelManager.currentCursorState);
			t.gameObject.SetActive(active_state);
		}
	}
}
