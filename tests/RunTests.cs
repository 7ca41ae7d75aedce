/*
 * Plays whole runs against the boss and checks what they leave behind: spell-card announcements,
 * timers and gauges, time-outs, captures with their bonuses, the end-of-run score screen, name
 * entry, and the counts, histories and ranking written to the save. Every test boots, and most
 * change options through the menus before calling Play.StartRun. Frames are then driven by
 * Play.Keys, Play.Press and Play.Until, or by a prerecorded key string. Save checks read
 * Play.SaveJson after leaving to the title, which is when the run's results are written.
 */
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
        "kqrcpobqrlpobqrcpokqrcpobqrlpobqrcpokqrcpobqrlpobqrcpokqrlpokqrlpobqrcpokqrne2n3hqogpqhqpgpqhqpgpqhq" +
        "pgpqhqpgpqhqpgpqhqpgpqhqri2nqen3e3nhreik2hqr2d3glre2r3i2qbhrcgdfo3n3e2i2ahoad4m3ne5ner2aod2f2dm4pc2n" +
        "o2qd2fodfqeiodfqeipdfqeipdfqeipdfqeipdfqeipdfqeipfbnie3ne3na2e4q2ar2d4m2e6aq2apd2g2dobhiri2er2i2aq2k" +
        "qd4mrqnhnqhi3cro3d2f2dm3dpce3nqne5r2ao2d3m2ne6r2aod2f2d2m3p2le4nane3nard2f2d3mdmob2nr2iehe3nrne2q2ar" +
        "d2g2kehe3q2ard2g2d2m2dmobhnr2ie5k2nr2aqd2gpeh2eilqhfdg3d2m3d2m2omaqrcrh2mc2eqheilah2eicpkbkrikbqrlpo" +
        "heilqhqlgm3gle2nq2rldofkrekqgbmn2ri2jea2jcdfqh2kar2j2aj2enliprd2oqhqmegcgobk2apma2eakancej2n2b2knaen" +
        "mjirldqrhrqhbdplicgdle4rd3okfd2m2d2m2dfqeio2for2e5n2e3i2ek2alrfbfgcgd2mo2bhnr2iene3khqlr2d6m2d2m2dgr" +
        "ehodgrehodgrehodmne3n4e2n3e4q2alpd6md2mpmpmoqirmgpn2r2enq2eieq2e6r2d2fom2ple3n3ea2d3f2dmdmp2ciq2he4r" +
        "2nq2er2d2f2d3md2m2dfqeiodfqeipdfqeipoh2eire3ne3neq2ard3g2d2md2m2o2bhnr2ie3nqe2nane3a2d6m2d2m2dgrehod" +
        "grehodmn4e3n4e2n2e3a5d3gle3icgqoqd5mdm2en5e2ne4a4d5m2ae5nae2a2d6m2d2m2dfqehodgqeicdfqi2e2q2e4nane3r2" +
        "aqd2f2m4o3her2e4qkarpd6md2mpmpmoqirmfbei2eh2ni2eh2ni2eb2ap4nehqrpd2gpmfhei2ehq2alpd4m3dae6na2q2ad2g2" +
        "d2m4p2c2nq2heie3nqne2ad3f2mdmpc2nq2he4r2nqar2dof2dm2dpcieq2he3i2aqo2d6md2fmfonhqpgcrhbmcieh2aple2om2" +
        "o2qe2q2nr2e4q2ad2g2d2m2dm2re3qm2prenq2ne2rpmkq2e2a4pd2m2o2kne4naqjadermjnanglnr2eh2rclkpc2rf2oq2fdmk" +
        "ne2rekbjmpoeinrcrjadkh2berlgp2enpgdaiejrd2oh2ked3opnrenj2aen2en2majel2p2jdfq2dald2akmgrfmn2oneke3oqe" +
        "nqkar3g2edf2arciaome4igqokqdodmapjdmom3domliheq2ne4r2qh2k2apd3g2d2md2m2omaq2ao2ar2alr4in2e2nqnene2na" +
        "er2aod2f2d3md2m2omaq2ao2ar2e2nqe2nane3na2e2q2ard2g2d2mdmo2hrienh2ei2nh2qlirqhqdpg2d4md2m2omaq2ap2aq2" +
        "apmqin2e3r2ne4r3irqhqlgdf2d3m2d2mg2e3h2ei2eh2ni2ek2algdoqhni2aq3d6mdm2en4e2n3e3r2akod3mn3e3r2aq2d6m2" +
        "d2m3nq3n3e3ne3qkqh2r2irkfdgpdke5q2ap2d3mne3n2eq2dpg2d2mdmo2henr2e3qknrneq2dpg2d2m3dobe3n3e3na4d3g";
    [Fact]
    public void PracticeCardIsAnnouncedWithGaugeMarkerAndTimerAndItsTryIsKept()
    {
        Play.Boot();
        // The fifth argument starts a practice run of a single spell card.
        Play.StartRun(0, 1, 1, 0, 1);
        // Z is held while waiting, up to 100 frames, for the card's name to be announced.
        string screen = Play.Until("spellCardName(Clone): 魔符「因果応報の魔法」", 100, "Z");
        Assert.Contains(" se6", Play.Line(screen, "sound:"));
        // Practice gives no lives or bombs to spare.
        Assert.Contains("lives 0 bombs 0", Play.Field(screen));
        // The enemy marker lights at a fixed screen position.
        Assert.Contains("[enemyMarker(Clone)] lit at (-97, -232)", screen);
        Play.Until("spellTime: 47.", 10, "Z");
        // The boss gauge is read once its fill reaches 0.9, when its health starts with 22.
        screen = Play.Until("fill 0.9 at", 300, "Z");
        Assert.Contains("boss 22", Play.Field(screen));

        // Practice ends at the menu with no continue entry, and the run is left at -1 lives.
        screen = Play.Until("beginning:", 600, "Z");
        Assert.DoesNotContain("restart:", screen);
        Assert.Contains("lives -1", Play.Field(screen));
        Assert.Contains("[gameStart] lit", Play.Press("DownArrow", "DownArrow", "Z"));
        // new int[81] joins into 81 zeros, so the trailing ",0,0,0,0,1," puts the single challenge
        // at index 85 of the history.
        Assert.Contains("\"saveSpellCardHistory_challenge\":[" + string.Join(",", new int[81]) + ",0,0,0,0,1,", Play.SaveJson());
        // These presses open the spell-card history, where the card shows 0 captures out of 1 try.
        screen = Play.Press("DownArrow", "Z", "Z");
        Assert.Contains("name: 魔符「因果応報の魔法」\n", screen.Replace("\r", ""));
        Assert.Contains("score: 000/001\n", screen.Replace("\r", ""));
        Assert.Contains("gamemodeScore: 000/000\n", screen.Replace("\r", ""));
    }

    [Fact]
    public void UnshotBossTimesOutTheNonSpellAndTheSpellThenFalls()
    {
        Play.Boot();
        // These option presses are the same as in the clear test below, so both run with the same
        // settings.
        Play.Press("Z", "UpArrow", "RightArrow", "RightArrow", "X");
        Play.StartRun(0, 0, 0, 0);
        // With the timer at 47.8 and no card name showing, the boss is still in its non-spell
        // phase.
        string screen = Play.Until("spellTime: 47.8", 200);
        Assert.Null(Play.Line(screen, "spellCardName"));
        // Game overs are met with continues so the timer can run all the way out.
        screen = Continuing("spellCardName(Clone): 魔符「因果応報の魔法」", 3000);
        Assert.Contains("boss 25000/25000", Play.Field(Play.Keys("x2")));
        // se11 marks the card running out. Items stay at 0, since an uncaptured card drops none.
        screen = Continuing(" se11", 3000);
        Assert.Contains("items 0 |", Play.Field(screen));
        Assert.Null(Play.Line(Play.Keys(""), "spellCardName"));
        // 0 captures out of 1 card seen.
        Assert.Contains("spellCard: 00 / <color=#FF0>01</color>", screen);
        Play.Until("boss 3000/3000", 600);
        // Once the boss is down, the run moves on to PseudoStage.
        Assert.IsType<PseudoStage>(Play.Stage());
        Play.Press("Escape", "UpArrow", "Z");
        string save = Play.SaveJson();
        // The card's history slot is index 4: challenged once, never captured.
        Assert.Contains("\"saveSpellCardHistory_challenge\":[0,0,0,0,1,0,", save);
        Assert.Contains("\"saveSpellCardHistory_get\":[0,0,0,0,0,0,", save);
    }

    /// <summary>Runs frames until the text shows, taking a continue at each game over.</summary>
    static string Continuing(string text, int frames)
    {
        // Each pass runs a single frame with no keys. Z on the game-over menu takes its first
        // entry, which is the continue.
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
        // The loop runs up to 2000 steps of five frames each, stopping when the final score shows.
        // It takes a continue at each game over.
        string screen = "";
        for (int i = 0; i < 2000 && !screen.Contains("final:"); i++)
        {
            screen = Play.Keys("Z x5");
            if (screen.Contains("restart:")) Play.Press("Z");
            // Whenever the player rests at (223.5, 404.2) in PseudoStage, it is moved right for 36
            // frames while firing.
            if (Play.Stage() is PseudoStage && screen.Contains("player (223.5, 404.2)")) Play.Keys("Z RightArrow x36");
        }
        Assert.Contains("difficulty: Easy", screen);
        Assert.Contains("shot: B+B+E", screen);
        Assert.Contains("spellCards: 0", screen);
        // The bonus is 100000 a life and 20000 a bomb left.
        string[] field = Play.Field(screen).Split(' ');
        // Reads the count after the words "lives" and "bombs". For example, 2 lives and 3 bombs
        // give 2 × 100000 + 3 × 20000 = 260000.
        int bonus = int.Parse(field[field.ToList().IndexOf("lives") + 1]) * 100000 + int.Parse(field[field.ToList().IndexOf("bombs") + 1]) * 20000;
        Assert.Equal("bonus: " + bonus, Play.Line(screen, "bonus:"));
        // Substring(7) drops "final: ", which is seven characters long.
        string final = Play.Line(screen, "final:").Substring(7);
        // The score shown before the bonus is the final score minus the bonus.
        Assert.Contains("score: " + (int.Parse(final) - bonus) + "\n", screen.Replace("\r", ""));

        screen = Play.Keys("x5");
        Assert.Contains("final:", screen);
        // The score screen stays until Z moves on to name entry, with the cursor on key 1, "A".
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
        // The cursor moves to "B" and Z types it. Each name is read back on the frame after the
        // key press.
        Play.Press("RightArrow", "Z");
        Assert.Contains("name: AB<color=#ffffff>_</color>", Play.Keys(""));
        // X deletes the last letter and Z types "B" again.
        Play.Press("X");
        Assert.Contains("name: A<color=#ffffff>_</color>", Play.Keys(""));
        Play.Press("Z");
        Assert.Contains("name: AB<color=#ffffff>_</color>", Play.Keys(""));
        // Moving up and left twice lands the cursor on key 91, END.
        Assert.Contains("key (91): END\n", Play.Press("UpArrow", "LeftArrow", "LeftArrow").Replace("\r", ""));
        // Confirming END closes the entry with the name "AB".
        Play.Press("Z");
        screen = Play.Keys("");
        Assert.Contains("name: AB\n", screen.Replace("\r", ""));
        Assert.DoesNotContain("key (1)", screen);
        string save = Play.SaveJson();
        // Easy with spell-card setting 2 keeps its ranking from row 20 of the saved table.
        Assert.Contains(",\"AB\",", save);
        // The new score is saved between the neighbouring rows 10000 and 100000.
        Assert.Contains(",10000," + final + ",100000,", save);
        // The name just typed is also kept as the last name, one letter per element.
        Assert.Contains("\"lastName\":[\"A\",\"B\",", save);
        // The clear and play counts for this setting are both at index 2.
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
        // Each match is a letter and an optional repeat count. "d23" is code 3, which gives "Z
        // UpArrow x23". "m" is code 12, which gives "Z LeftShift UpArrow x1". Code 18 ("s") gives
        // no keys.
        foreach (Match step in Regex.Matches(CaptureRun, "([a-s])([0-9]*)"))
        {
            int code = step.Groups[1].Value[0] - 'a';
            string keys = code == 18 ? "" : "Z " + (code >= 9 ? "LeftShift " : "") + directions[code % 9];
            screen = Play.Keys(keys + " x" + (step.Groups[2].Value == "" ? "1" : step.Groups[2].Value));
        }
        // se9 marks the capture, which shows as 1 card out of 1. The capture drops items, and the
        // card's name is gone.
        Assert.Contains(" se9", Play.Line(screen, "sound:"));
        Assert.Contains("spellCard: 01 / <color=#FF0>01</color>", screen);
        Assert.DoesNotContain("items 0 |", Play.Field(screen));
        Assert.Null(Play.Line(screen, "spellCardName"));
        // The run ends with the starting lives and bombs, since the capture had no deaths or
        // bombs.
        Assert.Contains("lives 2 bombs 3", Play.Field(screen));
        int score = Play.Manager().score;
        // With 40 grazes or more in the card, the bonus is a whole life (effect 13) rather than a piece.
        Play.Until(" se13", 90);
        // The life bonus raises the score by more than 100000.
        Assert.True(Play.Manager().score > score + 100000);
        Play.Press("Escape", "UpArrow", "Z");
        // The card's capture is recorded at index 4 of the history.
        Assert.Contains("\"saveSpellCardHistory_get\":[0,0,0,0,1,0,", Play.SaveJson());
    }
}
