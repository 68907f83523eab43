/*
 * Plays the game from standard input: once the scene builders are registered and the title scene
 * is started, Player.Do turns each line into settings of the shared Input state and a fixed run of
 * Engine.Frame calls. A press is set before one frame and released for a later one. The show
 * command prints each visible image or text with its corners, then the cursor's visibility. An
 * unknown or malformed command goes to standard error and runs no frame.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host: starts the game at the title, plays the typed commands, one a line, and quits at the
/// end of the input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Start loads the first scene through the builder registered under its name, so
        // registration has to come first.
        Scenes.Register();
        Engine.Start("Title");

        string line;
        // ReadLine gives null at the end of the input, which ends the loop and the program; a
        // command runs all its frames before the next line is read.
        while ((line = System.Console.ReadLine()) != null)
            Player.Do(line);
    }
}

/// <summary>
/// Turns a typed command into the input of the frames it takes.
/// </summary>
public static class Player
{
    /// <summary>
    /// The least count of numbers each command needs after its name; extra words are ignored.
    /// </summary>
    static readonly Dictionary<string, int> numbersNeeded = new Dictionary<string, int>
    {
        ["move"] = 2, ["click"] = 2, ["rightclick"] = 2, ["drag"] = 4, ["space"] = 0, ["type"] = 0,
        ["tap"] = 2, ["doubletap"] = 2, ["hold"] = 2, ["wait"] = 1, ["show"] = 0
    };

    public static void Do(string line)
    {
        string[] words = line.Trim().Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        // A word that is not an invariant-culture number becomes NaN instead of failing, so only
        // the numbers a command needs are checked: "type hello" passes, while "click 5" and "wait
        // soon" do not.
        float[] n = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : float.NaN).ToArray();
        if (!numbersNeeded.TryGetValue(words[0], out int needed) || n.Length < needed || n.Take(needed).Any(float.IsNaN))
        {
            System.Console.Error.WriteLine("unknown command: " + line);
            return;
        }

        switch (words[0])
        {
            case "move":
                Input.mousePosition = new Vector2(n[0], n[1]);
                Engine.Frame();
                break;
            case "click":
            case "rightclick":
                int button = words[0] == "click" ? 0 : 1;
                Input.mousePosition = new Vector2(n[0], n[1]);
                Input.SetMouseButton(button, true);
                Engine.Frame();
                Input.SetMouseButton(button, false);
                Engine.Frame();
                break;
            case "drag":
                Input.mousePosition = new Vector2(n[0], n[1]);
                Input.SetMouseButton(0, true);
                Engine.Frame();
                // Ten frames move the pressed pointer 10 % of the way each and end exactly on the
                // end point: drag 0 0 100 0 visits x 10, 20 … 100, which makes 12 frames with the
                // press and the release.
                for (int i = 1; i <= 10; i++)
                {
                    Input.mousePosition = Vector2.LerpUnclamped(new Vector2(n[0], n[1]), new Vector2(n[2], n[3]), i / 10f);
                    Engine.Frame();
                }
                Input.SetMouseButton(0, false);
                Engine.Frame();
                break;
            case "space":
                Input.SetKey(KeyCode.Space, true);
                Engine.Frame();
                Input.SetKey(KeyCode.Space, false);
                Engine.Frame();
                break;
            case "type":
                TMP_InputField field = Object.FindObjectOfType<TMP_InputField>();
                if (field == null)
                {
                    System.Console.Error.WriteLine("no input field on screen");
                    return;
                }
                // Drops the first five characters of the trimmed line, so inner spaces survive:
                // "type  Ann" with two spaces gives " Ann", and a bare "type" gives an empty name.
                field.text = line.Trim().Length > 4 ? line.Trim().Substring(5) : "";
                field.onEndEdit.Invoke(field.text);
                Engine.Frame();
                break;
            case "tap":
                Finger(n[0], n[1], TouchPhase.Began, TouchPhase.Ended);
                break;
            case "doubletap":
                Finger(n[0], n[1], TouchPhase.Began, TouchPhase.Ended, TouchPhase.Began, TouchPhase.Ended);
                break;
            case "hold":
                // Began, then 59 Stationary, then Ended: 61 frames, just over a second at 60
                // frames a second.
                Finger(n[0], n[1], Enumerable.Repeat(TouchPhase.Stationary, 59).Prepend(TouchPhase.Began).Append(TouchPhase.Ended).ToArray());
                break;
            case "wait":
                // Runs frames while the count is below seconds times 60: wait 0.5 runs 30 frames,
                // wait 0.01 runs one, and zero or a negative time runs none.
                for (int i = 0; i < n[0] * 60; i++)
                    Engine.Frame();
                break;
            case "show":
                System.Console.Write(Show());
                break;
        }
    }

    /// <summary>
    /// One frame a phase of the first touch; the mouse follows the finger, as on a touch screen.
    /// </summary>
    static void Finger(float x, float y, params TouchPhase[] phases)
    {
        Input.mousePosition = new Vector2(x, y);
        foreach (TouchPhase phase in phases)
        {
            // The touch lasts only its own frame and is cleared afterwards, so none carries over
            // to the next frame or command; a doubletap takes four frames.
            Input.touches.Add(new Touch { position = new Vector2(x, y), phase = phase });
            Engine.Frame();
            Input.touches.Clear();
        }
    }

    /// <summary>
    /// Every active object with a visible image or a text, in hierarchy order, then the system
    /// cursor.
    /// </summary>
    public static string Show()
    {
        var screen = new StringBuilder();
        foreach (GameObject go in Engine.Hierarchy())
        {
            Image image = go.GetComponent<Image>();
            TMP_Text text = go.GetComponent<TMP_Text>();
            // An enabled image with some alpha wins over a text on the same object and shows its
            // sprite name, or "none" when it has no sprite. Otherwise an enabled text is shown
            // quoted, with newlines escaped so that each object stays on one row.
            string look = image && image.enabled && image.color.a > 0 ? (image.sprite ? image.sprite.name : "none")
                : text && text.enabled ? "\"" + text.text.Replace("\n", "\\n") + "\"" : null;
            if (look == null)
                continue;

            var rt = (RectTransform)go.transform;
            Vector2 position = rt.position;
            Rect rect = rt.rect;
            // The corners are the pivot's world point plus the pivot-relative rect, rounded. For
            // example, Title's Highscore panel sits at 960+0, 540+380 with a size of 520 by 120,
            // so it prints 700,860 1220,980.
            screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} {1:0},{2:0} {3:0},{4:0} {5}",
                go.name, position.x + rect.xMin, position.y + rect.yMin, position.x + rect.xMax, position.y + rect.yMax, look));
        }
        screen.AppendLine(Cursor.visible ? "cursor shown" : "cursor hidden");
        return screen.ToString();
    }
}
