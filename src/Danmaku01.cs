/*
 * Runs one enemy attack as a frame-driven coroutine. After setting HP and the timer and moving the
 * enemy into place, it fires waves of paired, mirrored rings forever. DanmakuMain owns the timing
 * and the angle and count state, and passes them to Bullet, which spawns one ring of curling,
 * accelerating bullets per call. Every wait yields one frame at a time and stalls while
 * allManager.pauseFlag is set, so paused frames never count toward a delay.
 */
using System.Collections;
using UnityEngine;

public class Danmaku01 : Danmaku
{
    private float enemyX;
    private float enemyY;

    protected override IEnumerator DanmakuMain()
    {
        yield return null;
        player = stage.player;
        enemy.SetMaxPoint(35000);
        enemy.SetPoint(35000);
        stage.SetTime(48);
        enemy.MoveToPosition(223f, 119f, 60);
        
        // Holds for 60 unpaused frames, matching the 60-frame move, before the enemy can take
        // damage.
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
        int group = 6 + Rank(1);

        while (true)
        {
            for (int i = 0; i < group; i++)
            {
                // The true and false calls mirror each other around 90 degrees and curl in
                // opposite directions.
                Bullet(count, anglePoint, true);
                Bullet(count, anglePoint, false);
                for (int j = 0; j < 9 - Rank(1); j++)
                {
                    yield return null;
                    while (allManager.pauseFlag)
                    {
                        yield return null;
                    }
                }
                // anglePoint gains 0.8 per volley and loses 1 after each wave. With group 6 the
                // pattern drifts 4.8 - 1 = 3.8 degrees per wave.
                anglePoint += 0.8f;
                // count cycles from 0 to group-1 and sets the spawn radius in Bullet to 16 +
                // count*4, so radii go 16, 20, 24, and so on, then reset.
                count++;
                count %= group;
            }
            for (int i = 0; i < 30 - Rank(6); i++)
            {
                yield return null;
                while (allManager.pauseFlag)
                {
                    yield return null;
                }
            }
            anglePoint -= 1f;
        }
    }

    void Bullet(int count, float anglePoint, bool flag)
    {
        float angle = 90 + anglePoint;
        if (flag)
        {
            angle = 90 - anglePoint;
        }
        int bulletsPerRing = 7 + Rank(2);
        for (int i = 0; i < bulletsPerRing; i++)
        {
            float x = enemy.GetPositionX() + Cos(angle) * (16 + count * 4);
            float y = enemy.GetPositionY() - 16 + Sin(angle) * (16 + count * 4);
            float velocity = 0.4f + Rank(0.05f);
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
            // With velocity 0.4, bullets start at speed 0, accelerate by 0.2 and cap at 3.5.
            bullet.SetAcceleration(velocity - 0.2f);
            bullet.SetMaxSpeed(1.5f + velocity * 5f);
            // Spreads the bullets evenly around the ring.
            angle += 360f / bulletsPerRing;
        }
    }
}
