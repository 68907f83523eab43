/*
 * Saves the typed name under "PlayerName", writes PlayerPrefs to disk, then loads the scene named
 * in nextScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class InputNameScene : MonoBehaviour
{
    public string nextScene;
    
    [Header("References")]
    public TMP_InputField inputName;

    public void OnEndEdit()
    {
        string text = inputName.text;
        PlayerPrefs.SetString("PlayerName", text);
        PlayerPrefs.Save();
        SceneManager.LoadScene(nextScene);
    }
}
