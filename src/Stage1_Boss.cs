using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The stage after Stage1_First: the boss plays Danmaku01, 04, 13, 16, 23 and 31 in turn, a non-spell before each
/// spell card, for as many spell cards as spellCardTable gives the setting; then it falls and PseudoStage follows.
/// A practice run plays only the chosen card.
/// </summary>
public class Stage1_Boss : StageBasic
{
    private readonly Type[] patterns = { typeof(Danmaku01), typeof(Danmaku04), typeof(Danmaku13), typeof(Danmaku16), typeof(Danmaku23), typeof(Danmaku31) };
    /// <summary>
    /// The Select_Spe rows of the spell cards above (UseSpell 4, 32 and 68 plus rank) and their patterns.
    /// </summary>
    private static readonly int[] practiceRows = { 1, 8, 17 };
    private readonly Type[] practicePatterns = { typeof(Danmaku04), typeof(Danmaku16), typeof(Danmaku31) };

    public static bool HasPractice(int row)
    {
        return Array.IndexOf(practiceRows, row) >= 0;
    }

    protected override void Start()
    {
        base.Start();
        StartCoroutine(StageMain());
    }

    protected IEnumerator StageMain()
    {
        yield return null;
        Boss boss = (Boss)CreateEnemy(223f, -64f, 1, true);
        // No hit lands before the gauge exists: the first pattern's entry ends this invincibility.
        boss.SetInvincible(true);
        // Boss.HpGauge needs three frames before any SetPoint.
        for (int i = 0; i < 4; i++)
        {
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
        }

        Type[] order;
        if (allManager.practiceFlag)
        {
            order = new Type[] { practicePatterns[Array.IndexOf(practiceRows, allManager.practiceCard)] };
        }
        else
        {
            order = new Type[2 * allManager.spellCardTable[allManager.spellCard]];
            Array.Copy(patterns, order, order.Length);
        }

        foreach (Type pattern in order)
        {
            Danmaku danmaku = (Danmaku)boss.gameObject.AddComponent(pattern);
            danmaku.stage = this;
            danmaku.enemy = boss;
            danmaku.rank = allManager.difficulty;
            // The pattern removes itself when the boss's points run out or the time is up.
            while (danmaku != null)
            {
                yield return null;
            }
            boss.EndSpell();
        }

        if (allManager.practiceFlag)
        {
            allManager.Clear();
            yield break;
        }
        boss.BossShot();
        while (boss != null)
        {
            yield return null;
        }
        StageChange();
    }
}
