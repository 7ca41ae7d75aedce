/*
 * Drives the title menu and its screens through Play and checks what they show: the text screen,
 * the sound line, the base64-decoded save JSON, Screen.width, Engine.QuitRequested and fields of
 * the single AllManager. Each test begins with Play.Boot, which points the game at a new save
 * folder of its own, so counts and settings start empty and no test sees another's save. Press
 * taps each key for one frame, follows it with an idle frame, and returns the screen after the
 * last key. Play.Restart boots again on the same folder, so what a test saved is read back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartShowsTheTitleOverAMovingBackgroundWithTheTitleBgm()
    {
        Play.Boot();
        string first = Play.Keys("");
        string later = Play.Keys("x30");
        Assert.Contains("[gameStart] lit x1.1", later);
        Assert.Contains("[quit] dim", later);
        Assert.StartsWith("sound: bgm title ", Play.Line(later, "sound:"));
        // The two tile lines must differ, which is how the test sees that the background has moved
        // between the two screens.
        Assert.NotEqual(Play.Line(first, "[tile] lit background at"), Play.Line(later, "[tile] lit background at"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TitleCursorWrapsAndEachEntryOpensItsScreen()
    {
        Play.Boot();
        // UpArrow from gameStart wraps to quit, the last entry, and DownArrow from quit wraps back
        // to gameStart.
        Assert.Contains("[quit] lit", Play.Press("UpArrow"));
        Assert.Contains("[gameStart] lit", Play.Press("DownArrow"));
        // Z opens the lit entry's screen. X returns to the title with that entry still lit, so one
        // DownArrow reaches the next entry. Both gameStart and practice open on the difficulty
        // list.
        Assert.Contains("[Easy] lit", Play.Press("Z"));
        Assert.Contains("[gameStart] lit", Play.Press("X"));
        Assert.Contains("[Easy] lit", Play.Press("DownArrow", "Z"));
        Assert.Contains("[practice] lit", Play.Press("X"));
        Assert.Contains("playCount: 0", Play.Press("DownArrow", "Z"));
        Assert.Contains("[playerData] lit", Play.Press("X"));
        Assert.Contains("size1: 640x480", Play.Press("DownArrow", "Z"));
        Assert.Contains("[config] lit", Play.Press("X"));
        // Quit only sets Engine.QuitRequested. It is checked as false first, so the flag can only
        // come from the last Z.
        Assert.False(Engine.QuitRequested);
        Play.Press("DownArrow", "Z");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void DifficultyAndSpellCardSettingAreChosenAndKeptForTheRun()
    {
        Play.Boot();
        // Z opens the difficulty list on Easy. UpArrow from there reaches the row holding the
        // spell-card setting, whose number starts at 3.
        string screen = Play.Press("Z", "UpArrow");
        Assert.Contains("spellCard: Spell cards\n", screen.Replace("\r", ""));
        Assert.Equal("number: 3", Play.Line(screen, "number:"));
        // RightArrow lowers the number from 3 to 2. From 2, the sequence LeftArrow, LeftArrow,
        // RightArrow ends on 3.
        Assert.Equal("number: 2", Play.Line(Play.Press("RightArrow"), "number:"));
        Assert.Equal("number: 3", Play.Line(Play.Press("LeftArrow", "LeftArrow", "RightArrow"), "number:"));
        // RightArrow sets the number to 2 again, and two UpArrows move to Hard. The empty Press
        // runs no frames and only reads the screen.
        Play.Press("RightArrow", "UpArrow", "UpArrow");
        Assert.Contains("[Hard] lit", Play.Press());
        Assert.Contains("[A] lit", Play.Press("Z"));
        // Three Z presses take the first row on each shot screen and start the run. After that,
        // the save holds the chosen settings.
        Play.Press("Z", "Z", "Z");
        Assert.Contains("\"config\":[0,1,100,100]", Play.SaveJson());
        Assert.Contains("\"shot\":[2,0,0,4]", Play.SaveJson());
        Assert.Contains("difficulty: Hard", Play.Keys("x3"));
        Assert.Contains("spellCard: 00 / <color=#FF0>02</color>", Play.Keys(""));
    }

    [Fact]
    public void ShotSelectWalksThreeSetsAndBackThenStartsTheRun()
    {
        Play.Boot();
        string screen = Play.Press("Z", "Z");
        Assert.Contains("[A] lit", screen);
        Assert.DoesNotContain("[E]", screen);
        Assert.Contains("[A] lit", Play.Press("DownArrow", "Z"));
        Assert.Contains("[E] lit", Play.Press("DownArrow", "DownArrow", "Z"));
        // X goes back to the second set, with C still lit. C was the row chosen there by two
        // DownArrows from A.
        Assert.Contains("[C] lit", Play.Press("X"));
        screen = Play.Press("Z", "UpArrow");
        // UpArrow from E wraps to H and hides the A row. One more UpArrow gives G.
        Assert.Contains("[H] lit", screen);
        Assert.DoesNotContain("[A]", screen);
        Play.Press("UpArrow", "Z");
        Assert.Contains("\"shot\":[0,1,2,6]", Play.SaveJson());
        Assert.Contains("field: player (223.5, 402.2) blinking lives 2 bombs 3", Play.Keys("x3"));
        // shotId holds the letter index of each choice, counted from A as 0. B, C and G give 1, 2
        // and 6.
        Assert.Equal(new[] { 1, 2, 6 }, Play.Manager().shotId);
    }

    [Fact]
    public void PracticeListsTwentyOneCardsAndOnlyCardsWithAPatternCanBeChosen()
    {
        Play.Boot();
        // Practice on Normal opens the card list. Exactly 21 lines start with "no: No.", and a
        // card that cannot be chosen is marked (dim).
        string screen = Play.Press("DownArrow", "Z", "DownArrow", "Z");
        Assert.Equal(21, screen.Split('\n').Count(l => l.StartsWith("no: No.")));
        Assert.Equal("no: No.006", Play.Line(screen, "no: No.006"));
        Assert.Equal("no: No.081 (dim)", Play.Line(screen, "no: No.081"));
        // After one DownArrow, Z leaves the card list on screen. Only after UpArrow does Z move on
        // to shot select, with practiceCard at 1.
        Assert.Equal("no: No.010", Play.Line(Play.Press("DownArrow", "Z"), "no: No.010"));
        Assert.Contains("[A] lit", Play.Press("UpArrow", "Z"));
        Assert.Equal(1, Play.Manager().practiceCard);
    }

    [Fact]
    public void PlayerDataShowsTheCountsOfEachDifficulty()
    {
        Play.Boot();
        // A Normal run is started and then left through Escape and the menu that follows. Player
        // data is then opened, where Normal shows one play and LeftArrow shows a difficulty with
        // none.
        Play.Press("Z", "DownArrow", "Z", "Z", "Z", "Z");
        Play.Press("Escape", "DownArrow", "DownArrow", "Z");
        string normal = Play.Press("DownArrow", "DownArrow", "Z");
        Assert.Contains("playCount: 1", normal);
        Assert.Contains("score: 100000", normal);
        Assert.Contains("playCount: 0", Play.Press("LeftArrow"));
        Assert.Contains("[playerData] lit", Play.Press("X"));
    }

    [Fact]
    public void ConfigVolumesReachTheSoundAtOnceAndTheSaveOnQuit()
    {
        Play.Boot();
        // From gameStart, two UpArrows wrap through quit to config, and two DownArrows reach the
        // first volume row.
        Play.Press("UpArrow", "UpArrow", "Z", "DownArrow", "DownArrow");
        // bgm is already 100, so RightArrow leaves it at 100. Steps are 10: two LeftArrows give
        // 80, and one LeftArrow on the next row gives se 90. The sound line follows both at once.
        Assert.Contains("bgm1: 100", Play.Press("RightArrow"));
        string screen = Play.Press("LeftArrow", "LeftArrow", "DownArrow", "LeftArrow");
        Assert.Contains("bgm1: 80", screen);
        Assert.Contains("at 80%, se at 90%", Play.Line(screen, "sound:"));
        // Three rows up is the window size row. RightArrow goes from 640x480 to 960x720, and
        // Screen.width changes at once.
        Assert.Contains("size1: 960x720", Play.Press("UpArrow", "UpArrow", "UpArrow", "RightArrow"));
        Assert.Equal(960, Screen.width);
        // Five rows down, Z leaves config. The save then holds the new size and volumes, and they
        // survive Restart.
        Play.Press("DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "Z");
        Assert.Contains("\"config\":[1,0,80,90]", Play.SaveJson());
        Play.Restart();
        Assert.Contains("at 80%, se at 90%", Play.Line(Play.Keys(""), "sound:"));
    }

    [Fact]
    public void AKeyBindingIsShownSavedAndUsedAfterTheTitleLoadsAgain()
    {
        Play.Boot();
        // The title opens config, two UpArrows and Z open the key list, and Z on shot1 waits for a
        // key, shown as "?".
        Play.Press("UpArrow", "UpArrow", "Z", "UpArrow", "UpArrow", "Z", "Z");
        Assert.Contains("shot1: ?", Play.Press());
        Assert.Contains("shot1: A", Play.Press("A"));
        // Once shot1 is A, A itself starts rebinding bomb1, and JoystickButton5 is taken as
        // bomb1's new key.
        Play.Press("DownArrow", "A", "JoystickButton5");
        Assert.Contains("bomb1: Button5", Play.Press());
        Assert.Contains("\"keyConfig\":[\"A\",\"X\",\"None\",\"LeftShift\",\"Escape\",\"JoystickButton0\",\"JoystickButton5\"", Play.SaveJson());
        Play.Restart();
        // After Restart, the saved keys act on the title. A opens the difficulty list,
        // JoystickButton5 goes back, and Z no longer opens it.
        Assert.Contains("[Easy] lit", Play.Press("A"));
        Assert.Contains("[gameStart] lit", Play.Press("JoystickButton5"));
        Assert.DoesNotContain("[Easy]", Play.Press("Z"));
    }

    [Fact]
    public void TitleLogoAnimatesAndTheBorderSpins()
    {
        Play.Boot();
        string first = Play.Keys("");
        string later = Play.Keys("x8");
        Assert.Contains("[logo] lit logo0", first);
        Assert.Contains("[logo] lit logo1", later);
        Assert.Contains("[border] lit turned -93", first);
        // The border's angle falls by 24 between the two screens, from -93 to -117.
        Assert.Contains("[border] lit turned -117", later);
    }
}
