/*
 * Resets the running score totals in PlayerPrefs that each EndLevel adds to.
 */
using UnityEngine;

public class RuleScene : MonoBehaviour
{
    void Start()
    {
        PlayerPrefs.SetInt("PlayerScore", 0);
        PlayerPrefs.SetInt("TotalPossibleScore", 0);
        PlayerPrefs.Save();
    }
}
