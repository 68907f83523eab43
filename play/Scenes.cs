/*
 * Builds every scene in code and registers each builder under its scene name, for the engine to
 * call when that scene loads. A builder creates objects with the Place, Picture, Text and Canvas
 * helpers, adds the game's scripts, and fills their fields and their button or input-field
 * listeners as an inspector would. The engine runs a builder with waking held off and calls Awake,
 * OnEnable and Start only afterwards, so every field set here is in place before any script runs.
 * Objects that scripts copy at run time are built without a parent and passed to Engine.Prefab,
 * which takes them out of the scene.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scenes as the editor saves them: objects, components, inspector values and button bindings.
/// Positions are offsets from the parent's centre on a 1920 x 1080 overlay canvas; art is blank, a
/// sprite is a name.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These keys are the names that scenes load by: Program starts at Title, and the nextScene,
    /// nextLevelName and nextLevel fields set below name the others.
    /// </summary>
    public static void Register()
    {
        SceneManager.builders["Title"] = Title;
        SceneManager.builders["InputName"] = InputName;
        SceneManager.builders["Rules"] = Rules;
        SceneManager.builders["Level"] = Level;
        SceneManager.builders["Ending"] = Ending;
    }

    static void Title()
    {
        RectTransform canvas = Canvas("Canvas");
        TitleScene title = new GameObject("TitleScene").AddComponent<TitleScene>();
        title.highscore = Picture("Highscore", canvas, 0, 380, 520, 120, "highscore-panel").gameObject;
        // The text is a child of the panel, so it is active, and shown, only while the panel is.
        title.highscoreText = Text("HighscoreText", title.highscore.transform, 0, 0, 480, 80, "");
        StampToGoOn(canvas, "InputName");
        Music();
        new GameObject("EventSystem").AddComponent<EventSystem>();
    }

    static void InputName()
    {
        RectTransform canvas = Canvas("Canvas");
        TMP_InputField field = Picture("NameField", canvas, 0, 0, 600, 80, "name-field").gameObject.AddComponent<TMP_InputField>();
        InputNameScene scene = new GameObject("InputNameScene").AddComponent<InputNameScene>();
        scene.nextScene = "Rules";
        scene.inputName = field;
        // The lambda drops the string that onEndEdit passes and calls OnEndEdit with no argument.
        // This scene adds no EventSystem; the host's type command invokes onEndEdit directly.
        field.onEndEdit.AddListener(text => scene.OnEndEdit());
    }

    static void Rules()
    {
        RectTransform canvas = Canvas("Canvas");
        new GameObject("RuleScene").AddComponent<RuleScene>();
        Text("RulesText", canvas, 0, 250, 1400, 400, "Tape over every marked line of the paper, then stamp it to hand it in. "
            + "Pick a tool on the left: tape, stamper or pen. A right click puts the tool down; a right click or the pen on a strip takes it off. "
            + "Stamp here to begin.");
        StampToGoOn(canvas, "Level");
        new GameObject("EventSystem").AddComponent<EventSystem>();
    }

    /// <summary>
    /// The stamper button, the area that takes the stamp and the cursor canvas that carries it.
    /// </summary>
    static void StampToGoOn(RectTransform canvas, string nextScene)
    {
        // On a canvas centred at 960,540, the area's world centre is 1260,390 and its corners are
        // 940,210 and 1580,570.
        Image area = Picture("StampArea", canvas, 300, -150, 640, 360, "stamp-here");
        StampAreaToNextLevel stampArea = area.gameObject.AddComponent<StampAreaToNextLevel>();
        stampArea.nextLevelName = nextScene;
        // A click on the area calls OnStamped on the component whose nextLevelName was just set.
        area.gameObject.AddComponent<Button>().onClick.AddListener(stampArea.OnStamped);

        Image stamper = Picture("Stamper", canvas, -600, -300, 200, 200, "stamper");
        TitleStamperButton stamperButton = stamper.gameObject.AddComponent<TitleStamperButton>();
        stamper.gameObject.AddComponent<Button>().onClick.AddListener(stamperButton.OnPressed);

        // This is a second root canvas, created after the main one, so its stamp layer and cursor
        // come later in hierarchy order and are listed after the scene in show output.
        RectTransform cursorCanvasRect = Canvas("TitleCursorCanvas");
        TitleCursorCanvas cursorCanvas = cursorCanvasRect.gameObject.AddComponent<TitleCursorCanvas>();
        cursorCanvas.canvasRect = cursorCanvasRect;
        cursorCanvas.stampLayerRect = Place("StampLayer", cursorCanvasRect, 0, 0, 1920, 1080);
        // The cursor is a zero-size point: children placed at 0,0 centre on it, so moving this one
        // rect moves every tool image under it.
        cursorCanvas.cursorRect = Place("Cursor", cursorCanvasRect, 0, 0, 0, 0);
        cursorCanvas.stamperImage = Picture("StamperImage", cursorCanvas.cursorRect, 0, 0, 200, 200, "stamper-cursor");
        // The image starts disabled, so show skips it; with raycastTarget off it cannot take
        // clicks meant for the buttons beneath it.
        cursorCanvas.stamperImage.enabled = false;
        cursorCanvas.stamperImage.raycastTarget = false;
        cursorCanvas.stamperButton = stamperButton;
        cursorCanvas.stampPrefab = StampPrefab();
        cursorCanvas.stampSound = Sound(cursorCanvasRect.gameObject, "stamp");
        stamperButton.cursorCanvas = cursorCanvas;
    }

    static void Level()
    {
        RectTransform canvas = Canvas("Canvas");
        LevelManager manager = new GameObject("LevelManager").AddComponent<LevelManager>();
        manager.nextLevel = "Ending";
        manager.ropeSound = Sound(manager.gameObject, "rope");
        manager.rope = (RectTransform)Picture("Rope", canvas, -1300, 440, 5200, 12, "rope").transform;

        // This is the tape strip prefab. It is 1 wide, with its pivot at the left middle, so its
        // rect runs from 0 to its width and widening it extends the strip only to the right of
        // where it is placed.
        Image tape = Picture("TapeStrip", null, 0, 0, 1, 28, "tape");
        ((RectTransform)tape.transform).pivot = new Vector2(0, 0.5f);
        // This layer and the regions' tapeMask both use the name "Tape"; they must name the same
        // layer.
        tape.gameObject.layer = LayerMask.NameToLayer("Tape");
        tape.gameObject.AddComponent<BoxCollider2D>();
        // The strip leaves the scene, so it is never listed, updated or found; the drawers receive
        // it as tapePrefab.
        Engine.Prefab(tape.gameObject);
        // One tape asset and one region asset serve both documents, so a change to either one
        // affects both documents.
        var tapeParameters = ScriptableObject.CreateInstance<SO_TapeParameters>();
        var regionParameters = ScriptableObject.CreateInstance<SO_TextRegionParameters>();

        // Each outcome pairs a threshold with a headline, and the thresholds rise to 1. Document1
        // has two lines and two outcomes; Document2 has three of each.
        manager.documents = new List<GameObject>
        {
            Document("Document1", canvas, tape.gameObject, tapeParameters, regionParameters,
                "Black out the minister's name and the sum he took.",
                new[] { "Minister Arlen Hale", "4 million in cash" },
                Outcome(0.5f, "Ministry denies rumours of a cash gift"),
                Outcome(1f, "Ministry praised for a spotless year")),
            Document("Document2", canvas, tape.gameObject, tapeParameters, regionParameters,
                "Hide the plant, the river and the number of sick.",
                new[] { "Northgate chemical plant", "the Vell river", "212 residents" },
                Outcome(0.3f, "Officials look into a small spill"),
                Outcome(0.6f, "River water declared safe to drink"),
                Outcome(1f, "Town celebrates its cleanest river"))
        };
        manager.instructionsText = Text("Instructions", canvas, -700, 250, 440, 400, "");

        // Each tool's name also serves as its sprite name. The buttons stand at x -800, from y
        // -100 down to -400, 150 apart.
        foreach ((string name, CursorState tool, float y) in new[] { ("TapeTool", CursorState.Tape, -100f), ("StamperTool", CursorState.Stamper, -250f), ("PenTool", CursorState.Pen, -400f) })
        {
            Image image = Picture(name, canvas, -800, y, 120, 120, name);
            ToolButton toolButton = image.gameObject.AddComponent<ToolButton>();
            toolButton.designatedTool = tool;
            image.gameObject.AddComponent<Button>().onClick.AddListener(toolButton.SwitchTool);
        }

        manager.otherPapers = Place("OtherPapers", canvas, 0, 0, 1920, 1080).gameObject;
        Image newspaperImage = Picture("Newspaper", null, 0, 0, 460, 320, "newspaper");
        Newspaper newspaper = newspaperImage.gameObject.AddComponent<Newspaper>();
        // These fields point into the prefab's own tree. Instantiate redirects such references to
        // the copy, so in each copy they refer to that copy's own transform and headline.
        newspaper.rectTransform = (RectTransform)newspaperImage.transform;
        newspaper.newspaperText = Text("Headline", newspaperImage.transform, 0, 0, 420, 200, "");
        newspaper.targetPosition = new Vector2(650, -150);
        Engine.Prefab(newspaperImage.gameObject);
        manager.newspaperPrefab = newspaperImage.gameObject;
        manager.newspaperInitialPosition = new Vector2(1400, -150);

        Image slipImage = Picture("ReviewSlip", null, 0, 0, 300, 160, "review-slip");
        ReviewSlip slip = slipImage.gameObject.AddComponent<ReviewSlip>();
        slip.rectTransform = (RectTransform)slipImage.transform;
        slip.reviewSlipText = Text("Score", slipImage.transform, 0, 0, 260, 80, "");
        slip.targetPosition = new Vector2(650, 250);
        Engine.Prefab(slipImage.gameObject);
        manager.reviewSlipPrefab = slipImage.gameObject;
        manager.reviewSlipInitialPosition = new Vector2(1400, 250);

        Image indicatorImage = Picture("NextPaperIndicator", canvas, 780, 420, 240, 120, "next-paper");
        manager.nextPaperIndicator = indicatorImage.gameObject.AddComponent<NextPaperIndicator>();
        manager.nextPaperIndicator.image = indicatorImage;
        manager.nextPaperIndicator.endShiftSprite = new Sprite { name = "end-of-shift" };

        RectTransform endLevel = Place("EndLevel", canvas, 0, 0, 1920, 1080);
        manager.endLevelCanvas = endLevel.gameObject.AddComponent<CanvasGroup>();
        Result result = Place("Result", endLevel, 0, 40, 600, 800).gameObject.AddComponent<Result>();
        result.paperImage = Picture("ResultPaper", result.transform, 0, 0, 600, 800, null);
        result.rankText = Text("Rank", result.transform, 0, 100, 200, 120, "");
        result.sealImage = Picture("Seal", result.transform, 200, -260, 160, 160, null);
        result.excellent = new Sprite { name = "excellent" };
        result.promotion = new Sprite { name = "promotion" };
        result.laidOff = new Sprite { name = "laid-off" };
        result.redSeal = new Sprite { name = "red-seal" };
        result.greenSeal = new Sprite { name = "green-seal" };
        result.purpleSeal = new Sprite { name = "purple-seal" };
        manager.finalScoreText = Text("FinalScore", endLevel, 0, -440, 400, 80, "");

        RectTransform cursorCanvasRect = Canvas("CursorCanvas");
        CursorCanvas cursorCanvas = cursorCanvasRect.gameObject.AddComponent<CursorCanvas>();
        cursorCanvas.canvasRect = cursorCanvasRect;
        cursorCanvas.levelManager = manager;
        cursorCanvas.stampLayer = Place("StampLayer", cursorCanvasRect, 0, 0, 1920, 1080);
        cursorCanvas.cursorRect = Place("Cursor", cursorCanvasRect, 0, 0, 0, 0);
        cursorCanvas.taperCursor = Picture("TaperCursor", cursorCanvas.cursorRect, 0, 0, 120, 60, "taper-cursor").gameObject;
        cursorCanvas.stamperCursor = Picture("StamperCursor", cursorCanvas.cursorRect, 0, 0, 160, 160, "stamper-cursor").gameObject;
        cursorCanvas.stampPrefab = StampPrefab();
        cursorCanvas.stampSound = Sound(cursorCanvasRect.gameObject, "stamp");

        AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        // Both arrays list the tape first and the stamper second.
        audio.cursors = new[] { cursorCanvas.taperCursor, cursorCanvas.stamperCursor };
        audio.switchSound = new[] { Sound(audio.gameObject, "tape-switch"), Sound(audio.gameObject, "stamper-switch") };
        audio.tapeSound = Sound(audio.gameObject, "tape");

        Music();
        new GameObject("EventSystem").AddComponent<EventSystem>();
    }

    /// <summary>
    /// A paper with its tape drawer, one text region a line and the tape layer above them.
    /// </summary>
    static GameObject Document(string name, RectTransform canvas, GameObject tapePrefab, SO_TapeParameters tapeParameters,
        SO_TextRegionParameters regionParameters, string instructions, string[] lines, params NewsOutcome[] outcomes)
    {
        // Every paper is placed at the canvas centre at 700 by 820, so all the documents occupy
        // the same spot.
        Image paper = Picture(name, canvas, 0, 0, 700, 820, "paper");
        Document document = paper.gameObject.AddComponent<Document>();
        document.instructions = instructions;
        document.outcomes = new List<NewsOutcome>(outcomes);

        for (int i = 0; i < lines.Length; i++)
        {
            // Line i sits 250 - 200·i above the paper's centre: 250, 50 and -150 for three lines,
            // all inside the paper's half height of 410.
            TextMeshProUGUI line = Text("Region" + (i + 1), paper.transform, 0, 250 - 200 * i, 460, 30, lines[i]);
            TextRegion region = line.gameObject.AddComponent<TextRegion>();
            region.tapeMask = LayerMask.GetMask("Tape");
            region.textRegionParameters = regionParameters;
            // The collider's size matches the line's 460 by 30 text box.
            line.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(460, 30);
        }

        TapeDrawer drawer = paper.gameObject.AddComponent<TapeDrawer>();
        drawer.canvasRect = canvas;
        drawer.documentRect = (RectTransform)paper.transform;
        // The tape layer is added after the regions, so it follows them in hierarchy order and in
        // show output.
        drawer.tapeParent = Place("Tape", paper.transform, 0, 0, 700, 820);
        drawer.tapeParameters = tapeParameters;
        drawer.tapePrefab = tapePrefab;
        return paper.gameObject;
    }

    static NewsOutcome Outcome(float threshold, string news) => new NewsOutcome { threshold = threshold, news = news };

    /// <summary>
    /// The ending adds neither music nor an EventSystem: only the note, with a title and a body
    /// that both start empty.
    /// </summary>
    static void Ending()
    {
        RectTransform canvas = Canvas("Canvas");
        CiEArrestNote note = Picture("ArrestNote", canvas, 0, 0, 900, 1000, "arrest-note").gameObject.AddComponent<CiEArrestNote>();
        note.titleText = Text("NoteTitle", note.transform, 0, 380, 800, 140, "");
        note.bodyText = Text("NoteBody", note.transform, 0, -60, 800, 640, "");
    }

    static void Music()
    {
        GameObject music = new GameObject("bgmPlayer");
        // The AudioSource is added before bgmPlayer; the engine wakes both only after the builder
        // returns, in the order they were added.
        Sound(music, "bgm");
        music.AddComponent<bgmPlayer>();
    }

    static GameObject StampPrefab()
    {
        Image stamp = Picture("Stamp", null, 0, 0, 160, 160, "stamp");
        stamp.raycastTarget = false;
        Engine.Prefab(stamp.gameObject);
        return stamp.gameObject;
    }

    /// <summary>
    /// An overlay canvas: at the screen's centre with the screen's size.
    /// </summary>
    static RectTransform Canvas(string name)
    {
        // A root's position is its local position, so the canvas centre is 960,540 and its rect
        // spans 0,0 to 1920,1080; offsets placed on it count from the screen centre.
        RectTransform canvas = Place(name, null, 960, 540, 1920, 1080);
        canvas.gameObject.AddComponent<Canvas>();
        return canvas;
    }

    static RectTransform Place(string name, Transform parent, float x, float y, float width, float height)
    {
        // The cast holds because every GameObject is built with a RectTransform as its transform.
        var rt = (RectTransform)new GameObject(name).transform;
        rt.SetParent(parent);
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(width, height);
        return rt;
    }

    static Image Picture(string name, Transform parent, float x, float y, float width, float height, string sprite)
    {
        Image image = Place(name, parent, x, y, width, height).gameObject.AddComponent<Image>();
        image.sprite = sprite == null ? null : new Sprite { name = sprite };
        return image;
    }

    static TextMeshProUGUI Text(string name, Transform parent, float x, float y, float width, float height, string text)
    {
        TextMeshProUGUI tmp = Place(name, parent, x, y, width, height).gameObject.AddComponent<TextMeshProUGUI>();
        tmp.text = text;
        return tmp;
    }

    static AudioSource Sound(GameObject go, string clip)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = new AudioClip { name = clip };
        return source;
    }
}
