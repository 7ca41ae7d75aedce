using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for the console: loads StartScene, runs one frame per input line with the keys it
/// names, and shows the screen as text.
/// </summary>
public static class Host
{
    static int soundsShown;

    public static void Boot()
    {
        Engine.Reset();
        UnityEngine.Random.InitState(0);
        soundsShown = 0;
        Scenes.Register();
        Engine.LoadScene("StartScene");
    }

    /// <summary>
    /// One input line: the KeyCode names held, space separated, with an optional xN for N such frames. Returns
    /// false for a name that is no key.
    /// </summary>
    public static bool Input(string line)
    {
        var keys = new List<KeyCode>();
        int count = 1;
        foreach (string word in line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
        {
            if (word.Length > 1 && word[0] == 'x' && int.TryParse(word.Substring(1), out int n))
                count = n;
            else if (Enum.TryParse(word, false, out KeyCode key) && Enum.IsDefined(typeof(KeyCode), key))
                keys.Add(key);
            else
                return false;
        }
        for (int i = 0; i < count && !Engine.QuitRequested; i++) Engine.Step(keys);
        return true;
    }

    /// <summary>
    /// The active Texts and Images in order, the sound since the last screen, then the play field.
    /// </summary>
    public static string Screen()
    {
        var text = new StringBuilder();
        text.AppendLine("-- frame " + Time.frameCount + " --");
        foreach (GameObject root in Engine.Roots()) Show(root, text);
        text.AppendLine(Sound());
        string field = Field();
        if (field != null) text.AppendLine(field);
        return text.ToString();
    }

    static void Show(GameObject go, StringBuilder text)
    {
        if (!go.activeSelf) return;
        Text label = go.GetComponent<Text>();
        if (label != null && label.text != "")
            text.AppendLine(go.name + ": " + label.text + (label.color.r < 1 ? " (dim)" : ""));
        Image image = go.GetComponent<Image>();
        if (image != null)
        {
            text.Append("[" + go.name + "] " + (image.color.r < 1 ? "dim" : "lit"));
            if (go.transform.localScale.x != 1) text.Append(" x" + go.transform.localScale.x.ToString("0.##"));
            if (image.sprite != null) text.Append(" " + image.sprite.name);
            if (image.color.a < 1) text.Append(" alpha " + image.color.a.ToString("0.##"));
            if (image.fillAmount != 1) text.Append(" fill " + image.fillAmount.ToString("0.##"));
            Vector3 position = go.transform.position;
            if (position.x != 0 || position.y != 0) text.Append(" at " + position);
            float angle = go.transform.rotation.eulerAngles.z;
            if (angle != 0) text.Append(" turned " + angle.ToString("0.#"));
            text.AppendLine();
        }
        foreach (Transform child in go.transform) Show(child.gameObject, text);
    }

    static string Sound()
    {
        AllManager all = Engine.FindAll<AllManager>().FirstOrDefault();
        if (all == null) return "sound: none";
        AudioSource bgm = all.transform.Find("BGM").GetComponent<AudioSource>();
        AudioSource se = all.transform.Find("SE").GetComponent<AudioSource>();
        string line = "sound: bgm " + (bgm.isPlaying && bgm.clip != null ? bgm.clip.name + " " + bgm.time.ToString("0.0") + "s" : "none") + " at " + Mathf.FloorToInt(bgm.volume * 100 + 0.5f) + "%, se at " + Mathf.FloorToInt(se.volume * 100 + 0.5f) + "%";
        if (soundsShown > se.OneShots.Count) soundsShown = 0;
        // The effects since the last screen, the last 12 of them at most.
        int count = se.OneShots.Count - soundsShown;
        if (count > 0)
            line += ", played " + (count > 12 ? "... " : "") + string.Join(" ", se.OneShots.Skip(Math.Max(soundsShown, se.OneShots.Count - 12)).Select(c => c.name));
        soundsShown = se.OneShots.Count;
        return line;
    }

    /// <summary>The player, the enemies on the field with their points, and the enemy bullets and items in play.</summary>
    static string Field()
    {
        PlayerController player = Engine.FindAll<PlayerController>().FirstOrDefault(p => p.gameObject.activeInHierarchy);
        if (player == null) return null;
        var line = new StringBuilder();
        line.Append("field: player (" + player.GetPositionX().ToString("0.#") + ", " + player.GetPositionY().ToString("0.#") + ")");
        if (player.GetComponent<SpriteRenderer>().color.r < 1) line.Append(" blinking");
        line.Append(" lives " + player.GetPlayers() + " bombs " + player.GetBombs());
        foreach (Enemy enemy in Engine.FindAll<Enemy>())
        {
            float x = enemy.GetPositionX(), y = enemy.GetPositionY();
            if (x < 0 || x > 448 || y < 0 || y > 480) continue;
            line.Append(" | " + (enemy is Boss ? "boss" : "enemy") + " " + enemy.nowPoint + "/" + enemy.maxPoint + " at (" + x.ToString("0") + ", " + y.ToString("0") + ")");
        }
        int bullets = Engine.FindAll<Bullet_Enemy>().Count(b => b.gameObject.activeInHierarchy && !b.deletedFlag);
        int lasers = Engine.FindAll<Laser_Enemy>().Count(b => b.gameObject.activeInHierarchy);
        int items = Engine.FindAll<Item>().Count(b => b.gameObject.activeInHierarchy && !b.deletedFlag);
        int markers = Engine.SceneObjects().Count(o => o.name == "waitEffect(Clone)");
        line.Append(" | bullets " + bullets + " markers " + markers + " lasers " + lasers + " items " + items);
        var shots = Engine.FindAll<Bullet>().Where(b => (b is Bullet_Player || b is Laser_Player) && b.gameObject.activeInHierarchy && !b.deletedFlag);
        // A player's shot is known by its sprite, "bullet<id>_<n>".
        var kinds = shots.GroupBy(b => b.GetComponent<SpriteRenderer>().sprite.name.Split('_')[0]).OrderBy(g => g.Key, StringComparer.Ordinal);
        line.Append(" | shots" + string.Concat(kinds.Select(g => " " + g.Count() + " " + g.Key)));
        return line.ToString();
    }
}
