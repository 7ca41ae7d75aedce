/*
 * Drives the game through the Play helper and checks the text it renders: player movement, shots,
 * bombs, enemy bullets and lasers, deaths and continues, the stage handoff, pause, sound and the
 * blur camera. Each test begins with Play.Boot and, unless it walks the menus itself,
 * Play.StartRun. Input goes in through Play.Keys and Play.Press. Results come back as screen text,
 * read with Play.Field and Play.Line, and Play.Until takes a text to wait for and a frame limit.
 * Some tests also reach into Play.Stage and Play.Manager to spawn bullets, lasers and items, or to
 * read counters directly.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PlayTests
{
    [Fact]
    public void PlayerMovesFastOrSlowAndStaysInTheField()
    {
        Play.Boot();
        Play.StartRun(0, 0, 0, 0);
        // The player starts at x 223.5 (see the respawn checks below), so ten frames right reach
        // 264.
        Assert.StartsWith("field: player (264, 402.2)", Play.Field(Play.Keys("RightArrow x10")));
        // The same ten frames with LeftShift held add only 22.5 more, against 40.5 without it, so
        // slow movement covers less ground per frame.
        Assert.StartsWith("field: player (286.5, 402.2)", Play.Field(Play.Keys("LeftShift RightArrow x10")));
        // 150 frames up-left push far past any edge, so (40, 48) is where the field clamps the
        // player's top-left corner.
        Assert.StartsWith("field: player (40, 48)", Play.Field(Play.Keys("UpArrow LeftArrow x150")));
    }

    /// <summary>
    /// Each row pairs a main-shot choice with its sprite and a different choice for the slow
    /// sub-shot with its sprite. The rows rotate through all four choices, so every shot type is
    /// tested in both roles.
    /// </summary>
    [Theory]
    [InlineData(0, "bullet8", 1, "bullet17")]
    [InlineData(1, "bullet17", 2, "bullet0")]
    [InlineData(2, "bullet0", 3, "bullet76")]
    [InlineData(3, "bullet76", 0, "bullet8")]
    public void MainShotHitsWhileTheSubShotOfEachSpeedFires(int main, string mainSprite, int slow, string slowSprite)
    {
        Play.Boot();
        Play.StartRun(0, main, slow, 0);
        Play.Keys("RightArrow", "Z");
        string field = Play.Field(Play.Keys("Z x150"));
        // Out of 35000, 990 damage after the 150 frames of fire shows the main shot lands.
        Assert.Contains("boss 34010/35000", field);
        Assert.Contains(" bullet44", field);
        Assert.Contains(" " + mainSprite, field);
        // The check is cut to the text after "shots" so enemy sprites are not counted. The main
        // sprite is also removed first, so that this check only looks at the other shots while
        // unfocused.
        Assert.DoesNotContain(" " + slowSprite, field.Substring(field.IndexOf("shots")).Replace(" " + mainSprite, ""));
        // Holding LeftShift switches to the slow sub-shot, whose sprite must now appear.
        Assert.Contains(" " + slowSprite, Play.Field(Play.Keys("LeftShift Z x40")));
        // Substring(7) drops "score: ", which is seven characters long.
        Assert.NotEqual("0", Play.Line(Play.Keys(""), "score:").Substring(7));
    }

    /// <summary>
    /// Each bomb choice is paired with the sprite its blast draws.
    /// </summary>
    [Theory]
    [InlineData(0, "bullet29")]
    [InlineData(1, "bullet8")]
    [InlineData(2, "bullet44")]
    [InlineData(3, "bullet76")]
    public void EachBombMakesThePlayerInvincibleAndClearsBulletsIntoItems(int bomb, string sprite)
    {
        Play.Boot();
        Play.StartRun(0, 0, 0, bomb);
        string before = Play.Field(Play.Keys("x100"));
        // The run starts with 2 lives and 3 bombs. The trailing " |" keeps "bombs 3" from matching
        // a longer number.
        Assert.Contains("lives 2 bombs 3 |", before);
        Assert.DoesNotContain("blinking", before);
        string screen = Play.Keys("X", "x20");
        Assert.Contains("blinking lives 2 bombs 2 |", Play.Field(screen));
        Assert.Contains(" " + sprite, Play.Field(screen));
        Assert.Contains(" se8", Play.Line(screen, "sound:"));
        // The 60 frames give the cleared bullets time to turn into items, so the item count is no
        // longer 0.
        Assert.DoesNotContain(" items 0 ", Play.Field(Play.Keys("x60")));
        Assert.Equal(1, Play.Manager().bombCount);
        // Pressing X again, about 80 frames after the first bomb, still shows 2 bombs, so no
        // second bomb was spent.
        Assert.Contains("bombs 2 |", Play.Field(Play.Keys("X", "x20")));
    }

    [Fact]
    public void EnemyBulletsShowAMarkerFirstThenGrazeAndKillOnContact()
    {
        Play.Boot();
        Play.StartRun(0, 0, 0, 0);
        // Enemy bullets first appear as markers, one for each bullet: 14 of each here.
        string screen = Play.Until("markers 14", 200);
        Assert.Contains("bullets 14 markers 14", Play.Field(screen));
        // Five frames later every marker is gone while the bullets remain.
        Assert.Contains("markers 0", Play.Field(Play.Keys("x5")));
        Assert.Contains("graze: 0", screen);
        // Moving up into the bullets until a life is lost must also record grazes on the way in.
        screen = Play.Until("lives 1", 200, "UpArrow");
        Assert.NotEqual("graze: 0", Play.Line(screen, "graze:"));
        // shotCount counts the deaths: one here.
        Assert.Equal(1, Play.Manager().shotCount);
    }

    [Fact]
    public void AnEnemyBulletMetHeadOnAtTopSpeedGrazesAndKills()
    {
        Play.Boot();
        Play.StartRun(0, 0, 0, 0);
        // The 30 frames wait out the start of the run, and the two frames moving up put the player
        // at top speed.
        Play.Keys("x30", "UpArrow x2");
        PlayerController player = Play.Stage().player;
        // Falling at 4 toward the player rising at 4.5: the gap closes 8.5 a frame.
        Play.Stage().CreateBullet(player.GetPositionX(), player.GetPositionY() - 36, 4f, 90f, 13, 1);
        // The 36-unit gap closes in 36 / 8.5 ≈ 4.2 frames, well inside the 12 frames moved.
        string screen = Play.Keys("UpArrow x12");
        Assert.Contains("graze: 1", screen);
        Assert.Equal(1, Play.Manager().shotCount);
    }

    [Fact]
    public void AnEnemyLaserWaitsThenGrazesOrKills()
    {
        Play.Boot();
        Play.StartRun(0, 0, 0, 0);
        PlayerController player = Play.Stage().player;
        // Along the laser's axis the player is 30 from its centre: inside its length only once it fires.
        Play.Stage().CreateLaser(player.GetPositionX() + 10, player.GetPositionY() + 30, 0, 90, 0, 0, 10, 0.5f, 1, 60, 20, 10);
        // After 19 frames the laser exists but has not fired, so the player, 10 units off its
        // line, has no graze yet.
        string screen = Play.Keys("x19");
        Assert.Contains("lasers 1", Play.Field(screen));
        Assert.Contains("graze: 0", screen);
        // Once the laser fires, the graze comes within 10 frames.
        Play.Until("graze: 1", 10);
        // Being 10 units off the line only grazes: after 60 more frames no life is lost.
        Assert.Contains("lives 2", Play.Field(Play.Keys("x60")));
        // The second laser is placed on the player's own x, so it hits once it fires.
        Play.Stage().CreateLaser(player.GetPositionX(), player.GetPositionY() + 30, 0, 90, 0, 0, 10, 0.5f, 1, 60, 20, 10);
        // It is still waiting for these 19 frames, so the hit has not come yet.
        Assert.Contains("lives 2", Play.Field(Play.Keys("x19")));
        Play.Until("lives 1", 20);
        // Both lasers are gone within 100 frames.
        Assert.Contains("lasers 0", Play.Field(Play.Keys("x100")));
    }

    [Fact]
    public void DeathRespawnsFromBelowWithBombsRefilledAndPiecesMakeALife()
    {
        Play.Boot();
        Play.StartRun(0, 0, 0, 0);
        // Spending a bomb does not refill bombs while alive: 2 remain after 300 frames.
        Assert.Contains("lives 2 bombs 2", Play.Field(Play.Keys("X", "x300")));
        Play.Until("lives 1", 300, "UpArrow");
        string dying = Play.Field(Play.Keys("x2"));
        // A death resets bombs to 3 and starts the invincibility blink.
        Assert.Contains("blinking lives 1 bombs 3", dying);
        // Two frames after the death the player is at y 5xx, below its rest point at 404.2, and it
        // rises back from there.
        Assert.Contains("player (223.5, 5", dying);
        // After 90 frames the respawn has reached its rest point and is still blinking.
        Assert.StartsWith("field: player (223.5, 404.2) blinking lives 1", Play.Field(Play.Keys("x90")));

        StageBasic stage = Play.Stage();
        PlayerController player = stage.player;
        int score = Play.Manager().score;
        // The item is placed 40 above the player. One of them adds a piece and 1000 points.
        stage.CreateItem(player.GetPositionX(), player.GetPositionY() - 40, 58, 2);
        Assert.Equal("players pieces: 1", Play.Line(Play.Keys("x10"), "players pieces:"));
        Assert.Equal(score + 1000, Play.Manager().score);
        // Two more pieces make three. The count returns to 0, lives go from 1 to 2, and effect
        // se13 plays.
        stage.CreateItem(player.GetPositionX(), player.GetPositionY() - 40, 58, 2);
        stage.CreateItem(player.GetPositionX(), player.GetPositionY() - 40, 58, 2);
        string screen = Play.Keys("x10");
        Assert.Equal("players pieces: 0", Play.Line(screen, "players pieces:"));
        Assert.Contains("lives 2 bombs 3", Play.Field(screen));
        Assert.Contains("se13", Play.Line(screen, "sound:"));
        // The same item with its last argument 5 adds a bomb instead, taking bombs from 3 to 4.
        stage.CreateItem(player.GetPositionX(), player.GetPositionY() - 40, 58, 5);
        Assert.Contains("lives 2 bombs 4", Play.Field(Play.Keys("x10")));
    }

    [Fact]
    public void FirstStageShowsTheDifficultyFadesInAndHandsOnToTheBossStage()
    {
        Play.Boot();
        // These presses choose Hard in the menus, and the final Z starts the run on the first
        // stage.
        Play.Press("Z", "DownArrow", "DownArrow", "Z", "Z", "Z");
        Play.Keys("Z");
        string screen = Play.Keys("x3");
        Assert.Contains("difficulty: Hard", screen);
        Assert.DoesNotContain("difficulty: Easy", screen);
        // The black overlay is not lit yet on the first frames of the stage.
        Assert.DoesNotContain("[black] lit alpha", screen);
        Assert.IsType<Stage1_First>(Play.Stage());
        // Shooting from under the boss's spawn point: no hit lands before its gauge exists and its entry is over.
        screen = Play.Keys("Z LeftShift RightArrow x3", "Z x67");
        // After about 70 frames the overlay fades in, at alpha 0.1, as the boss stage takes over.
        Assert.Contains("[black] lit alpha 0.1", screen);
        Assert.IsType<Stage1_Boss>(Play.Stage());
        // The first stage's object is gone once the boss stage runs, not kept alongside it.
        Assert.Empty(Engine.FindAll<Stage1_First>());
        // The boss is still at full health after 40 frames of fire right after entering.
        Assert.Contains("boss 35000/35000", Play.Field(Play.Keys("Z x40")));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PauseFreezesThePlayAndEachEntryWorks()
    {
        Play.Boot();
        Play.StartRun(0, 0, 0, 0);
        string paused = Play.Press("Escape");
        // The first pause entry (resume) is shown. CR characters are stripped so the "\n" match
        // works on any line ending.
        Assert.Contains("restart: 再開\n", paused.Replace("\r", ""));
        // The entry for going back to the beginning is shown dimmed until it is selected.
        Assert.Contains("beginning: Beginning (dim)", paused);
        // Thirty frames of input while paused leave the field text exactly as it was.
        Assert.Equal(Play.Field(paused), Play.Field(Play.Keys("RightArrow x30")));
        // The spell timer is frozen as well.
        Assert.Equal(Play.Line(paused, "spellTime:"), Play.Line(Play.Keys(""), "spellTime:"));
        // The bomb key neither resumes nor bombs.
        string still = Play.Press("X");
        Assert.Contains("restart:", still);
        Assert.Contains("lives 2 bombs 3 |", Play.Field(still));
        string resumed = Play.Press("Escape");
        Assert.DoesNotContain("restart:", resumed);
        // After resuming, ten frames of RightArrow change the field again.
        Assert.NotEqual(Play.Field(paused), Play.Field(Play.Keys("RightArrow x10")));

        // Pausing and moving down selects the beginning entry, which then shows without "(dim)".
        Play.Press("Escape", "DownArrow");
        Assert.Contains("beginning: Beginning\n", Play.Keys("").Replace("\r", ""));
        Play.Press("Z");
        // The run left from the pause adds its play time, in hundredths of a second, once.
        Assert.Contains("\"saveOtherData_time\":[90,", Play.SaveJson());
        // The play count is now 2: the restart counted as a second play.
        Assert.Contains("\"saveOtherData_play\":[2,", Play.SaveJson());
        string again = Play.Keys("x5");
        Assert.Contains("bgm game 0.1s", again);
        // The restarted run begins at the start position with full lives and bombs and no bullets.
        Assert.StartsWith("field: player (223.5, 402.2) blinking lives 2 bombs 3 | bullets 0", Play.Field(again));
        // Pausing, moving up and confirming leaves the run for the title screen.
        Play.Press("Escape", "UpArrow", "Z");
        Assert.Contains("[gameStart] lit", Play.Keys(""));
        // Cumulative play time went from 90 to 101: the second run added 11 hundredths on leaving.
        Assert.Contains("\"saveOtherData_time\":[101,", Play.SaveJson());
    }

    [Fact]
    public void GameOverOffersThreeContinuesThenOnlyTheOtherEntries()
    {
        Play.Boot();
        Play.StartRun(0, 0, 0, 0);
        // Each pass dies three times (lives 1, then 0, then the menu) and reads the continue count
        // off the menu. The count goes 3, 2, 1, 0.
        for (int continues = 3; continues >= 0; continues--)
        {
            Die("lives 1");
            Die("lives 0");
            string screen = Die("restart:");
            Assert.Contains("restart: コンティニュー(あと" + continues + "回)", screen);
            Assert.Contains("lives -1", Play.Field(screen));
            screen = Play.Press("Z");
            // With no continues left, Z does not resume the run and the menu stays.
            if (continues == 0)
            {
                Assert.Contains("restart:", screen);
                break;
            }
            Assert.DoesNotContain("restart:", screen);
            // A continue restores 2 lives and 3 bombs.
            Assert.Contains("lives 2 bombs 3", Play.Field(Play.Keys("x5")));
        }
        // Only the other entries remain, and moving up to one of them and confirming returns to
        // the title.
        Assert.Contains("[gameStart] lit", Play.Press("UpArrow", "Z"));
    }

    /// <summary>Waits out the respawn's invincibility, then goes up into the boss's rings until hit.</summary>
    static string Die(string shown)
    {
        // The 250 frames outlast the respawn blink, and the 56 frames up bring the player into the
        // rings. Until then allows up to 2000 frames for the hit.
        Play.Keys("x250", "UpArrow x56");
        return Play.Until(shown, 2000);
    }

    [Fact]
    public void EffectsRepeatAtMostEverySixFramesAndTheBgmPlaysOn()
    {
        Play.Boot();
        Play.Keys("x59");
        // The title music has played 1.0 s after 60 frames.
        Assert.Contains("bgm title 1.0s", Play.Keys(""));
        // Each cursor move plays se24. This sequence spans five frames and ends on se24.
        Assert.EndsWith("played se24", Play.Line(Play.Keys("DownArrow", "", "DownArrow", "", "UpArrow"), "sound:"));
        // After five more idle frames, another move plays se24 again, six frames after the last.
        Assert.EndsWith("played se24", Play.Line(Play.Keys("x5", "UpArrow"), "sound:"));
        Play.Keys("x6");
        Play.Press("DownArrow", "DownArrow", "DownArrow", "Z", "x6");
        // Entering a submenu and backing out with X does not restart the title music, which is at
        // 1.6 s.
        Assert.Contains("bgm title 1.6s", Play.Press("X"));
        Play.Press("UpArrow", "UpArrow", "UpArrow");
        Play.StartRun(0, 0, 0, 0);
        // The game music is already at 0.7 s on the first frame read after StartRun.
        Assert.Contains("bgm game 0.7s", Play.Keys(""));
    }

    [Fact]
    public void GaussIsBuiltAndAwakeInTheGameScene()
    {
        Play.Boot();
        Play.StartRun(0, 0, 0, 0);
        Gauss gauss = Engine.FindAll<Gauss>().Single();
        Assert.NotNull(gauss.GetComponent<Camera>());
        // The material is read from its private field through reflection, since the test has no
        // other way to reach it.
        Material material = (Material)typeof(Gauss).GetField("material", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gauss);
        Assert.Equal("Gauss", material.shader.name);
        Assert.Empty(Engine.Errors);
    }
}
