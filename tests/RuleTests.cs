/*
 * Two tests drive a running Game: one sets a score percentage directly and checks the rank and
 * paper sprite that UpdateResult gives, the other lays tape by scripted drags and checks when a
 * text region reports itself covered.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on and that no job test reaches at their edges.
/// </summary>
public class RuleTests
{
    [Fact]
    public void The_rank_and_the_verdict_change_exactly_at_their_thresholds()
    {
        using var game = new Game();
        game.Start("Level");
        LevelManager manager = Object.FindObjectOfType<LevelManager>();
        Result result = manager.result;

        // Cases pair across each threshold, such as 0.684 giving C+ against 0.685 giving B, and
        // 0.7 laid off against 0.701 kept.
        foreach ((float percentage, string rank, bool laidOff) in new[] { (0f, "F", true), (0.684f, "C+", true), (0.685f, "B", true), (0.7f, "B", true), (0.701f, "B", false), (0.999f, "A+", false), (1f, "S", false) })
        {
            manager.scorePercantagePerLevel = percentage;
            result.UpdateResult();
            Assert.Equal(rank, result.rankText.text);
            Assert.Equal(laidOff, result.paperImage.sprite == result.laidOff);
        }
    }

    [Fact]
    public void A_region_is_covered_from_14_of_its_18_samples()
    {
        using var game = new Game();
        game.StartLevel();
        TextRegion region = Object.FindObjectsOfType<TextRegion>()[0];
        // These two strips leave x 1050 to 1100 untaped, so the region must stay uncovered.
        game.Do($"click {game.Centre("TapeTool")}", "drag 740 694 1050 694", "drag 1100 718 1180 718");
        Assert.False(region.GetCoverStatus());

        // This strip lies inside that gap.
        game.Do("drag 1070 718 1095 718");
        Assert.True(region.GetCoverStatus());
    }
}
