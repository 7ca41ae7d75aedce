using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests
{
    static string Field(string screen) { return Play.Line(screen, "field:"); }

    [Fact]
    public void PracticeCardIsAnnouncedWithGaugeMarkerAndTimerAndItsTryIsKept()
    {
        Play.Boot();
        Play.StartRun(0, 1, 1, 0, 1);
        string screen = Play.Until("spellCardName(Clone): 魔符「因果応報の魔法」", 100, "Z");
        Assert.Contains(" se6", Play.Line(screen, "sound:"));
        Assert.Contains("lives 0 bombs 0", Field(screen));
        Assert.Contains("[enemyMarker(Clone)] lit at (-97, -232)", screen);
        Play.Until("spellTime: 47.", 10, "Z");
        screen = Play.Until("fill 0.9 at", 300, "Z");
        Assert.Contains("boss 22", Field(screen));

        screen = Play.Until("beginning:", 600, "Z");
        Assert.DoesNotContain("restart:", screen);
        Assert.Contains("lives -1", Field(screen));
        Assert.Contains("[gameStart] lit", Play.Press("DownArrow", "DownArrow", "Z"));
        Assert.Contains("\"saveSpellCardHistory_challenge\":[" + string.Join(",", new int[81]) + ",0,0,0,0,1,", Play.SaveJson());
        screen = Play.Press("DownArrow", "Z", "Z");
        Assert.Contains("name: 魔符「因果応報の魔法」\n", screen.Replace("\r", ""));
        Assert.Contains("score: 000/001\n", screen.Replace("\r", ""));
        Assert.Contains("gamemodeScore: 000/000\n", screen.Replace("\r", ""));
    }

    [Fact]
    public void UnshotBossTimesOutTheNonSpellAndTheSpellThenFalls()
    {
        Play.Boot();
        Play.Press("Z", "UpArrow", "RightArrow", "RightArrow", "X");
        Play.StartRun(0, 0, 0, 0);
        string screen = Play.Until("spellTime: 47.8", 200);
        Assert.Null(Play.Line(screen, "spellCardName"));
        screen = Continuing("spellCardName(Clone): 魔符「因果応報の魔法」", 3000);
        Assert.Contains("boss 25000/25000", Field(Play.Keys("x2")));
        screen = Continuing(" se11", 3000);
        Assert.Contains("items 0 |", Field(screen));
        Assert.Null(Play.Line(Play.Keys(""), "spellCardName"));
        Assert.Contains("spellCard: 00 / <color=#FF0>01</color>", screen);
        Play.Until("boss 3000/3000", 600);
        Assert.IsType<PseudoStage>(Play.Stage());
        Play.Press("Escape", "UpArrow", "Z");
        string save = Play.SaveJson();
        Assert.Contains("\"saveSpellCardHistory_challenge\":[0,0,0,0,1,0,", save);
        Assert.Contains("\"saveSpellCardHistory_get\":[0,0,0,0,0,0,", save);
    }

    /// <summary>Runs frames until the text shows, taking a continue at each game over.</summary>
    static string Continuing(string text, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            string screen = Play.Keys("");
            if (screen.Contains(text)) return screen;
            if (screen.Contains("restart:")) Play.Press("Z");
        }
        Assert.Fail("not shown: " + text);
        return null;
    }

    [Fact]
    public void ARunClearsAfterPseudoStageAndTheNameEntersTheRanking()
    {
        Play.Boot();
        Play.Press("Z", "UpArrow", "RightArrow", "RightArrow", "X");
        Play.StartRun(0, 1, 1, 0);
        Play.Keys("Z");
        string screen = "";
        for (int i = 0; i < 2000 && !screen.Contains("final:"); i++)
        {
            screen = Play.Keys("Z x5");
            if (screen.Contains("restart:")) Play.Press("Z");
            if (Play.Stage() is PseudoStage && screen.Contains("player (223.5, 404.2)")) Play.Keys("Z RightArrow x36");
        }
        Assert.Contains("difficulty: Easy", screen);
        Assert.Contains("shot: B+B+E", screen);
        Assert.Contains("spellCards: 0", screen);
        // The bonus is 100000 a life and 20000 a bomb left.
        string[] field = Field(screen).Split(' ');
        int bonus = int.Parse(field[field.ToList().IndexOf("lives") + 1]) * 100000 + int.Parse(field[field.ToList().IndexOf("bombs") + 1]) * 20000;
        Assert.Equal("bonus: " + bonus, Play.Line(screen, "bonus:"));
        string final = Play.Line(screen, "final:").Substring(7);
        Assert.Contains("score: " + (int.Parse(final) - bonus) + "\n", screen.Replace("\r", ""));

        screen = Play.Keys("x5");
        Assert.Contains("final:", screen);
        Play.Press("Z");
        screen = Play.Keys("");
        Assert.DoesNotContain("final:", screen);
        Assert.Contains("name: <color=#ffffff>_</color>", screen);
        Assert.Contains("score: " + final, screen);
        Assert.Contains("key (1): A", screen);
        // The typed name shows its cursor again one frame after the key is let go.
        Play.Press("Z");
        Assert.Contains("name: A<color=#ffffff>_</color>", Play.Keys(""));
        Play.Press("RightArrow", "Z");
        Assert.Contains("name: AB<color=#ffffff>_</color>", Play.Keys(""));
        Assert.Contains("key (91): END\n", Play.Press("UpArrow", "LeftArrow", "LeftArrow").Replace("\r", ""));
        Play.Press("Z");
        screen = Play.Keys("");
        Assert.Contains("name: AB\n", screen.Replace("\r", ""));
        Assert.DoesNotContain("key (1)", screen);
        string save = Play.SaveJson();
        // Easy with spell-card setting 2 keeps its ranking from row 20 of the saved table.
        Assert.Contains(",\"AB\",", save);
        Assert.Contains(",10000," + final + ",100000,", save);
        Assert.Contains("\"lastName\":[\"A\",\"B\",", save);
        Assert.Contains("\"saveOtherData_clear\":[0,0,1,", save);
        Assert.Contains("\"saveOtherData_play\":[0,0,1,", save);
        Assert.Contains("[gameStart] lit", Play.Press("Z"));
        Assert.Empty(Engine.Errors);
    }
}
