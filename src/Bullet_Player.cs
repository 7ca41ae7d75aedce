/*
 * The player's shot. Each unpaused frame its damage drops by decrease, never below 1, before it
 * moves; leaving the field deletes it through the pool. Collision hits every live enemy it
 * overlaps and adds score, deleting the shot on the first hit unless perforateFlag is set.
 */
using UnityEngine;
using System.Collections;

public class Bullet_Player : Bullet
{
    public int damage;
    public int decrease;
    public bool perforateFlag;

    public override void Restart()
    {
        base.Restart();
        // Restart clears piercing, so a piercing shot needs perforateFlag set after this call.
        perforateFlag = false;
        StartCoroutine(Collision());
    }
    protected override IEnumerator Move()
    {
        while (true)
        {
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
            float velocityX = Mathf.Cos(angle * Mathf.Deg2Rad) * speed;
            float velocityY = Mathf.Sin(angle * Mathf.Deg2Rad) * speed;
            // E.g. damage 10 with decrease 3 gives 7, 4, 1, 1.
            damage = Mathf.Max(damage - decrease, 1);
            positionX += velocityX;
            positionY += velocityY;
            if (positionY < maxPosition[0] || positionY > maxPosition[1] || positionX < maxPosition[2] || positionX > maxPosition[3])
            {
                DeleteBullet();
                yield break;
            }
            float[] unityPosition = Actual2Unity(positionX, positionY);
            transform.position = new Vector2(unityPosition[0], unityPosition[1]);
        }
    }
    protected virtual IEnumerator Collision()
    {
        while (true)
        {
            // Falls back to the player's stage reference when none is set.
            if(stage == null)
            {
                stage = player.stage;
            }
            float enemyPositionX;
            float enemyPositionY;
            float distanceX;
            float distanceY;
            float distance;
            foreach (Enemy enemy in stage.enemies)
            {
                if (enemy != null)
                {
                    if (!enemy.GetDeathFlag())
                    {
                        enemyPositionX = enemy.GetPositionX();
                        enemyPositionY = enemy.GetPositionY();
                        distanceX = enemyPositionX - positionX;
                        distanceY = enemyPositionY - positionY;
                        distance = Mathf.Sqrt(distanceX * distanceX + distanceY * distanceY);
                        distance -= (size + enemy.GetSize());
                        if (distance <= 0)
                        {
                            enemy.Damage(damage);
                            // Score comes from the shot's own damage, e.g. 250 gives (2 + 1) * 10
                            // = 30.
                            allManager.ScoreAdd((damage / 100 + 1) * 10);
                            allManager.soundController.PlaySoundEffect(1);
                            // A piercing shot goes on checking the remaining enemies and hits
                            // again on later passes while it still overlaps.
                            if (!perforateFlag)
                            {
                                DeleteBullet();
                                yield break;
                            }
                        }
                        float sumSpeed = enemy.GetMaxSpeed() + maxSpeed;
                        // Frames until the nearest enemy could reach the shot at both top speeds.
                        int minCollisionWait = (int)Mathf.Floor(distance / sumSpeed);
                        collisionWait = Mathf.Min(collisionWait, minCollisionWait);
                    }
                }
            }
            // Checks are never skipped for less than 1 frame, whether or not a live enemy was
            // measured.
            collisionWait = Mathf.Max(collisionWait, 1);
            while (collisionWait > 0)
            {
                yield return null;
                while (allManager.pauseFlag)
                {
                    yield return null;
                }
                collisionWait -= 1;
            }
        }
    }
}
