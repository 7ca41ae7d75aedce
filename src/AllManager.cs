using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits on the GameController object with SoundController, SpellCardList and RankingManager. Holds the settings and
/// the run's counters, drives the title's screens, and in the game the pause, game over and clear. It survives
/// scene loads; a new one made when StartScene loads again takes the place of the old.
/// </summary>
public class AllManager : MonoBehaviour
{
    static AllManager current;

    public bool pauseFlag;
    public SoundController soundController;
    public SpellCardList spellCardList;
    public RankingManager rankingManager;
    public bool practiceFlag;
    /// <summary>0 Easy to 3 Lunatic.</summary>
    public int difficulty;
    public int bombCount;
    /// <summary>Times hit in this run.</summary>
    public int shotCount;
    public int graze;
    public int gotSpellCard;
    /// <summary>Set 0 keyboard, set 1 pad; columns 0 shot, 1 bomb, 3 slow, 4 pause.</summary>
    public KeyCode[,] keyConfig = new KeyCode[,]
    {
        { KeyCode.Z, KeyCode.X, KeyCode.None, KeyCode.LeftShift, KeyCode.Escape },
        { KeyCode.JoystickButton0, KeyCode.JoystickButton1, KeyCode.None, KeyCode.JoystickButton2, KeyCode.JoystickButton7 }
    };
    /// <summary>Main shot A-D, slow-mode shot A-D, bomb E-H (4-7).</summary>
    public int[] shotId = new int[] { 0, 0, 4 };
    /// <summary>The spell-card setting: an index into spellCardTable.</summary>
    public int spellCard;
    /// <summary>For each setting, how many spell cards a run holds.</summary>
    public int[] spellCardTable = new int[] { 3, 2, 1 };
    public int config_size;
    public int bgm_sound = 100;
    public int se_sound = 100;
    public GameObject stage;
    public int score;
    /// <summary>The Select_Spe row of the card a practice run holds.</summary>
    public int practiceCard = 1;

    public Title title;
    public Select_Dif selectDif;
    public Select_Pla selectPla;
    public Select_Spe selectSpe;
    public Config config;
    public Config_Key configKey;
    public RankingSet playerData;

    private Pause pause;
    private Clear clear;
    private RankingSet rankingSet;

    private const int TITLE = 0;
    private const int DIFFICULTY = 1;
    private const int SHOT = 2;
    private const int SPELL = 3;
    private const int DATA = 4;
    private const int CONFIG = 5;
    private const int KEY = 6;
    private const int KEYWAIT = 7;
    private readonly int[,] sizes = new int[,] { { 640, 480 }, { 960, 720 }, { 1280, 960 } };
    /// <summary>keyConfig columns of the key config's shot, bomb, slow and pause.</summary>
    private readonly int[] keyColumns = new int[] { 0, 1, 3, 4 };

    private int menu;
    private int cursor;
    private int set;
    private int keySet;
    private bool inGame;
    private bool gameOverFlag;
    private bool clearFlag;
    private int clearStep;
    private int continueCount;
    private int highScore;
    private int finalScore;
    private int playFrame;
    private int realFrame;

    void Awake()
    {
        if (current != null && current != this)
        {
            DestroyImmediate(current.gameObject);
        }
        current = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        rankingManager.GetSaveData();
        soundController.SetBgmVolume(bgm_sound);
        soundController.SetSeVolume(se_sound);
        Screen.SetResolution(sizes[config_size, 0], sizes[config_size, 1], false);
        soundController.PlayBgm(0);
        ShowMenu(TITLE, 0);
    }

    void Update()
    {
        if (inGame)
        {
            GameUpdate();
            return;
        }
        if (menu == KEYWAIT)
        {
            WaitKey();
            return;
        }
        int vertical = (Input.GetKeyDown(KeyCode.DownArrow) ? 1 : 0) - (Input.GetKeyDown(KeyCode.UpArrow) ? 1 : 0);
        int horizontal = (Input.GetKeyDown(KeyCode.RightArrow) ? 1 : 0) - (Input.GetKeyDown(KeyCode.LeftArrow) ? 1 : 0);
        bool shot = Pressed(0);
        bool bomb = Pressed(1);
        if (vertical == 0 && horizontal == 0 && !shot && !bomb)
        {
            return;
        }
        soundController.PlaySoundEffect(vertical != 0 || horizontal != 0 ? 24 : 25);
        switch (menu)
        {
            case TITLE:
                TitleMenu(vertical, shot);
                break;
            case DIFFICULTY:
                DifficultyMenu(vertical, horizontal, shot, bomb);
                break;
            case SHOT:
                ShotMenu(vertical + horizontal, shot, bomb);
                break;
            case SPELL:
                SpellMenu(vertical, shot, bomb);
                break;
            case DATA:
                if (shot || bomb)
                {
                    ShowMenu(TITLE, 2);
                    return;
                }
                cursor = Wrap(cursor + horizontal, 4);
                set = Wrap(set + vertical, spellCardTable.Length);
                break;
            case CONFIG:
                ConfigMenu(vertical, horizontal, shot, bomb);
                break;
            case KEY:
                if ((shot && cursor == 4) || bomb)
                {
                    ShowMenu(CONFIG, 4);
                    return;
                }
                cursor = Wrap(cursor + vertical, 5);
                if (shot)
                {
                    menu = KEYWAIT;
                }
                break;
        }
        Draw();
    }

