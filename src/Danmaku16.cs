/*
 * Runs a spell in which the enemy sprays single accelerating shots in a fast-rotating spiral and
 * hops in alternating vertical directions, while the player's Y position is dragged every frame.
 * DanmakuMain counts frames to time shots and moves, and MainShot and NarumiMove carry them out.
 * PlayerUp runs alongside and shifts the player. Every wait yields one frame at a time and stalls
 * while allManager.pauseFlag is set.
 */
using System.Collections;
using UnityEngine;

public class Danmaku16 : Danmaku
{
    private float enemyX;
    private float enemyY;

    protected override IEnumerator DanmakuMain()
    {
        yield return null;
        player = stage.player;
        enemy.UseSpell(32 + rank);
        enemy.SetMaxPoint(45000);
        enemy.SetPoint(45000);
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

        float angle = 0;
        int moveFrame = 0;
        int mainFrame = 0;
        // Shots fire when mainFrame exceeds needFrame, so one comes every needFrame + 1 frames.
        // needFrame 2 means every third frame.
        int needFrame = 2 - Rank(1);
        bool upFlag = false;
        if (Random(0f, 2f) > 1f)
        {
            upFlag = true;
        }

        for (int i = 0; i < 30; i++)
        {
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
        }

        StartCoroutine(PlayerUp());

        while (true)
        {
            if (mainFrame > needFrame)
            {
                MainShot(angle + 0f);
                mainFrame = 0;
            }
            // angle advances every frame whether or not a shot fires. At needFrame 2, successive
            // shots are 3 * 26.9 = 80.7 degrees apart.
            angle += 26.9f;
            // The check comes before the increment, so moves happen every 240 frames, and upFlag
            // alternates the vertical direction each time.
            if (moveFrame >= 240)
            {
                NarumiMove(upFlag);
                upFlag = !upFlag;
                moveFrame = 0;
            }
            moveFrame++;
            mainFrame++;
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// After a sound and a 60-frame wait, subtracts point from the player's Y every unpaused frame.
    /// point starts at 0.02; once the spell frame reaches 900 it grows by addPoint per frame. With
    /// addPoint 0.001, 100 frames later the shift is 0.12 per frame.
    /// </summary>
    IEnumerator PlayerUp()
    {
        allManager.soundController.PlaySoundEffect(8);
        for (int i = 0; i < 60; i++)
        {
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
        }
        float point = 0.02f;
        float addPoint = 0.001f + Rank(0.0005f);
        while (true)
        {
            if (stage.GetSpellFrame() >= 900)
            {
                point += addPoint;
            }
            player.SetPosition(player.GetPositionX(), player.GetPositionY() - point);

            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
        }
    }

    void MainShot(float angle)
    {
        float x = enemy.GetPositionX() + Cos(angle) * 32;
        float y = enemy.GetPositionY() - 16 + Sin(angle) * 32;
        Bullet bullet = stage.CreateBullet(x, y, 0f, angle, 39, 3, 5, 3);
        bullet.SetMaxSpeed(2.4f);
        bullet.SetAcceleration(0.04f);
        if (rank >= 3)
        {
            bullet.SetAngularVelocity(0.05f);
        }
        allManager.soundController.PlaySoundEffect(4);
    }

    /// <summary>
    /// Picks a random heading: sine negative (210 to 330 degrees) when upFlag is set, positive (30
    /// to 150) otherwise. The enemy's X is compared, at random, with the player's X or with 223; if
    /// the enemy is to the right, the range leans toward 180 so the step heads left. It then moves
    /// 60 units in X and 40 in Y along that heading over 60 frames.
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
        // The target is clamped to X 44 to 403 and Y 28 to 451. For example, enemyX 300 with
        // heading 270 gives (300, enemyY - 40).
        moveTmpX = Mathf.Min(Mathf.Max(moveTmpX, 44), 403);
        moveTmpY = Mathf.Min(Mathf.Max(moveTmpY, 28), 451);
        enemy.MoveToPosition(moveTmpX, moveTmpY, 60);
    }
}
