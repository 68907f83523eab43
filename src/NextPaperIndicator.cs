/*
 * Holds an image that LevelManager.EndLevel switches to endShiftSprite once the level's last
 * document is done.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextPaperIndicator : MonoBehaviour
{
    public Sprite endShiftSprite;

    [Header("References")]
    public LevelManager levelManager;

    [Space(10)]
    public Image image;
    void Awake()
    {
        if (levelManager == null)
            levelManager = FindObjectOfType<LevelManager>();
    }
    void Update()
    {

    }

    public void ChangeSprite()
    {
        image.sprite = endShiftSprite;
    }

}
