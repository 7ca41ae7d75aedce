/*
 * A bomb shot built on the player shot. Its damage decays by decrease each unpaused frame down to
 * 0, and leaving the field destroys the object instead of returning it to the pool.
 * Bullet_Player.Restart starts this class's Collision override, which damages every touching enemy
 * on each pass and deletes touching enemy bullets that allow bomb deletion, spawning an item where
 * each one vanished.
 */
using UnityEngine;
using System.Collections;

public class Bullet_Bomb : Bullet_Player
{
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
            damage = Mathf.Max(damage - decrease, 0);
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
    /// <summary>
    /// Unity's overloaded == treats a destroyed object as null, so a call after destruction returns
    /// early.
    /// </summary>
    override public void DeleteBullet()
    {
        if(this == null)
        {
            return;
        }
        Destroy(this.gameObject);
    }
    protected override IEnumerator Collision()
    {
        while (true)
        {
            // Starts each pass at 1; the min and max below keep it there, so every pass waits one
            // unpaused frame.
            collisionWait = 1;
            float enemyPositionX;
            float enemyPositionY;
            float distanceX;
            float distanceY;
            float distance;
            foreach (Enemy enemy in stage.enemies)
            {
                if (enemy != null)
                {
                    enemyPositionX = enemy.GetPositionX();
                    enemyPositionY = enemy.GetPositionY();
                    distanceX = enemyPositionX - positionX;
                    distanceY = enemyPositionY - positionY;
                    distance = Mathf.Sqrt(distanceX * distanceX + distanceY * distanceY);
                    distance -= (size + enemy.GetSize());
                    if (distance <= 0)
                    {
                        // Enemies with BombBarrier take no bomb damage but still give score and
                        // sound.
                        if (!enemy.BombBarrier)
                        {
                            // Damage is 1.5x during a spell card and 2x otherwise, e.g. 30 becomes
                            // 45 or 60; Boss.Damage applies its own bomb scaling on top.
                            int bombDamage;
                            if (enemy.spellFlag)
                                bombDamage = (int)(damage * 1.5f);
                            else
                                bombDamage = (int)(damage * 2f);
                            enemy.Damage(bombDamage);
                        }
                        // Score uses the unscaled damage, e.g. 2500 gives (2 + 1) * 10 = 30, and
                        // an overlapping enemy scores again on every pass.
                        allManager.ScoreAdd((damage / 1000 + 1) * 10);
                        allManager.soundController.PlaySoundEffect(1);
                    }
                    float sumSpeed = enemy.GetMaxSpeed() + maxSpeed;
                    int minCollisionWait = (int)(distance / sumSpeed);
                    collisionWait = Mathf.Min(collisionWait, minCollisionWait);
                    collisionWait = Mathf.Max(collisionWait, 1);
                }
            }
            float bulletPositionX;
            float bulletPositionY;
            foreach (Bullet bullet in stage.bullets)
            {
                if (bullet != null)
                {
                    if (!bullet.deletedFlag && bullet.deleteToBomb)
                    {
                        bulletPositionX = bullet.GetPositionX();
                        bulletPositionY = bullet.GetPositionY();
                        distanceX = bulletPositionX - positionX;
                        distanceY = bulletPositionY - positionY;
                        distance = Mathf.Sqrt(distanceX * distanceX + distanceY * distanceY);
                        distance -= (size + bullet.GetSize());
                        if (distance <= 0 && bullet.deleteToBomb)
                        {
                            bullet.DeleteBullet();
                            // Enemy bullets refuse deletion while their spawn wait runs, so the
                            // item is created only when deletedFlag actually flipped.
                            if (bullet.deletedFlag)
                            {
                                Bullet gekiEffect = stage.CreateItem(bulletPositionX, bulletPositionY, 57, 5);
                                gekiEffect.SetAlpha(191);
                                gekiEffect.SetLayer(48);
                            }
                        }
                        else
                        {
                            float sumSpeed = bullet.GetMaxSpeed() + maxSpeed;
                            int minCollisionWait = (int)(distance / sumSpeed);
                            collisionWait = Mathf.Min(collisionWait, minCollisionWait);
                            collisionWait = Mathf.Max(collisionWait, 1);
                        }
                    }
                }
            }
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
