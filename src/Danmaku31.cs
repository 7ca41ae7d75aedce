/*
 * Runs a spell whose rings of fast bullets slow down, bend briefly and then fly straight, with
 * bursts launched more and more often. DanmakuMain times the bursts and the enemy moves. Each
 * burst is a separate BulletGroup coroutine that fires mirrored ring pairs through Bullet, and
 * Bullet starts a BulletAfter per bullet. The anglePoint field is shared by DanmakuMain and every
 * running BulletGroup, so overlapping bursts all advance it. Every wait yields one frame at a time
 * and stalls while allManager.pauseFlag is set.
 */
using System.Collections;
using UnityEngine;

public class Danmaku31 : Danmaku
{
    private float enemyX;
    private float enemyY;
    /// <summary>
    /// Starting at 90 lets the first burst launch on the first loop pass, as long as needFrame is
    /// 90 or less.
    /// </summary>
    private int mainFrame = 90;
    private float anglePoint = 0;

    protected override IEnumerator DanmakuMain()
    {
        yield return null;
        player = stage.player;
        enemy.UseSpell(68 + rank);
        enemy.SetMaxPoint(60000);
        enemy.SetPoint(60000);
        stage.SetTime(54);
        enemy.MoveToPosition(223f, 119f, 60);

        for (int i = 0; i < 60; i++)
        {
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
        }

        enemy.SetInvincible(false);

        enemyX = enemy.GetPositionX();
        enemyY = enemy.GetPositionY();

        enemy.BombBarrier = true;

        int moveFrame = 0;
        int interval = 7;
        int needFrame = 57 + Rank(interval - 8);
        int count = 0;
        int group = 4;
        bool upFlag = false;
        if (Random(0f, 2f) > 1f)
        {
            upFlag = true;
        }

        while (true)
        {
            if (mainFrame >= needFrame)
            {
                anglePoint += 3.3f;
                // Each burst runs in its own coroutine and lasts 4 * 7 = 28 frames, so once
                // needFrame drops below 28, bursts overlap.
                StartCoroutine(BulletGroup(group, interval));
                mainFrame = 0;
                // count runs 1, 2, 0, and so on. On each 1, which is every third burst starting
                // with the first, the gap shrinks by one frame, never below 1.
                count = ++count % 3;
                if (count == 1)
                {
                    needFrame = Mathf.Max(needFrame - 1, 1);
                }
            }
            if (moveFrame > 180)
            {
                NarumiMove(upFlag);
                upFlag = !upFlag;
                moveFrame = 0;
            }
            mainFrame++;
            moveFrame++;
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
        }
    }

    IEnumerator BulletGroup(int group, int interval)
    {
        int count = 0;
        for (int i = 0; i < group; i++)
        {
            Bullet(anglePoint, true);
            Bullet(anglePoint, false);
            for (int j = 0; j < interval; j++)
            {
                yield return null;
                while (allManager.pauseFlag)
                {
                    yield return null;
                }
            }
            anglePoint += 1.4f;
            count++;
            count %= group;
        }
    }

    /// <summary>
    /// The anglePoint parameter shadows the field, so each ring uses the value passed in at call
    /// time. The enemy position is re-read on each call so rings follow a moving enemy.
    /// </summary>
    void Bullet(float anglePoint, bool flag)
    {
        float angle = 90 + anglePoint;
        if (flag == true)
        {
            angle = 90 - anglePoint;
        }
        int bulletsPerRing = 12 + Rank(2);
        enemyX = enemy.GetPositionX();
        enemyY = enemy.GetPositionY();
        for (int i = 0; i < bulletsPerRing; i++)
        {
            float x = enemyX + Cos(angle) * 16f;
            float y = enemyY - 16 + Sin(angle) * 16f;
            float velocity = 1.2f;
            Bullet bullet = stage.CreateBullet(x, y, 3.8f, angle, 13, 1);
            allManager.soundController.PlaySoundEffect(4);
            if (flag)
            {
                bullet.SetAngularVelocity(velocity);
            }
            else
            {
                bullet.SetAngularVelocity(-velocity);
            }
            // Bullets start at 3.8 and slow by 0.02 toward a floor of 1.5 - Rank(0.1).
            bullet.SetAcceleration(-0.02f);
            bullet.SetMinSpeed(1.5f - Rank(0.1f));
            // The bounds come from the enemy's position at the moment of firing: enemyY - 360,
            // enemyY + 480, enemyX - 360 and enemyX + 360, in that order.
            bullet.maxPosition = new float[] { enemyY - 360, enemyY + 480, enemyX - 360, enemyX + 360 };
            StartCoroutine(BulletAfter(bullet, flag));
            angle += 360f / bulletsPerRing;
        }
    }

    /// <summary>
    /// Waits while the bullet is faster than twice its minimum speed, then curls it at 0.06 for 90
    /// unpaused frames and straightens it. With a minimum of 1.5 the wait ends at 3.0, which from
    /// 3.8 takes 40 decrements of 0.02. Every wait checks deletedFlag and ends early, so a removed
    /// bullet gets no further changes.
    /// </summary>
    IEnumerator BulletAfter(Bullet bullet, bool flag)
    {
        while (bullet.GetSpeed() > bullet.GetMinSpeed() * 2)
        {
            if (bullet.deletedFlag)
            {
                yield break;
            }
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
        }
        if (flag)
        {
            bullet.SetAngularVelocity(0.06f);
        }
        else
        {
            bullet.SetAngularVelocity(-0.06f);
        }
        for (int i = 0; i < 90; i++)
        {
            if (bullet.deletedFlag)
            {
                yield break;
            }
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
        }
        bullet.SetAngularVelocity(0f);
    }

    /// <summary>
    /// Chooses a random heading with negative sine (210 to 330) when upFlag is set, positive (30 to
    /// 150) otherwise. It leans toward 180 when the enemy is right of the player's X or of 223,
    /// picked at random. It then moves 60 units in X and 40 in Y over 90 frames, clamped to X 44 to
    /// 403 and Y 28 to 451.
    /// </summary>
    void NarumiMove(bool upFlag)
    {
        enemyX = enemy.GetPositionX();
        enemyY = enemy.GetPositionY();
        float playerX = player.GetPositionX();
        float moveAngle;
        if (upFlag)
        {
            if (Random(0f, 2f) > 1f)
            {
                if (enemyX > playerX)
                {
                    moveAngle = Random(210f, 300f);
                }
                else
                {
                    moveAngle = Random(240f, 330f);
                }
            }
            else
            {
                if (enemyX > 223f)
                {
                    moveAngle = Random(210f, 300f);
                }
                else
                {
                    moveAngle = Random(240f, 330f);
                }
            }
        }
        else
        {
            if (Random(0f, 2f) > 1f)
            {
                if (enemyX > playerX)
                {
                    moveAngle = Random(60f, 150f);
                }
                else
                {
                    moveAngle = Random(30f, 120f);
                }
            }
            else
            {
                if (enemyX > 223f)
                {
                    moveAngle = Random(60f, 150f);
                }
                else
                {
                    moveAngle = Random(30f, 120f);
                }
            }
        }
        float moveTmpX = enemyX + 60 * Cos(moveAngle);
        float moveTmpY = enemyY + 40 * Sin(moveAngle);
        moveTmpX = Mathf.Min(Mathf.Max(moveTmpX, 44), 403);
        moveTmpY = Mathf.Min(Mathf.Max(moveTmpY, 28), 451);
        enemy.MoveToPosition(moveTmpX, moveTmpY, 90);
    }
}
