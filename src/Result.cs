/*
 * Fills the end-of-level result paper from LevelManager.scorePercantagePerLevel, which EndLevel
 * sets before it calls UpdateResult. UpdateResult chooses a paper sprite, a letter rank and a
 * random seal.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Serialization;


public class Result : MonoBehaviour
{
    [Header("References")]
    [FormerlySerializedAs("image")] public Image paperImage;
    public TextMeshProUGUI rankText;
    public Image sealImage;
    public LevelManager levelManager; // For getting score percentage

    [Space(10)]
    public Sprite excellent;
    public Sprite promotion;
    public Sprite laidOff;

    [Space(10)]
    public Sprite redSeal;
    public Sprite greenSeal;
    public Sprite purpleSeal;

    [Header("Sprite")]
    public float positiveThreshold = 0.7f;

    [Header("Rank Text")]
    public (float threshold, string rank)[] rankThresholds =
    {
        (0f, "F"),
        (0.371f, "D"),
        (0.449f, "D+"),
        (0.528f, "C"),
        (0.606f, "C+"),
        (0.685f, "B"),
        (0.764f, "B+"),
        (0.843f, "A"),
        (0.921f, "A+"),
        (1f, "S")
    };

    void Awake() // For explicit "initialization" than Start()
    {
        if (levelManager == null)
        {
            levelManager = FindObjectOfType<LevelManager>();
        }
    }

    public void UpdateResult()
    {
        UpdateSprite();
        UpdateRankText();
        UpdateSealSprite();
    }

    void UpdateSprite()
    {
        // The test is strictly greater, so exactly 0.7 counts as laid off; above it, the int
        // Range(0,2) returns 0 or 1 for an even pick between the two positive sprites.
        if (levelManager.scorePercantagePerLevel > positiveThreshold)
        {
            int rnd= UnityEngine.Random.Range(0,2); 
            if(rnd == 0){paperImage.sprite = excellent;}else{paperImage.sprite = promotion;}
        }
        else
        {
            paperImage.sprite = laidOff;
        }
    }

    void UpdateRankText()
    {
        float percentage = levelManager.scorePercantagePerLevel;

        string currentRank = "F";

        // Walks down from the highest threshold and keeps the first one met, so the array must
        // stay in ascending order; for example, 0.6 gives "C", since 0.606 is not met but 0.528
        // is.
        for (int i = rankThresholds.Length - 1; i >= 0; i--)
        {
            if (percentage >= rankThresholds[i].threshold)
            {
                currentRank = rankThresholds[i].rank;
                break;
            }
        }

        rankText.text = currentRank;
    }

    void UpdateSealSprite()
    {
        // The int overload excludes its maximum, so 0, 1 and 2 each pick one seal with equal
        // chance.
        int sealIndex = UnityEngine.Random.Range(0, 3);

        if (sealIndex == 0)
            sealImage.sprite = redSeal;
        else if (sealIndex == 1)
            sealImage.sprite = greenSeal;
        else
            sealImage.sprite = purpleSeal;
    }
}
