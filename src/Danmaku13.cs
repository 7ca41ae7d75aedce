/*
 * Runs an attack of mirrored bullet rings that spin hard while speeding up, then ease into a
 * gentler curve and finally fly straight. DanmakuMain fires waves of paired rings. Bullet spawns
 * each ring and starts one BulletAfter coroutine per bullet, and BulletAfter changes that bullet's
 * turn rate in two timed steps. Every wait yields one frame at a time and stalls while
 * allManager.pauseFlag is set.
 */
using System.Collections;
using UnityEngine;

public class Danmaku13 : Danmaku
{
    private float enemyX;
    private float enemyY;

    protected override IEnumerator DanmakuMain()
    {
        yield return null;
        player = stage.player;
        enemy.SetMaxPoint(35000);
        enemy.SetPoint(35000);
        stage.SetTime(42);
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
        // Rank 2 and above adds a sixth volley to each wave.
        if (rank >= 2)
        {
            group = 6;
        }

        while (true)
        {
            for (int i = 0; i < group; i++)
            {
                Bullet(anglePoint, true);
                Bullet(anglePoint, false);
                // anglePoint grows by 1.2 per volley and by a further 14 - Rank(3) after each
                // wave.
                anglePoint += 1.2f;
                for (int j = 0; j < 7; j++)
                {
                    yield return null;
                    while (allManager.pauseFlag)
                    {
                        yield return null;
                    }
                }
                count++;
                count %= group;
            }
            anglePoint += 14f - Rank(3);
            // Only a single unpaused frame separates one wave from the next.
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
        }
    }

    void Bullet(float anglePoint, bool flag)
    {
        float angle = 90 + anglePoint;
        if (flag == true)
        {
            angle = 90 - anglePoint;
        }
        int bulletsPerRing = 5 + Rank(3);
        for (int i = 0; i < bulletsPerRing; i++)
        {
            float x = enemy.GetPositionX() + Cos(angle) * 24f;
            float y = enemy.GetPositionY() - 16 + Sin(angle) * 24f;
            float velocity = 1.8f;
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
            // Bullets start at speed 0 and grow by 0.05 toward the 3.2 cap, turning at 1.8 with
            // the sign of their ring.
            bullet.SetAcceleration(0.05f);
            bullet.SetMaxSpeed(3.2f);
            // One BulletAfter runs per bullet, so a ring of 5 + Rank(3) bullets starts that many
            // coroutines.
            StartCoroutine(BulletAfter(bullet, flag));
            angle += 360f / bulletsPerRing;
        }
    }

    /// <summary>
    /// Waits until the bullet reports a speed equal to its max. Then it turns the bullet at 0.6 for
    /// 60 unpaused frames and sets the turn rate to 0 so it flies straight. The sign follows flag,
    /// so each bullet keeps curling the way its ring did.
    /// </summary>
    IEnumerator BulletAfter(Bullet bullet, bool flag)
    {
        while (bullet.GetSpeed() != bullet.GetMaxSpeed())
        {
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
        }
        if (flag)
        {
            bullet.SetAngularVelocity(0.6f);
        }
        else
        {
            bullet.SetAngularVelocity(-0.6f);
        }
        for (int i = 0; i < 60; i++)
        {
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
        }
        bullet.SetAngularVelocity(0f);
    }
}
