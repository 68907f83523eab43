/*
 * Plays the game through Game: each test starts a scene, feeds commands such as click, drag, type,
 * tap and wait, and checks the screen lines, the kept console output and the saved PlayerPrefs. A
 * screen line reads as a name, two corners as x,y pairs, then a picture name or quoted text, so
 * Centre aims clicks from the corners and splitting on spaces picks out the rest. Tests expect
 * scene loads in the output as "scene" and a name, and sounds as "sound" and a clip.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, played through the program's scenes with the player's commands.
/// </summary>
public class JobTests
{
    [Fact]
    public void Title_shows_the_saved_high_score_and_hides_it_when_a_total_is_missing()
    {
        // Each test makes its own Game, so the prefs use a new temporary file; disposing it at the
        // end restores the console and deletes that file.
        using var game = new Game();
        // SetInt only changes the prefs held in memory, and the title reads them from there with
        // no Save.
        PlayerPrefs.SetInt("PlayerScore", 3);
        game.Start();
        Assert.Null(game.Line("Highscore"));

        PlayerPrefs.SetInt("TotalPossibleScore", 5);
        // Starting again rebuilds the title, now with both totals present.
        game.Start();
        Assert.EndsWith("\"3 / 5\"", game.Line("HighscoreText"));
    }

    [Fact]
    public void Stamping_inside_the_stamp_area_goes_on_after_the_delay_and_outside_it_does_not()
    {
        using var game = new Game();
        game.Start();
        // Centre takes the middle of the corners; corners 220,820 and 380,980 would give "300
        // 900".
        game.Do($"click {game.Centre("Stamper")}");
        Assert.Null(game.Line("Stamper"));
        Assert.NotNull(game.Line("StamperImage"));
        Assert.Contains("cursor hidden", game.Screen);

        // A stamp lands even outside the area: a 160-pixel square centred on the click, 300 ± 80
        // and 900 ± 80.
        game.Do("click 300 900");
        Assert.Equal("220,820 380,980 stamp", game.Line("Stamp(Clone)"));
        Assert.NotNull(game.Line("Stamper"));
        Assert.Null(game.Line("StamperImage"));
        Assert.Contains("cursor shown", game.Screen);
        // The stamper is back on its button, so this click stamps nothing and three seconds on the
        // scene is unchanged.
        game.Do($"click {game.Centre("StampArea")}", "wait 3");
        Assert.DoesNotContain("scene InputName", game.Output);

        // The wait is checked from both sides: no change at 1.9 seconds, name entry by 2.1.
        game.Do($"click {game.Centre("Stamper")}", $"click {game.Centre("StampArea")}", "wait 1.9");
        Assert.DoesNotContain("scene InputName", game.Output);
        game.Do("wait 0.2");
        Assert.Contains("scene InputName", game.Output);
    }

    [Fact]
    public void Name_entry_saves_the_name_as_typed_and_goes_on_to_the_rules()
    {
        using var game = new Game();
        game.Start("InputName");
        game.Do("type Ada Lovel");
        Assert.Contains("scene Rules", game.Output);
        // Reloading reads the prefs back from the file, so this shows the name was saved, not only
        // set in memory.
        game.ReloadPrefs();
        Assert.Equal("Ada Lovel", PlayerPrefs.GetString("PlayerName", null));

        game.Start("InputName");
        // An empty entry still stores a name, the empty string; the null default tells it from a
        // missing key.
        game.Do("type");
        game.ReloadPrefs();
        Assert.Equal("", PlayerPrefs.GetString("PlayerName", null));
    }

    [Fact]
    public void Rules_zero_the_running_totals()
    {
        using var game = new Game();
        PlayerPrefs.SetInt("PlayerScore", 3);
        PlayerPrefs.SetInt("TotalPossibleScore", 5);
        game.Start("Rules");
        // The -1 defaults would show if a key were missing, so both totals were written as zero.
        game.ReloadPrefs();
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerScore", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("TotalPossibleScore", -1));
    }

    [Fact]
    public void The_first_click_slides_the_documents_in_with_the_first_instructions()
    {
        using var game = new Game();
        game.Start("Level");
        Assert.StartsWith("-690,34 10,854", game.Line("Document1"));
        Assert.Equal("40,590 480,990 \"\"", game.Line("Instructions"));

        game.Do("click 1600 100", "wait 1");
        // The click slides Document1 1300 pixels right, from -690 to 610, while the next document
        // and the rope stay off screen.
        Assert.StartsWith("610,34 1310,854", game.Line("Document1"));
        Assert.StartsWith("-690,34", game.Line("Document2"));
        Assert.StartsWith("-1640,974", game.Line("Rope"));
        Assert.EndsWith("\"Black out the minister's name and the sum he took.\"", game.Line("Instructions"));
        // The level total is 5: the 2 of the first document and the 3 of the second, as the later
        // test scores them.
        Assert.Equal(5, Object.FindObjectOfType<LevelManager>().totalPossibleScore);
    }

    [Fact]
    public void A_tool_takes_the_place_of_its_button_and_a_right_click_puts_it_down()
    {
        using var game = new Game();
        game.StartLevel();
        game.Do($"click {game.Centre("TapeTool")}");
        Assert.Null(game.Line("TapeTool"));
        Assert.NotNull(game.Line("PenTool"));
        Assert.NotNull(game.Line("TaperCursor"));
        Assert.Contains("cursor hidden", game.Screen);
        Assert.EndsWith("sound tape-switch\n", game.Output);

        game.Do($"click {game.Centre("StamperTool")}");
        Assert.Null(game.Line("StamperTool"));
        Assert.NotNull(game.Line("TapeTool"));
        Assert.Null(game.Line("TaperCursor"));
        Assert.NotNull(game.Line("StamperCursor"));
        Assert.EndsWith("sound stamper-switch\n", game.Output);

        // A right click anywhere puts the held tool down.
        game.Do("rightclick 1600 100");
        Assert.All(new[] { "TapeTool", "StamperTool", "PenTool" }, tool => Assert.NotNull(game.Line(tool)));
        Assert.Null(game.Line("StamperCursor"));
        Assert.Contains("cursor shown", game.Screen);
    }

    [Fact]
    public void Tape_is_drawn_on_the_current_document_kept_to_nine_strips_and_taken_off_again()
    {
        using var game = new Game();
        game.StartLevel();
        // A strip spans the drag in x and is 28 pixels tall around its y: 694 - 14 = 680 to 694 +
        // 14 = 708.
        game.Do($"click {game.Centre("TapeTool")}", "drag 700 694 1250 694", "drag 1250 494 700 494");
        Assert.Equal(new[] { "TapeStrip(Clone) 700,680 1250,708 tape", "TapeStrip(Clone) 700,480 1250,508 tape" },
            game.Screen.Where(line => line.StartsWith("TapeStrip")));

        // None of these adds a strip: a drag beside the document, which spans x 610 to 1310, a
        // six-pixel drag, a click and an 11-pixel drag.
        game.Do("drag 300 694 500 694", "drag 2 694 8 694", "click 1000 600", "drag 1000 600 1011 600");
        Assert.Equal(2, game.Count("TapeStrip(Clone)"));

        // The loop drags at y 100, 140 up to 380, eight more and ten in all; nine are kept and the
        // first is now the 480 strip, so the oldest went.
        for (int y = 100; y <= 400; y += 40)
            game.Do($"drag 700 {y} 900 {y}");
        Assert.Equal(9, game.Count("TapeStrip(Clone)"));
        Assert.Equal("700,480 1250,508 tape", game.Line("TapeStrip(Clone)"));

        game.Do("rightclick 1000 494");
        Assert.Equal(8, game.Count("TapeStrip(Clone)"));
        // The pen removes the strip under its click, 86 to 114, leaving the 126 to 154 strip
        // first.
        game.Do($"click {game.Centre("PenTool")}", "click 800 100");
        Assert.Equal(7, game.Count("TapeStrip(Clone)"));
        Assert.Equal("700,126 900,154 tape", game.Line("TapeStrip(Clone)"));
    }

    [Fact]
    public void A_stamp_on_the_paper_scores_the_round_and_brings_the_headline_and_slip()
    {
        using var game = new Game();
        game.StartLevel();
        game.Do($"click {game.Centre("StamperTool")}", "click 1600 100", "wait 1");
        Assert.Equal("1520,20 1680,180 stamp", game.Line("Stamp(Clone)"));
        Assert.NotNull(game.Line("StamperCursor"));
        Assert.DoesNotContain("end round", game.Output);

        // A stamp on the paper puts the stamper back and ends the round between 0.45 and 0.55
        // seconds later.
        game.Do("click 960 300");
        Assert.Null(game.Line("StamperCursor"));
        Assert.NotNull(game.Line("StamperTool"));
        game.Do("wait 0.45");
        Assert.DoesNotContain("end round", game.Output);
        game.Do("wait 0.1");
        Assert.Contains("end round", game.Output);

        // Nothing was taped, so the first document scores none of its 2.
        game.Do("wait 2.5");
        Assert.StartsWith("1910,34", game.Line("Document1"));
        Assert.EndsWith("\"Egg is making stock market tremble with new discovery that make them square.\"", game.Line("Headline"));
        Assert.EndsWith("\"0 / 2\"", game.Line("Score"));

        game.Do("click 1600 100", "wait 1");
        Assert.StartsWith("610,34", game.Line("Document2"));
        Assert.EndsWith("\"Hide the plant, the river and the number of sick.\"", game.Line("Instructions"));

        game.Do($"click {game.Centre("TapeTool")}", "drag 700 694 1250 694", "drag 700 494 1250 494");
        game.Do($"click {game.Centre("StamperTool")}", "click 960 200", "wait 3");
        // Last takes the newest Headline line; the words lie between its first pair of quotes.
        Assert.Equal("River water declared safe to drink", game.Screen.Last(line => line.StartsWith("Headline")).Split('"')[1]);
        Assert.EndsWith("\"2 / 3\"", game.Screen.Last(line => line.StartsWith("Score")));
    }

    [Fact]
    public void The_level_ends_with_the_result_page_the_totals_and_the_way_on()
    {
        using var game = new Game();
        PlayerPrefs.SetInt("PlayerScore", 2);
        PlayerPrefs.SetInt("TotalPossibleScore", 5);
        game.StartLevel();
        game.Do($"click {game.Centre("TapeTool")}", "drag 700 694 1250 694", "drag 700 494 1250 494");
        game.Do($"click {game.Centre("StamperTool")}", "click 960 200", "wait 3", "click 1600 100", "wait 1");
        game.Do($"click {game.Centre("TapeTool")}", "drag 700 694 1250 694", "drag 700 294 1250 294");
        game.Do($"click {game.Centre("StamperTool")}", "click 960 200", "wait 1");
        // The totals are in the file before the result page shows: 2 + 4 = 6 and 5 + 5 = 10.
        Assert.EndsWith("end-of-shift", game.Line("NextPaperIndicator"));
        Assert.Null(game.Line("ResultPaper"));
        game.ReloadPrefs();
        Assert.Equal(6, PlayerPrefs.GetInt("PlayerScore"));
        Assert.Equal(10, PlayerPrefs.GetInt("TotalPossibleScore"));

        game.Do("click 1600 100", "wait 1.5");
        // The third field is the picture; the test accepts any of the listed pages and seals.
        Assert.Contains(game.Line("ResultPaper").Split(' ')[2], new[] { "excellent", "promotion" });
        Assert.EndsWith("\"B+\"", game.Line("Rank"));
        Assert.Contains(game.Line("Seal").Split(' ')[2], new[] { "red-seal", "green-seal", "purple-seal" });
        Assert.EndsWith("\"4 / 5\"", game.Line("FinalScore"));

        game.Do("space", "wait 0.7");
        Assert.DoesNotContain("scene Ending", game.Output);
        game.Do("wait 0.1");
        Assert.Contains("scene Ending", game.Output);
    }

    [Fact]
    public void The_arrest_note_names_the_saved_player()
    {
        using var game = new Game();
        PlayerPrefs.SetString("PlayerName", "Ada");
        game.Start("Ending");
        // Splitting into at most three parts keeps the text whole; show writes the note's line
        // break as a backslash and n.
        Assert.StartsWith("\"Chief-in-Editor Ada\\nUnder", game.Line("NoteTitle").Split(' ', 3)[2]);
        Assert.StartsWith("\"Content Director Ada is", game.Line("NoteBody").Split(' ', 3)[2]);
    }

    [Fact]
    public void The_title_music_plays_once_and_lasts_while_later_copies_destroy_themselves()
    {
        using var game = new Game();
        game.Start();
        bgmPlayer music = bgmPlayer.Instance;
        Assert.True(music.bgmSource.loop);
        game.Do($"click {game.Centre("Stamper")}", $"click {game.Centre("StampArea")}", "wait 2.5", "type Ada");
        game.Do($"click {game.Centre("Stamper")}", $"click {game.Centre("StampArea")}", "wait 2.5");
        Assert.Contains("scene Level", game.Output);
        // After four scenes one music player remains and its clip played once, so later copies
        // were dropped and the music was not restarted.
        Assert.Same(music, Object.FindObjectsOfType<bgmPlayer>().Single());
        Assert.Single(game.Output.Split('\n'), line => line == "sound bgm");
    }

    [Fact]
    public void Touch_works_through_the_handler_made_before_the_first_scene()
    {
        using var game = new Game();
        game.Start("Level");
        // The handler is first even when the game starts straight at the level.
        Assert.Equal("[TouchInputHandler]", Engine.Hierarchy()[0].name);

        game.Do("wait 1", "tap 1600 100");
        Assert.True(TouchInputHandler.GetSpaceDown());
        game.Do("wait 1");
        Assert.StartsWith("610,34", game.Line("Document1"));

        game.Do($"tap {game.Centre("TapeTool")}", "wait 1");
        Assert.NotNull(game.Line("TaperCursor"));
        // Holding puts the tool down, like a right click.
        game.Do("hold 1600 100");
        Assert.Null(game.Line("TaperCursor"));

        game.Do($"tap {game.Centre("TapeTool")}", "wait 1", "doubletap 1600 100");
        Assert.Null(game.Line("TaperCursor"));
        Assert.NotNull(game.Line("TapeTool"));

        // A third quick tap is a new single tap: the stamper picked by the second one stamps.
        game.Do("wait 1", "tap 1600 100", $"tap {game.Centre("StamperTool")}", "tap 1600 100");
        Assert.Equal("1520,20 1680,180 stamp", game.Line("Stamp(Clone)"));
    }
}
