using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RunTests
{
    /// <summary>
    /// Keys of a run that captures the spell card: a letter a frame (a-i shot and a direction, j-r the same slow, s no
    /// key), with a count for repeats.
    /// </summary>
    const string CaptureRun =
        "d23mnenmdmnenmdmnenmdmnenmdmnenmdmnenmdmnenmdmnenmdmnenmdmnenmdmnenmdmnenmdmnenmdmnenmdmnenmdmnenmdm" +
        "nenmdmnenmdmnenmdmnenmdmnenmdmnenmdmnenmdmnenmdmnenmdmnenmdmnenmdmnenmdmnenmdmnenmdmnenmdmnenmdmnenm" +
        "dmnenmdmnenmdmnenmdmnenmdmnenmdmnenmdmnenm2a8n9md5ae2ad2ae2ad2ae2ad2ae2ad2ae2ad2ae2am2a3na2ma2n9a4n9" +
        "a4n8ama2n9amd15mnen10en3ama2n10a3n9ama2n10a4n9a4n9md15m2an4e3n8m2an10a4n9a4ncnci3c2gd4bd3f9d16glqhqp" +
        "gpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqh" +
        "qpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgp" +
        "qhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqp" +
        "gpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqh" +
        "qpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgp" +
        "qhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqp" +
        "gpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqh" +
        "qpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqpgpqhqp3aq2ap2aq2ap2aq2arpmoqnrpmoqnrpmoqnrpmoqnrpm" +
        "oqnrpmoqnrpmoqnrpmoqnrpmoqnrpmkqnrpmoan5a2ma2n9ama2n9ad10ae2ad2ae2ad2ae2am2an4am2an10a4n8ama2n10a3n9" +
        "ama2n9amd15mpaqne3n10a3n9ama2n4ro2nlpmanhe2irkheipdf2dg2dfbnicmokqrcpobqrcpobqrlpobqrcpobqrcpokqrlpo" +
        "kqrcpobqrlpobqrcpokqrcpobqrlpobqrcpokqrcpobqrlpobqrcpokqrlpokqrlpobqrcpokqrlpobqrcpokqrcpobqrlpokqrl" +
        "pokqrlpobqrcpokqrldone3raqe4qlre3hnre4l2c2gfb3fdg2eh2ei2rqcgdb3dg2jh2ei2eqcd2b2dg2dfher2eded7qe7njre" +
        "3k2bg2cgfbfgcgobh2bfpc3gdf2dg2df2dgceh2e3irqhei2nbheicrhgidfb2dg2df2dg2df2dg2dkhe5irqhe2irqhei2nh2ei" +
        "2df2d13ae6njne3nane3nare2k2dg2df2dg2df2pi2eh2ei2ebheliehbd2c2df2dg2df2dg2df2dgcehbdgcehbdgle2ad2aher" +
        "gmh2ei2eh2ei2eh2ei2qbqi3c2dfb3dg2jbfji2eh2eiclg2ob3dg2df2dg2dohei2eh2ei2eh2ni2df2d7rd2qe7nijmod2ne5r" +
        "ah2ef2gc2gdf2d4ridqfmie3qopdoe5nijo2d2re5nad2keheb2fgihidfdgc3df2dg2df2dgief2dg2dbhicgfbhicgfbqirmae" +
        "4h2ni2nh2ni3h3ni2jhbdc2df2dgre5h2ab2dcd2c2gdf2dg2df2oi2e3h2ni3h3ni2nhfdg2d12fqeipdfqeilahe3i2h3i3nh3" +
        "i2req2c2f2bfdg2d11ohergdofni2nkqe4rlnq2e6r2nq2e2rpdf2dg2df2dg2df2dg2dkhergdohergdoha2r2je4qkai2eh2ei" +
        "rqhei2ehbklcd2jeheb2fgc3gdf2d11pieqfdpidfheirkne4roqe4nj2e3n4end8ge6hqri2nhc2gfb3dg2jhqei2ehfd7ne6in" +
        "h2nb2dc3gdf2dg2dfqe5irjh2eic3db3fdg2df2dg2df2dg2dfkni2eh2ni2nh2ei2nh2ni2eh2aicd2b2dg2df2dg2df2dgieh2" +
        "ei2eh2eiclhbhi3ehfd10lekeded7pmne2jmle5nqne3r2nh2ei2rqhc2gdb3fdg2df2dg2df2dg2dohergdoqenpje5qare4nqe" +
        "3rqjlrec2dfb2fdg2df2dg2df2dg2dohermle4hnrieh2eirjqe5k2dg2dkfmi2ehqei2ef2d10re7raqe4qkib2gdc2df2dg2ak" +
        "f2mi2e4aod2oe5irhbqgcgdfbei2eb2dkcl2gmh2nh2ong2cinkhqdgceihc2gfhieidfbheicgofbf2be2h3b2dgcld2c2gcqh2" +
        "ei2ehb3fdcebhdc5df2dgieh2er2inf2miehbf2jeh2ogc5ef2dg2dfhehiei2ec2gdfh2b2fpcgphbdg2df2dg2df2dg2doh2ag" +
        "2lh2ag2jh2ag2jh2ag2ah2kg2jh2jg2ah2ag2jh2ag2ah2ag2ah2lg2khoprinh2eirqhei2ehbai2e3hqnr2b2gdc2df2dg2df2" +
        "dg2ph2e5irqhei2nh2jicdb2dg2df2dg2df2dg2qhe5irqhei2nh2ni2ehfd9e7nrne2qkb2fgc3gdf2d11piehqrieh2ei2rqh2" +
        "ei2ehq2i2lqgf3dg2df2dg2dbhehiei2eh2ei2eh2eb2dc3gdf2dg2df2ni2eh2ni2eh2erhbfdc3gdf2dlieq2eda2";
    [Fact]
    public void PracticeCardIsAnnouncedWithGaugeMarkerAndTimerAndItsTryIsKept()
    {
        Play.Boot();
        Play.StartRun(0, 1, 1, 0, 1);
        string screen = Play.Until("spellCardName(Clone): 魔符「因果応報の魔法」", 100, "Z");
        Assert.Contains(" se6", Play.Line(screen, "sound:"));
        Assert.Contains("lives 0 bombs 0", Play.Field(screen));
        Assert.Contains("[enemyMarker(Clone)] lit at (-97, -232)", screen);
        Play.Until("spellTime: 47.", 10, "Z");
        screen = Play.Until("fill 0.9 at", 300, "Z");
        Assert.Contains("boss 22", Play.Field(screen));

        screen = Play.Until("beginning:", 600, "Z");
        Assert.DoesNotContain("restart:", screen);
        Assert.Contains("lives -1", Play.Field(screen));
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
        Assert.Contains("boss 25000/25000", Play.Field(Play.Keys("x2")));
        screen = Continuing(" se11", 3000);
        Assert.Contains("items 0 |", Play.Field(screen));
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
        string[] field = Play.Field(screen).Split(' ');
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
        // A delete before anything is typed leaves the entry at the first letter (see lastName below).
        Play.Press("X");
        // The typed name shows its cursor again one frame after the key is let go.
        Play.Press("Z");
        Assert.Contains("name: A<color=#ffffff>_</color>", Play.Keys(""));
        Play.Press("RightArrow", "Z");
        Assert.Contains("name: AB<color=#ffffff>_</color>", Play.Keys(""));
        Play.Press("X");
        Assert.Contains("name: A<color=#ffffff>_</color>", Play.Keys(""));
        Play.Press("Z");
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

    [Fact]
    public void ASpellCardCapturedWithoutDyingGivesItsBonusAndIsKept()
    {
        Play.Boot();
        Play.Press("Z", "UpArrow", "RightArrow", "RightArrow", "X");
        Play.StartRun(0, 1, 1, 0);
        string[] directions = { "", "LeftArrow", "RightArrow", "UpArrow", "DownArrow", "UpArrow LeftArrow", "UpArrow RightArrow", "DownArrow LeftArrow", "DownArrow RightArrow" };
        string screen = "";
        foreach (Match step in Regex.Matches(CaptureRun, "([a-s])([0-9]*)"))
        {
            int code = step.Groups[1].Value[0] - 'a';
            string keys = code == 18 ? "" : "Z " + (code >= 9 ? "LeftShift " : "") + directions[code % 9];
            screen = Play.Keys(keys + " x" + (step.Groups[2].Value == "" ? "1" : step.Groups[2].Value));
        }
        Assert.Contains(" se9", Play.Line(screen, "sound:"));
        Assert.Contains("spellCard: 01 / <color=#FF0>01</color>", screen);
        Assert.DoesNotContain("items 0 |", Play.Field(screen));
        Assert.Null(Play.Line(screen, "spellCardName"));
        Assert.Contains("lives 2 bombs 3", Play.Field(screen));
        int score = Play.Manager().score;
        // With 40 grazes or more in the card, the bonus is a whole life (effect 13) rather than a piece.
        Play.Until(" se13", 90);
        Assert.True(Play.Manager().score > score + 100000);
        Play.Press("Escape", "UpArrow", "Z");
        Assert.Contains("\"saveSpellCardHistory_get\":[0,0,0,0,1,0,", Play.SaveJson());
    }
}
