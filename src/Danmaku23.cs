/*
 * Runs an attack of mirrored bullet rings that curl hard, ease off and then fly straight, while
 * the enemy hops to a new spot roughly every 181 frames. DanmakuMain times both waves and movement
 * with a single moveFrame counter, ticked in its volley gaps and its wave pauses alike. Bullet
 * spawns the rings and starts a BulletAfter coroutine per bullet, and NarumiMove picks the next
 * position. Every wait yields one frame at a time and stalls while allManager.pauseFlag is set.
 */
using System.Collections;
using UnityEngine;

public class Danmaku23 : Danmaku
{
    private float enemyX;
    private float enemyY;

    protected override IEnumerator DanmakuMain()
    {
        yield return null;
        player = stage.player;
        enemy.SetMaxPoint(35000);
        enemy.SetPoint(35000);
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

        int count = 0;
        int moveFrame = 0;
        float anglePoint = 0;
        int group = 5;
        if (rank >= 2)
        {
            group = 6;
        }
        // A random start picks which vertical direction the first move takes; later moves
        // alternate.
        bool upFlag = false;
        if (Random(0f, 2f) > 1f)
        {
            upFlag = true;
        }

        while (true)
        {
            for (int i = 0; i < group; i++)
            {
                Bullet(anglePoint, true);
                Bullet(anglePoint, false);
                for (int j = 0; j < 7; j++)
                {
                    // The move check sits inside every wait loop, so movement keeps its own timing
                    // wherever the wave is.
                    if (moveFrame > 180)
                    {
                        NarumiMove(upFlag);
                        upFlag = !upFlag;
                        moveFrame = 0;
                    }
                    moveFrame++;
                    yield return null;
                    while (allManager.pauseFlag)
                    {
                        yield return null;
                    }
                }
                anglePoint += 1.2f;
                count++;
                count %= group;
            }
            // Each wave adds 1.2 per volley and then takes 19 back. With 5 volleys the pattern
            // turns back 13 degrees per wave, and with 6 it turns back 11.8.
            anglePoint -= 19;
            for (int i = 0; i < 25 - Rank(8); i++)
            {
                yield return null;
                while (allManager.pauseFlag)
                {
                    yield return null;
                }
                // Here the frame is counted after the yield, unlike in the volley gaps, but both
                // places tick moveFrame once per frame.
                moveFrame++;
                if (moveFrame > 180)
                {
                    NarumiMove(upFlag);
                    upFlag = !upFlag;
                    moveFrame = 0;
                }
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
        int bulletsPerRing = 8 + Rank(1);
        for (int i = 0; i < bulletsPerRing; i++)
        {
            float x = enemy.GetPositionX() + Cos(angle) * 16;
            float y = enemy.GetPositionY() - 16 + Sin(angle) * 16;
            float velocity = 1.2f;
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
            bullet.SetAcceleration(0.05f);
            bullet.SetMaxSpeed(3.2f);
            StartCoroutine(BulletAfter(bullet, flag));
            // Spaces the ring's bullets evenly; eight bullets sit 360/8 = 45 degrees apart.
            angle += 360f / bulletsPerRing;
        }
    }

    /// <summary>
    /// Waits until the bullet reports its max speed. Then it curls the bullet at 0.6, in the same
    /// direction as its ring, for 60 unpaused frames. Finally it sets the turn rate to 0 so the
    /// bullet flies straight.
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

    /// <summary>
    /// Picks a random heading: sine negative (210 to 330 degrees) when upFlag is set, positive (30
    /// to 150) otherwise. Half the time the enemy's X is compared with the player's, otherwise with
    /// 223. If the enemy is to the right, the range leans toward 180 degrees so the step heads
    /// left. The step is 60 units in X and 40 in Y, taken over 90 frames.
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
        // Clamps the target to X 44 to 403 and Y 28 to 451. For example, from X 390 a 330-degree
        // heading gives about 442, which is stored as 403.
        moveTmpX = Mathf.Min(Mathf.Max(moveTmpX, 44), 403);
        moveTmpY = Mathf.Min(Mathf.Max(moveTmpY, 28), 451);
        enemy.MoveToPosition(moveTmpX, moveTmpY, 90);
    }
}
