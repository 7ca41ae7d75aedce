/*
 * Runs a spell attack in two parts. The main loop fires waves of mirrored bullet rings, while a
 * second coroutine, Damage, watches the enemy's HP and answers hits with aimed shots. Bullet
 * chooses ring density and turn rate from rank and stage.GetSpellFrame(), so the pattern thins as
 * the spell runs on. Meanwhile the pause between waves shrinks by one frame per wave until it is
 * gone. Every wait yields one frame at a time and stalls while allManager.pauseFlag is set.
 */
using System.Collections;
using UnityEngine;

public class Danmaku04 : Danmaku
{
    private float enemyX;
    private float enemyY;

    protected override IEnumerator DanmakuMain()
    {
        yield return null;
        player = stage.player;
        enemy.UseSpell(4 + rank);
        enemy.SetMaxPoint(25000);
        enemy.SetPoint(25000);
        stage.SetTime(48);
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

        int count = 0;
        float anglePoint = 0;
        int group = 5;
        int waitPoint = 30;

        // Damage starts only once the enemy is hittable and loops without end alongside this loop.
        StartCoroutine(Damage());

        while (true)
        {
            for (int i = 0; i < group; i++)
            {
                Bullet(count, anglePoint, true);
                Bullet(count, anglePoint, false);
                for (int j = 0; j < 8; j++)
                {
                    yield return null;
                    while (allManager.pauseFlag)
                    {
                        yield return null;
                    }
                }
                anglePoint += 0.8f;
                count++;
                count %= group;
            }
            // waitPoint starts at 30 and drops by 1 per wave. From the 31st wave on it is 0 or
            // less, so this loop runs zero times and waves follow each other with no gap.
            for (int i = 0; i < waitPoint; i++)
            {
                yield return null;
                while (allManager.pauseFlag)
                {
                    yield return null;
                }
            }
            anglePoint -= 1f;
            waitPoint -= 1;
        }
    }

    void Bullet(int count, float anglePoint, bool flag)
    {
        float angle = 90 + anglePoint;
        if (flag == true)
        {
            angle = 90 - anglePoint;
        }
        int bulletsPerRing = 8;
        // Rank 3 and above gives 20, 17, 14 and 11 bullets before spell frames 360, 720, 1440 and
        // 2880. Rank 2 gives 16, 14, 12 and 10, and rank 1 gives 12, 11, 10 and 9. From frame 2880
        // on, and at any rank below 1, rings keep the default of 8.
        if (rank >= 3)
        {
            if (stage.GetSpellFrame() < 360)
            {
                bulletsPerRing = 20;
            }
            else if (stage.GetSpellFrame() < 720)
            {
                bulletsPerRing = 17;
            }
            else if (stage.GetSpellFrame() < 1440)
            {
                bulletsPerRing = 14;
            }
            else if (stage.GetSpellFrame() < 2880)
            {
                bulletsPerRing = 11;
            }
        }
        else if (rank >= 2)
        {
            if (stage.GetSpellFrame() < 360)
            {
                bulletsPerRing = 16;
            }
            else if (stage.GetSpellFrame() < 720)
            {
                bulletsPerRing = 14;
            }
            else if (stage.GetSpellFrame() < 1440)
            {
                bulletsPerRing = 12;
            }
            else if (stage.GetSpellFrame() < 2880)
            {
                bulletsPerRing = 10;
            }
        }
        else if (rank >= 1)
        {
            if (stage.GetSpellFrame() < 360)
            {
                bulletsPerRing = 12;
            }
            else if (stage.GetSpellFrame() < 720)
            {
                bulletsPerRing = 11;
            }
            else if (stage.GetSpellFrame() < 1440)
            {
                bulletsPerRing = 10;
            }
            else if (stage.GetSpellFrame() < 2880)
            {
                bulletsPerRing = 9;
            }
        }
        for (int i = 0; i < bulletsPerRing; i++)
        {
            float x = enemy.GetPositionX() + Cos(angle) * (16 + count * 4);
            float y = enemy.GetPositionY() - 16 + Sin(angle) * (16 + count * 4);
            float velocity = 0.4f;
            // Turn rate eases off with time as well. Rank 2 and above uses 0.6 before frame 360
            // and 0.5 before 1440; other ranks use 0.5 and 0.45. Both fall back to 0.4 after that.
            if (rank >= 2)
            {
                if (stage.GetSpellFrame() < 360)
                {
                    velocity = 0.6f;
                }
                else if (stage.GetSpellFrame() < 1440)
                {
                    velocity = 0.5f;
                }
            } else
            {
                if (stage.GetSpellFrame() < 360)
                {
                    velocity = 0.5f;
                }
                else if (stage.GetSpellFrame() < 1440)
                {
                    velocity = 0.45f;
                }
            }
            Bullet bullet;
            if (flag)
            {
                bullet = stage.CreateBullet(x, y, 0f, angle, 13, 1, 5, 0);
            }
            else
            {
                bullet = stage.CreateBullet(x, y, 0f, angle, 13, 13, 5, 6);
            }
            allManager.soundController.PlaySoundEffect(4);
            if (flag)
            {
                bullet.SetAngularVelocity(velocity);
            }
            else
            {
                bullet.SetAngularVelocity(-velocity);
            }
            // Acceleration and top speed stay fixed at 0.1 and 3.5 whatever turn rate was picked.
            bullet.SetAcceleration(0.1f);
            bullet.SetMaxSpeed(3.5f);
            bullet.SetLayer(51);
            angle += 360f / bulletsPerRing;
        }
    }

    /// <summary>
    /// Counts HP drops frame by frame. After more than 5 - Rank(1) of them, it fires one aimed shot
    /// from a random point on a 16-unit circle offset 16 in Y from the enemy, then resets the
    /// count.
    /// </summary>
    IEnumerator Damage()
    {
        int point = enemy.nowPoint;
        int beforePoint = point;
        float minAngle = -Rank(4);
        float maxAngle = Rank(4);
        int counter = 0;
        while (true)
        {
            point = enemy.nowPoint;
            if (point < beforePoint)
            {
                int hp = beforePoint - point;
                // The adjustment changes only the baseline kept in beforePoint, not the enemy's
                // HP. Example with a divisor of 4: HP falling by 100 to 900 gives point = 900 + 25
                // - 10 = 915. If HP stays at 900, the next frame reads a drop of 15 and counts
                // another hit.
                point += Mathf.FloorToInt(hp / (4 - Rank(0.5f))) - 10;
                counter++;
            }
            if (counter > 5 - Rank(1))
            {
                float playerX = player.GetPositionX();
                float playerY = player.GetPositionY();
                float bulletAngle = Random(0f, 360f);
                float x = enemy.GetPositionX() + Cos(bulletAngle) * 16f;
                float y = enemy.GetPositionY() - 16f + Sin(bulletAngle) * 16f;
                // Aims at the player from the spawn point rather than the enemy centre, then adds
                // a random spread between -Rank(4) and Rank(4).
                bulletAngle = Atan2(playerY - y, playerX - x);
                bulletAngle += Random(minAngle, maxAngle);
                Bullet bullet = stage.CreateBullet(x, y, 3f + Rank(0.75f), bulletAngle, 39, 0, 0, 0);
                allManager.soundController.PlaySoundEffect(4);
                bullet.SetBlender(0);
                counter = 0;
            }
            beforePoint = point;
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
        }
    }
}