    private void TitleMenu(int vertical, bool shot)
    {
        if (!shot)
        {
            cursor = Wrap(cursor + vertical, 5);
            return;
        }
        switch (cursor)
        {
            case 0:
            case 1:
                practiceFlag = cursor == 1;
                ShowMenu(DIFFICULTY, difficulty);
                break;
            case 2:
                set = spellCard;
                ShowMenu(DATA, difficulty);
                break;
            case 3:
                ShowMenu(CONFIG, 0);
                break;
            case 4:
                Application.Quit();
                break;
        }
    }

    private void DifficultyMenu(int vertical, int horizontal, bool shot, bool bomb)
    {
        if (bomb)
        {
            ShowMenu(TITLE, practiceFlag ? 1 : 0);
        }
        else if (shot && cursor < 4)
        {
            difficulty = cursor;
            if (practiceFlag)
            {
                ShowMenu(SPELL, practiceCard);
            }
            else
            {
                set = 0;
                ShowMenu(SHOT, shotId[0]);
            }
        }
        else if (cursor == 4 && horizontal != 0)
        {
            spellCard = Wrap(spellCard + horizontal, spellCardTable.Length);
        }
        else
        {
            cursor = Wrap(cursor + vertical, 5);
        }
    }

    private void ShotMenu(int move, bool shot, bool bomb)
    {
        if (shot && set == 2)
        {
            shotId[2] = 4 + cursor;
            StartRun();
        }
        else if (shot)
        {
            shotId[set] = cursor;
            set++;
            cursor = Wrap(shotId[set] - (set == 2 ? 4 : 0), 4);
        }
        else if (bomb && set > 0)
        {
            set--;
            cursor = Wrap(shotId[set], 4);
        }
        else if (bomb)
        {
            if (practiceFlag)
                ShowMenu(SPELL, practiceCard);
            else
                ShowMenu(DIFFICULTY, difficulty);
        }
        else
        {
            cursor = Wrap(cursor + move, 4);
        }
    }

    private void SpellMenu(int vertical, bool shot, bool bomb)
    {
        if (bomb)
        {
            ShowMenu(DIFFICULTY, difficulty);
        }
        else if (shot)
        {
            // Only a card with a pattern in Stage1_Boss can be practised.
            if (Stage1_Boss.HasPractice(cursor))
            {
                practiceCard = cursor;
                set = 0;
                ShowMenu(SHOT, shotId[0]);
            }
        }
        else
        {
            cursor = Wrap(cursor + vertical, 21);
        }
    }

    private void ConfigMenu(int vertical, int horizontal, bool shot, bool bomb)
    {
        if (bomb || (shot && cursor == 5))
        {
            rankingManager.SetSaveData();
            ShowMenu(TITLE, 3);
            return;
        }
        if (shot && cursor == 4)
        {
            keySet = 0;
            ShowMenu(KEY, 0);
            return;
        }
        cursor = Wrap(cursor + vertical, 6);
        switch (cursor)
        {
            case 0:
                config_size = Wrap(config_size + horizontal, sizes.GetLength(0));
                Screen.SetResolution(sizes[config_size, 0], sizes[config_size, 1], false);
                break;
            case 1:
                spellCard = Wrap(spellCard + horizontal, spellCardTable.Length);
                break;
            case 2:
                bgm_sound = Mathf.Min(Mathf.Max(bgm_sound + horizontal * 10, 0), 100);
                soundController.SetBgmVolume(bgm_sound);
                break;
            case 3:
                se_sound = Mathf.Min(Mathf.Max(se_sound + horizontal * 10, 0), 100);
                soundController.SetSeVolume(se_sound);
                break;
        }
    }

