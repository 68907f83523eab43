/*
 * Shows the saved score on the title screen as "score / total"; for example, 7 and 10 give "7 /
 * 10". The display object stays hidden unless both PlayerPrefs keys exist.
 */
using TMPro;
using UnityEngine;

public class TitleScene : MonoBehaviour
{
    public GameObject highscore;
    public TMP_Text highscoreText;
    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.HasKey("PlayerScore") && PlayerPrefs.HasKey("TotalPossibleScore")) {
            int score = PlayerPrefs.GetInt("PlayerScore");
            int totalPossibleScore = PlayerPrefs.GetInt("TotalPossibleScore");
            highscore.SetActive(true);
            Debug.Log($"Highscore: {score} / {totalPossibleScore}");
            highscoreText.text = $"{score} / {totalPossibleScore}";
        } else {
            highscore.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
