using UnityEngine;

/// <summary>
/// Automatically creates TouchInputHandler instance at game start.
/// Attach this to any GameObject in your first scene, or it will auto-initialize.
/// </summary>
public class TouchInputInitializer : MonoBehaviour
{
	/// <summary>
	/// Runs before the first scene loads, so the handler exists even if no scene contains this
	/// component.
	/// </summary>
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	private static void Initialize()
	{
		// Awake on the new handler already calls DontDestroyOnLoad, so the call below repeats it.
		if (TouchInputHandler.Instance == null)
		{
			GameObject handler = new GameObject("[TouchInputHandler]");
			handler.AddComponent<TouchInputHandler>();
			DontDestroyOnLoad(handler);
		}
	}
}