    /// <summary>
    /// The next key pressed becomes the binding: a pad button in set 1, any other key in set 0.
    /// </summary>
    private void WaitKey()
    {
        foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
        {
            if (key == KeyCode.None || !Input.GetKeyDown(key))
            {
                continue;
            }
            keySet = key >= KeyCode.JoystickButton0 ? 1 : 0;
            keyConfig[keySet, keyColumns[cursor]] = key;
            rankingManager.SetSaveData();
            soundController.PlaySoundEffect(25);
            ShowMenu(KEY, cursor);
            return;
        }
    }

    private void ShowMenu(int newMenu, int newCursor)
    {
        menu = newMenu;
        cursor = newCursor;
        title.gameObject.SetActive(menu == TITLE);
        selectDif.gameObject.SetActive(menu == DIFFICULTY);
        selectPla.gameObject.SetActive(menu == SHOT);
        foreach (GameObject row in selectSpe.spellParent)
        {
            row.SetActive(menu == SPELL);
        }
        playerData.rankingParent.SetActive(false);
        config.menu.SetActive(false);
        configKey.menu.SetActive(false);
        Draw();
    }

    private void Draw()
    {
        switch (menu)
        {
            case TITLE:
                title.SetColor(cursor);
                break;
            case DIFFICULTY:
                selectDif.SetColor(cursor);
                selectDif.SetNumber(spellCardTable[spellCard]);
                break;
            case SHOT:
                selectPla.SetSet(set);
                selectPla.SetColor(cursor);
                break;
            case SPELL:
                selectSpe.SetRank(difficulty);
                selectSpe.SetColor(cursor);
                break;
            case DATA:
                rankingManager.DisplayRanking(cursor, set, playerData);
                break;
            case CONFIG:
                config.SetColor(cursor);
                config.ChangeSize(sizes[config_size, 0] + "x" + sizes[config_size, 1]);
                config.ChangeSpellCard("" + spellCardTable[spellCard]);
                config.ChangeBgm("" + bgm_sound);
                config.ChangeSe("" + se_sound);
                break;
            case KEY:
            case KEYWAIT:
                configKey.SetColor(cursor);
                configKey.ChangeShot(KeyName(0));
                configKey.ChangeBomb(KeyName(1));
                configKey.ChangeSlow(KeyName(2));
                configKey.ChangePause(KeyName(3));
                break;
        }
    }

    private string KeyName(int item)
    {
        if (menu == KEYWAIT && cursor == item)
        {
            return "?";
        }
        return keyConfig[keySet, keyColumns[item]].ToString();
    }

    /// <summary>
    /// Resets the run's counters, counts the play, saves and loads GameScene.
    /// </summary>
    private void StartRun()
    {
        AddPlayTime();
        score = 0;
        graze = 0;
        bombCount = 0;
        shotCount = 0;
        gotSpellCard = 0;
        continueCount = 0;
        realFrame = 0;
        pauseFlag = false;
        gameOverFlag = false;
        clearFlag = false;
        clearStep = 0;
        stage = null;
        if (!practiceFlag)
        {
            rankingManager.AddPlayCount(difficulty, spellCard);
        }
        rankingManager.GetRanking(difficulty, spellCard);
        highScore = (int)rankingManager.ranking[0, 1];
        rankingManager.SetSaveData();
        inGame = true;
        soundController.StopBgm();
        soundController.PlayBgm(1);
        SceneManager.LoadScene("GameScene");
    }

    private void ToTitle()
    {
        AddPlayTime();
        inGame = false;
        pauseFlag = false;
        rankingManager.SetSaveData();
        SceneManager.LoadScene("StartScene");
    }

    private void GameUpdate()
    {
        if (pause == null)
        {
            pause = FindObjectOfType<Pause>();
            clear = FindObjectOfType<Clear>();
            rankingSet = FindObjectOfType<RankingSet>();
        }
        if (stage == null)
        {
            StageBasic first = FindObjectOfType<StageBasic>();
            if (first == null)
            {
                return;
            }
            stage = first.gameObject;
            ScoreAdd(0);
        }
        realFrame++;
        if (clearFlag)
        {
            ClearUpdate();
            return;
        }
        if (pauseFlag)
        {
            PauseUpdate();
            return;
        }
        playFrame++;
        if (Pressed(4))
        {
            pauseFlag = true;
            cursor = 0;
            soundController.PlaySoundEffect(25);
            pause.SetColor(cursor, gameOverFlag, practiceFlag, continueCount);
        }
    }

