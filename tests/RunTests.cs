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
        "ama2n9amd15mpaqne3n10a3n9ama2n6d20ae2ad2ae2ad2ae2ad2ae2ad2ae2ad2ae2ad2ae2ad2ae2ad2ae2ad2ae2ad2ae2ad2" +
        "ae2ad2ae2ad2ae2ad2ae2ad2ae2ad2ae2ad2ae2am3an6e2n3e2n3e2n3e2n3e2n3e2n3e2n3e2c2lg2df6dg2abheiceh2ec2hg" +
        "ec2df4bkgcnh2lcegpdf2bklcrh2eicnh3eibcieicg2d3f3b2krc2he2hcbcei3g2d3f4b2kri2qb2ifb2dg6df2dg2ab2e2i3e" +
        "h2ncih3eiqb3fdg7df2mpl2kqe3nrn2e3q2niqb3fdg5d18p2akqni2h3i3h2nc2hreiep3am3amof3okarn4a4n9ad4man6e3n4" +
        "e2n3e2n3eicbgic2gdf7d2m2a3ma2rn8a3q2n2e2nr2ad4m2okri2h2bqike2qkf2dg4cdo2ar2n5aoqnr2nh2eh2qbh2b4d4g14" +
        "mokqnr2e2n3e2n3e2nrh7b3f2d4g2d2plrn3k2nad2g8c2gqhplelpan3e6n3ec2lg2qp3aq2n2rclp2aqpglgqpnl2pdf16op2l" +
        "nqne2n3e3bqkf2odg6df2dg2df2dg2df2dgiehfdgiehfdgiehfdgiehfdgiehfdgiehfdgiehfdgiehfdgiehfdgiehbac2nh3i" +
        "3h3i3bhei2ehbni2eh2ei2nb2ie2i2ec3gdf4b2kri2eb2ekfodg5df2olinq3iqe3qkifeb2dg5mf2ri2qb2qo2dg4d11fklc2h" +
        "leieg2pd6f2b3qrclkbklclkbklclkbklc2bhe6nrne2n3e2n3e2n3e2n3e2n3e2nb3fdg2cdi3eb3fdg5df2dg2df2dg2df2dg2" +
        "mobkcieh2ni2ehbni3h3i3h2bi3eh2einb3fd4g6df2dg2df2mgcnb2ei3h2bi3eh2ei2nb2ef2og5pkbhi3eh2nc2he3c2gdf6m" +
        "c2ab2ni2eh2eic3pd2f5d15p2m2qn6e2n3e2n3e2n3e3n4e2n3e2c3lgdf7dg2df2dcgah2qrcih3ei2eh2nciehc3lm2f6dg2df" +
        "2dgpaq2nr2n2h2i3h3cieh2eqb2om2pgc2plaq2ar2d5o2arn2qei2h2bqko2a2g2l3rnqn2a5n4i6c3gd6f4d4mokqn2r2l2paq" +
        "n4l2paq2n2lr2gpf6b3h2n2e3i2h3i3hchi3c2gd2g3d3o2kqn3hnc2gdbdhpec2df3okq2n3l2na2nqn3l3pg2hprgng2padf3b" +
        "6f5d18lreqomprnkomlrnkomlrnkomlrnkomlrnkomlrnkomlrnkomlrnkomlrnkomlrnkomlrnkomlrnkomlrnk2ar3eh2cieh2" +
        "ei2nh2eicnh3i3h3i3bhei2ehb2ko2dg5pkbqgcrpd2f3dg2df2dg2mfonrn2qei2bhei2qb2qodg4mfonrn2e3n4e2n3e2n3e2n" +
        "3c3pdf6dg2dfklcrh3i2chgeced2f4dg2df2dg2df2dg2df2olcrh2eicnh3ei2eh2ncieh2eicnh3i3h3ib3fdg7df2opcrbhei" +
        "2eh2rc2hreieg2pfob3kiokef2dg4d11o2al2qh";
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
