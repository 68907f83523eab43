/*
 * Runs one level as a series of documents shown one at a time. Start parks every paper off-screen
 * to the left and waits for a first press, then the rope and all papers slide right by 1300. Each
 * EndRound scores the current paper by its covered regions, slides it out, shows a newspaper
 * picked by the round's ratio and a review slip, and waits for a press before the next paper comes
 * in. After the last paper, EndLevel stores the totals and fills the result screen, and Space
 * fades it out and loads nextLevel. isInTransition blocks EndRound while papers move.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;
using NaughtyAttributes;

public class LevelManager : MonoBehaviour
{
    [Header("Level")]
    public CursorState currentCursorState;
    [Space(10)]
    public string nextLevel;

    [Space(10)]
    public List<GameObject> documents;
    public Document currentDocument;
    public int currentDocumentIndex;

    [Space(10)]
    public bool isInTransition;

    /// <summary>
    /// Cached from currentDocument and refreshed whenever that changes, so EvaluateGame scores the
    /// right paper.
    /// </summary>
    private TextRegion[] textRegions;
    private Coroutine forceEndLevelCoroutine;

    [Header("Score")]
    public int totalPossibleScore;
    public int currentScore;
    /// <summary>
    /// The level's covered-to-possible ratio, read by Result when EndLevel calls UpdateResult.
    /// </summary>
    public float scorePercantagePerLevel;

    [Space(10)]
    public int totalPossibleScoreThisRound;
    public int scoreGainedThisRound;
    /// <summary>
    /// The last round's ratio, which MoveDocument reads to pick the newspaper outcome.
    /// </summary>
    [FormerlySerializedAs("scorePercentage")] public float scorePercentagePerRound;

    // For optimizing the code by not writing it twice
    private (int, int) evaluation;
    private bool waitingForNextLevelInput;
    private bool isLoadingNextLevel;

    [Header("Other Documents")]
    public Vector2 reviewSlipInitialPosition;
    public Vector2 newspaperInitialPosition;
    private RectTransform previousNewspaper;

    [Header("References")]
    public LevelConfig currentLevelConfig;

    [Space(10)]
    public GameObject otherPapers;
    public TextMeshProUGUI instructionsText;
    public RectTransform rope;
    public CanvasGroup endLevelCanvas;
    public TextMeshProUGUI finalScoreText;
    public NextPaperIndicator nextPaperIndicator;

    [Space(10)]
    public GameObject reviewSlipPrefab;
    public GameObject newspaperPrefab;

    [Space]
    public Result result;
    public AudioSource ropeSound;


    void Awake()
    {
        result = FindObjectOfType<Result>();

    }

    void Start()
    {
        // Each Document has already counted its regions, because Awake runs before Start for
        // objects present when the scene loads.
        GetTotalPossibleScore();

        // The first listed paper starts as current, so documents must be non-empty and in play
        // order.
        currentDocument = documents[0].GetComponent<Document>();
        GetTextRegionsFromCurrentDocument();

        RepositionDocuments();

        instructionsText.text = string.Empty;

        isInTransition = true; // For the intro
        StartCoroutine(BeginLevelAfterInput());

        endLevelCanvas.gameObject.SetActive(false);
    }

    void Update()
    {
    }

    IEnumerator ForceEndLevel()
    {
        Debug.Log("Forcing end level in 6 seconds...");
        yield return new WaitForSeconds(6);
        EndLevel();
        forceEndLevelCoroutine = null;
    }
    void RepositionDocuments()
    {
        for (int i = 0; i < documents.Count; i++)
        {
            GameObject doc = documents[i];

            RectTransform rt = doc.GetComponent<RectTransform>();
            // Example: document 0 goes to x -1300 and document 1 to -2600, so one 1300 slide
            // brings the first to 0 and leaves the next waiting at -1300.
            rt.anchoredPosition = new Vector2(-1300 * (i + 1), -96);
        }
    }

    public (int, int) EvaluateGame() // (current score, total score)
    {
        if (textRegions == null || textRegions.Length == 0)
        {
            GetTextRegionsFromCurrentDocument();
        }

        int correctRedactions = 0; // Current score/inked score/alr-tainted
        int totalRedactions = textRegions.Length; // Total score/all-possible score/max reactions

        foreach (var region in textRegions)
        {
            // A region adds a point only when GetCoverStatus reports it covered.
            if (region.GetCoverStatus())
            {
                correctRedactions++;
            }
        }

        return (correctRedactions, totalRedactions);
    }

    public void EndRound()
    {
        Debug.Log("end round");

        // Stamps during the intro, the outro, or the between-round animation are ignored, so one
        // paper cannot be scored twice.
        if (isInTransition)
        {
            return;
        }

        // Single evaluation step
        evaluation = EvaluateGame();
        // Example: 3 of 4 regions covered gives 0.75.
        scorePercentagePerRound = (float)evaluation.Item1 / evaluation.Item2;

        // currentDocumentIndex advances in MoveDocument once the results are shown, so this holds
        // when that counter matches this paper's list position.
        if (currentDocument.index == currentDocumentIndex)
        {
            scoreGainedThisRound = evaluation.Item1;
            totalPossibleScoreThisRound = evaluation.Item2;

            isInTransition = true;

            // The paper is passed as context because currentDocument switches to the next paper a
            // few lines below, before the coroutine reads the outcomes.
            StartCoroutine(MoveDocument(currentDocument.GetComponent<RectTransform>(), 1300, 0.5f, true, currentDocument));
            StartCoroutine(MoveDocument(rope, 1300, 0.5f));
        }

        // Added outside the check above, so every call that passes isInTransition adds this
        // round's covered count.
        currentScore += evaluation.Item1;

        int index = documents.IndexOf(currentDocument.gameObject);

        // On the last paper the level ends and currentDocument stays put; otherwise the next paper
        // becomes current and its regions are cached.
        if (index >= documents.Count - 1)
        {
            Debug.Log("End of Level");
            EndLevel();
            return;
        }
        else
        {
            currentDocument = documents[index + 1].GetComponent<Document>();
            GetTextRegionsFromCurrentDocument();
        }
    }

    void EndLevel()
    {
        Debug.Log("End Level");
        // Set before result.UpdateResult, which reads it for the rank and the sprite; for example,
        // 14 of 20 gives 0.7.
        scorePercantagePerLevel = (float)currentScore / totalPossibleScore;

        nextPaperIndicator.ChangeSprite();
        result.UpdateResult();

        isInTransition = true; // For intro and outro

        StartCoroutine(ShowResultScreen());

        finalScoreText.text = $"{currentScore} / {totalPossibleScore}";

        // These keys are running totals across levels; RuleScene resets both to zero.
        PlayerPrefs.SetInt("PlayerScore", PlayerPrefs.GetInt("PlayerScore", 0) + currentScore);
        PlayerPrefs.SetInt("TotalPossibleScore", PlayerPrefs.GetInt("TotalPossibleScore", 0) + totalPossibleScore);
        PlayerPrefs.Save();
    }

    IEnumerator ShowResultScreen()
    {
        yield return new WaitForSeconds(0.5f);

        while (!TouchInputHandler.GetPrimaryButtonDown())
            yield return null;

        endLevelCanvas.gameObject.SetActive(true);
        // Input stays blocked until alpha reaches 1, so the buttons cannot be used on a
        // half-visible screen.
        float fadeDuration = 1f;
        endLevelCanvas.alpha = 0;
        endLevelCanvas.interactable = false;
        endLevelCanvas.blocksRaycasts = false;

        float t = 0;
        while (t < fadeDuration)
        {
            t += Time.deltaTime / fadeDuration;
            endLevelCanvas.alpha = Mathf.Lerp(0, 1, t);
            yield return null;
        }

        endLevelCanvas.alpha = 1;
        endLevelCanvas.interactable = true;
        endLevelCanvas.blocksRaycasts = true;

        // Started rather than yielded; the flags in WaitForNextLevelInput stop a second start from
        // waiting twice.
        StartCoroutine(WaitForNextLevelInput());
    }

    IEnumerator BeginLevelAfterInput()
    {

        // isInTransition was set in Start, so EndRound ignores stamps until this slide ends.
        while (!TouchInputHandler.GetPrimaryButtonDown())
            yield return null;

        StartCoroutine(MoveDocument(rope, 1300, 0.5f));
        foreach (GameObject doc in documents)
        {
            RectTransform docRT = doc.GetComponent<RectTransform>();
            StartCoroutine(MoveDocument(docRT, 1300, 0.5f));
        }

        // The wait matches the 0.5 s slide, so the instructions appear once the first paper is in
        // place.
        yield return new WaitForSecondsRealtime(0.5f);
        SetInstructionsText();
        isInTransition = false;
    }
    IEnumerator MoveDocument(RectTransform rt, float distanceToTheRight, float duration, bool isActiveDocument = false, Document documentContext = null)
    {
        if (isActiveDocument)
        {
            StartCoroutine(UpdateInstructions()); // Because this is a coroutine, the update instructions still kicks in at the correct time even though it is scripted before EndRound()
        }

        ropeSound.Play();

        Vector2 start = rt.anchoredPosition;
        Vector2 targetPosition = start + new Vector2(distanceToTheRight, 0f);

        // Open to-the-right movement
        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime / duration;
            // Smoothstep starts and ends slowly: t = 0.25 gives 0.156 and t = 0.5 gives 0.5.
            float smooth = t * t * (3f - 2f * t); // Smoothstep easing
            rt.anchoredPosition = Vector2.LerpUnclamped(start, targetPosition, smooth);
            yield return null;
        }
        // Snaps exactly to start plus distance, since t can pass 1 on the last frame.
        rt.anchoredPosition = targetPosition;

        if (isActiveDocument)
        {
            yield return new WaitForSecondsRealtime(0.25f);

            // Resolve outcomes from context document if provided; otherwise fallback to current
            var outcomes = (documentContext != null ? documentContext : currentDocument).outcomes;
            string currentOutcomeString = "";
            // Scans from the last outcome back and takes the first threshold the ratio meets, so
            // outcomes must be in ascending order; for example, thresholds 0, 0.5 and 0.8 with a
            // ratio of 0.6 pick the 0.5 entry.
            for (int i = outcomes.Count - 1; i >= 0; i--)
            {
                if (scorePercentagePerRound >= outcomes[i].threshold)
                {
                    Debug.Log(scorePercentagePerRound);
                    currentOutcomeString = outcomes[i].news;
                    break;
                }
            }

            // If outcomes list is empty or threshold not reached, use a placeholder
            if (currentOutcomeString == "")
            {
                currentOutcomeString = "Egg is making stock market tremble with new discovery that make them square.";
            }

            if (previousNewspaper != null)
            {
                // The older newspaper moves 707 to the left to make room for the new one.
                StartCoroutine(MoveDocument(previousNewspaper, -707, 0.5f));
            }

            // Each round adds one newspaper and one review slip under otherPapers; only the latest
            // newspaper is kept for the next shift.
            GameObject newspaperInstance = Instantiate(newspaperPrefab, otherPapers.transform);
            RectTransform newspaperRT = newspaperInstance.GetComponent<RectTransform>();
            newspaperRT.anchoredPosition = newspaperInitialPosition;

            Newspaper newspaper = newspaperInstance.GetComponent<Newspaper>();
            newspaper?.SlideIn(currentOutcomeString);

            previousNewspaper = newspaperRT;

            yield return new WaitForSecondsRealtime(0.5f);

            string scoreString = $"{scoreGainedThisRound} / {totalPossibleScoreThisRound}";

            GameObject reviewSlipInstance = Instantiate(reviewSlipPrefab, otherPapers.transform);
            RectTransform reviewSlipRT = reviewSlipInstance.GetComponentInChildren<RectTransform>();
            reviewSlipRT.anchoredPosition = reviewSlipInitialPosition;

            ReviewSlip reviewSlip = reviewSlipInstance.GetComponentInChildren<ReviewSlip>();
            reviewSlip?.SlideIn(scoreString);

            // Advanced after the results are shown, so the next EndRound's index check matches the
            // next paper.
            currentDocumentIndex++;

            while (!TouchInputHandler.GetPrimaryButtonDown())
                yield return null;
            // Open to-the-right movement
            StartCoroutine(MoveDocument(rope, 1300, 0.5f));
            foreach (GameObject doc in documents)
            {
                RectTransform docRT = doc.GetComponent<RectTransform>();
                // The finished paper already moved out by 1300 above; skipping it here keeps it
                // from moving a second time.
                if (docRT == rt) 
                    continue;
                // Open to-the-right movement
                StartCoroutine(MoveDocument(docRT, 1300, 0.5f));
            }

            // Cleared only after the press, so no round can end while the results are on screen.
            isInTransition = false;
        }
    }

    IEnumerator UpdateInstructions()
    {
            yield return new WaitForSecondsRealtime(0.25f);
            SetInstructionsText();
    }
    IEnumerator WaitForNextLevelInput() // For going to the next level screens
    {
        // Both flags stop a second coroutine from waiting or loading while one is already running.
        if (waitingForNextLevelInput || isLoadingNextLevel)
            yield break;

        waitingForNextLevelInput = true;

        // This polls Space each frame, not the primary button used elsewhere in the level.
        while (!TouchInputHandler.GetSpaceDown())
            yield return null;
        
        waitingForNextLevelInput = false;

        yield return StartCoroutine(PlayNextLevelSequence());
    }

    IEnumerator PlayNextLevelSequence()
    {
        if (isLoadingNextLevel)
            yield break;

        // With no scene name, it logs and stops before any fade, leaving the result screen as it
        // is.
        if (string.IsNullOrEmpty(nextLevel))
        {
            Debug.LogError("Next level scene name is not set.");
            yield break;
        }

        isLoadingNextLevel = true;

        endLevelCanvas.interactable = false;
        endLevelCanvas.blocksRaycasts = false;

        float fadeDuration = 0.75f;
        float t = 0f;
        // Fades alpha from 1 to 0 over 0.75 s with input blocked, then loads the scene.
        while (t < 1f)
        {
            t += Time.deltaTime / fadeDuration;
            endLevelCanvas.alpha = Mathf.Lerp(1, 0, t);
            yield return null;
        }

        SceneManager.LoadScene(nextLevel);
    }

    void SetInstructionsText()
    {
        instructionsText.text = currentDocument.instructions;
    }

    void GetTotalPossibleScore()
    {
        totalPossibleScore = 0;

        foreach (GameObject doc in documents)
        {
            Document document = doc.GetComponent<Document>();
            // This depends on each Document having counted its regions in its own Awake.
            totalPossibleScore += document.textRegionCount;
        }
    }

    void GetTextRegionsFromCurrentDocument()
    {
        textRegions = currentDocument.gameObject.GetComponentsInChildren<TextRegion>(); // Gets all text regions from the Document
    }
}
