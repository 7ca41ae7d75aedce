/*
 * Checks the persistence side of the game. KeyTable converts key names to and from KeyCode values.
 * Settings, key bindings and counts written by RankingManager.SetSaveData come back after
 * Play.Restart. Score tables insert new scores by rank. The settings test changes AllManager
 * fields, saves, restarts, and compares each field after the reload. The ranking test loads a
 * table with GetRanking before every SetRanking on it.
 */
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void KeyTableNamesGoBothWays()
    {
        var table = new KeyTable();
        Assert.Equal("LeftShift", table.GetKeyString(KeyCode.LeftShift));
        Assert.Equal(KeyCode.JoystickButton7, table.GetKeyCode("JoystickButton7"));
        // Unknown names map to KeyCode.None rather than throwing.
        Assert.Equal(KeyCode.None, table.GetKeyCode("NoSuchKey"));
        // A digit string is not read as the numeric value of a KeyCode either.
        Assert.Equal(KeyCode.None, table.GetKeyCode("3"));
    }

    [Fact]
    public void SettingsKeysAndCountsLoadBackFromTheBase64File()
    {
        Play.Boot();
        Play.Keys("");
        AllManager all = Play.Manager();
        all.keyConfig[0, 0] = KeyCode.A;
        all.keyConfig[1, 4] = KeyCode.JoystickButton9;
        all.bgm_sound = 40;
        all.spellCard = 2;
        all.difficulty = 3;
        all.shotId = new[] { 2, 1, 6 };
        // This play count is read back below through DisplayRanking, at the same two indices.
        all.rankingManager.AddPlayCount(3, 2);
        all.rankingManager.AddSpellCardChallenge(1, 5);
        all.rankingManager.SetSaveData();
        // Key bindings are saved by name, row by row. The new binding replaces the first one.
        Assert.Contains("\"keyConfig\":[\"A\",\"X\",\"None\",\"LeftShift\",\"Escape\"", Play.SaveJson());

        // Restarting reloads everything from the save file, so each field below is what survived
        // the round trip.
        Play.Restart();
        Play.Keys("");
        all = Play.Manager();
        Assert.Equal(KeyCode.A, all.keyConfig[0, 0]);
        Assert.Equal(KeyCode.JoystickButton9, all.keyConfig[1, 4]);
        Assert.Equal(40, all.bgm_sound);
        Assert.Equal(2, all.spellCard);
        Assert.Equal(3, all.difficulty);
        Assert.Equal(new[] { 2, 1, 6 }, all.shotId);
        Assert.Equal(1, all.rankingManager.GetSpellCardChallenge(1, 5));
        all.rankingManager.DisplayRanking(3, 2, all.playerData);
        // The play count added before the restart is displayed as 1.
        Assert.Equal("1", Play.Line(Play.Keys(""), "playCount").Substring("playCount: ".Length));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void NewScoreTakesTheFirstRowItBeatsAndTiesStayBelow()
    {
        Play.Boot();
        Play.Keys("");
        RankingManager ranking = Play.Manager().rankingManager;
        RankingSet table = Play.Manager().playerData;
        // Table 0 starts with 100000 to 10000 in steps of 10000. 85000 goes in below 90000, and
        // 10000 drops off the bottom.
        ranking.GetRanking(0, 0);
        ranking.SetRanking(0, 0, 85000, table, new[] { 1, 2, 5 });
        Assert.Equal(new object[] { 100000, 90000, 85000, 80000, 70000, 60000, 50000, 40000, 30000, 20000 }, Column(ranking));
        // rankingFlag is still false after a score that entered the table.
        Assert.False(table.rankingFlag);

        ranking.GetRanking(1, 0);
        ranking.SetRanking(1, 0, 80000, table, new[] { 1, 2, 5 });
        // Row 2 and row 3 both hold 80000. Row 2's date column holds the placeholder "----/--/--
        // --:--".
        Assert.Equal(80000, ranking.ranking[2, 1]);
        Assert.Equal("----/--/-- --:--", ranking.ranking[2, 2]);
        Assert.Equal(80000, ranking.ranking[3, 1]);

        ranking.GetRanking(2, 0);
        ranking.SetRanking(2, 0, 5000, table, new[] { 1, 2, 5 });
        // 5000 is below every row: the flag is now set, and the bottom row keeps 10000.
        Assert.True(table.rankingFlag);
        Assert.Equal(10000, ranking.ranking[9, 1]);
    }

    /// <summary>
    /// Collects column 1 (the score) of all ten rows for a single comparison.
    /// </summary>
    static object[] Column(RankingManager ranking)
    {
        var scores = new object[10];
        for (int i = 0; i < 10; i++) scores[i] = ranking.ranking[i, 1];
        return scores;
    }
}
