/*
 * Fills the note's title and body with the player name saved under "PlayerName", rewriting both
 * texts each time the object is enabled.
 */
using TMPro;
using UnityEngine;

public class CiEArrestNote : MonoBehaviour
{
    [Header("References")]
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI bodyText;
    /// <summary>
    /// Read from PlayerPrefs on each access, so the name InputNameScene saved in an earlier scene
    /// appears here.
    /// </summary>
    public string playerName => PlayerPrefs.GetString("PlayerName");
    
    private void OnEnable()
    {
        titleText.text = "Chief-in-Editor " + playerName + "\nUnder Police Audit Over Editorial Compliance"; 
        bodyText.text = "Content Director " + playerName +" is currently planned to be put under trial for suspicious of recent editorial approvals. This suspicion includes promoting propaganda, concealing public information, gaslighting masses for personal/organization gain.\nThe arrest will begin by the start of next week.\nThis is a confidential document.";
    }
}