    /// <summary>
    /// Resume (or continue after a game over), beginning, title.
    /// </summary>
    private void PauseUpdate()
    {
        int vertical = (Input.GetKeyDown(KeyCode.DownArrow) ? 1 : 0) - (Input.GetKeyDown(KeyCode.UpArrow) ? 1 : 0);
        if (vertical != 0)
        {
            cursor = Wrap(cursor + vertical, 3);
            soundController.PlaySoundEffect(24);
            pause.SetColor(cursor, gameOverFlag, practiceFlag, continueCount);
        }
        else if (Pressed(0))
        {
            soundController.PlaySoundEffect(25);
            if (cursor == 1)
            {
                StartRun();
            }
            else if (cursor == 2)
            {
                ToTitle();
            }
            else if (!gameOverFlag)
            {
                Resume();
            }
            else if (!practiceFlag && continueCount < 3)
            {
                continueCount++;
                gameOverFlag = false;
                Resume();
            }
        }
        else if (!gameOverFlag && Pressed(4))
        {
            Resume();
        }
    }

    private void Resume()
    {
        pauseFlag = false;
        pause.menu.SetActive(false);
    }

    public void ScoreAdd(int point)
    {
        score += point;
        if (stage == null)
        {
            return;
        }
        StageBasic basic = stage.GetComponent<StageBasic>();
        basic.scores.GetComponent<ScoreDisplay>().ChangeScore(score);
        basic.highScores.GetComponent<ScoreDisplay>().ChangeScore(Mathf.Max(highScore, score));
    }

    /// <summary>
    /// Started by PlayerController when the last life is lost; the pause menu then offers the continues, and the
    /// player resets its lives and bombs once pauseFlag falls.
    /// </summary>
    public IEnumerator GameOver()
    {
        gameOverFlag = true;
        pauseFlag = true;
        cursor = 0;
        pause.SetColor(cursor, gameOverFlag, practiceFlag, continueCount);
        yield break;
    }

    /// <summary>
    /// The end of a run: a practice run goes back to the title; otherwise the player is held and the results show.
    /// </summary>
    public void Clear()
    {
        if (clearFlag)
        {
            return;
        }
        clearFlag = true;
        if (practiceFlag)
        {
            ToTitle();
            return;
        }
        PlayerController player = stage.GetComponent<StageBasic>().player;
        player.shotBan = true;
        player.moveBan = true;
        int bonus = player.GetPlayers() * 100000 + player.GetBombs() * 20000;
        finalScore = score + bonus;
        clear.parent.SetActive(true);
        clear.SetDifficulty(difficulty);
        clear.SetSpellCard(gotSpellCard);
        clear.SetShot(shotId[0], shotId[1], shotId[2]);
        clear.SetTime(playFrame / 60f);
        clear.SetRealTime(realFrame / 60f);
        clear.SetShotCount(shotCount);
        clear.SetBombCount(bombCount);
        clear.SetGraze(graze);
        clear.SetScore(score);
        clear.SetBounsScore(bonus);
        clear.SetFinalScore(finalScore);
        rankingManager.AddClearCount(difficulty, spellCard);
        AddPlayTime();
        clearStep = 0;
    }

    /// <summary>
    /// Adds the play time of a run that is not a practice to player data when it ends, once.
    /// </summary>
    private void AddPlayTime()
    {
        if (!practiceFlag)
        {
            // The play time is kept in hundredths of a second.
            rankingManager.AddTime(difficulty, spellCard, playFrame * 100 / 60);
        }
        playFrame = 0;
    }

    /// <summary>
    /// The shot key, once released, leaves the results for the ranking; the name entry starts only then, so that
    /// release types nothing. Once the ranking is set, the shot key returns to the title.
    /// </summary>
    private void ClearUpdate()
    {
        switch (clearStep)
        {
            case 0:
                if (Pressed(0))
                    clearStep = 1;
                break;
            case 1:
                if (Input.GetKeyUp(keyConfig[0, 0]) || Input.GetKeyUp(keyConfig[1, 0]))
                    clearStep = 2;
                break;
            case 2:
                clear.parent.SetActive(false);
                rankingManager.GetRanking(difficulty, spellCard);
                rankingManager.SetRanking(difficulty, spellCard, finalScore, rankingSet, shotId);
                rankingSet.keybord.SetActive(!rankingSet.rankingFlag);
                clearStep = 3;
                break;
            default:
                if (!rankingSet.rankingFlag)
                    break;
                rankingSet.keybord.SetActive(false);
                if (Pressed(0))
                    ToTitle();
                break;
        }
    }

    private bool Pressed(int column)
    {
        return Input.GetKeyDown(keyConfig[0, column]) || Input.GetKeyDown(keyConfig[1, column]);
    }

    private static int Wrap(int value, int count)
    {
        return (value % count + count) % count;
    }
}
