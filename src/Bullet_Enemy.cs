/*
 * An enemy bullet with a spawn delay. Restart counts it in stage.bulletCount and starts Collision
 * and Time; while wait is above 0, Time hides the sprite behind a particle effect and counts wait
 * down, and Move, CoordinateMovement and Collision hold still. DeleteBullet refuses during that
 * delay, so callers check deletedFlag afterward. Collision starts the player's Death coroutine on
 * contact and adds one graze per bullet life within 16 units.
 */
using System.Collections;
using UnityEngine;

public class Bullet_Enemy : Bullet
{
    public int rangeOfDelete;
    public int bulletIndex;
    /// <summary>
    /// Set at the first graze so a bullet grazes once; Restart clears it.
    /// </summary>
    bool grazeFlag;
    private Coroutine timeCoroutine;
    GameObject waitEffect;
    public override void Restart()
    {
        base.Restart();
        grazeFlag = false;
        StartCoroutine(Collision());
        stage.bulletCount++;
        timeCoroutine=StartCoroutine(Time());
    }
    /// <summary>
    /// The count decrement pairs with Restart's increment and happens only when the delete goes
    /// through; the idle Time loop and any leftover spawn effect are stopped with it.
    /// </summary>
    public override void DeleteBullet()
    {
        if (deletedFlag || wait > 0)
        {
            return;
        }
        stage.bulletCount--;
        if (timeCoroutine != null)
        {
            StopCoroutine(timeCoroutine);
            timeCoroutine = null;
        }
        if (waitEffect)
        {
            Destroy(waitEffect);
        }
        wait = 0;
        base.DeleteBullet();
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
            while (wait>0)
            {
                yield return null;
                while (allManager.pauseFlag)
                {
                    yield return null;
                }
            }
            float velocityX = Mathf.Cos(angle * Mathf.Deg2Rad) * speed;
            float velocityY = Mathf.Sin(angle * Mathf.Deg2Rad) * speed;
            positionX += velocityX;
            positionY += velocityY;
            if (positionY < maxPosition[0] || positionY > maxPosition[1] || positionX < maxPosition[2] || positionX > maxPosition[3])
            {
                DeleteBullet();
                // The loop ends only when the delete actually set deletedFlag.
                if (deletedFlag)
                {
                    yield break;
                }
            }
            float[] unityPosition = Actual2Unity(positionX, positionY);
            transform.position = new Vector2(unityPosition[0], unityPosition[1]);
        }
    }
    /// <summary>
    /// Moves to the target over moveFrame frames, each step covering the remaining distance divided
    /// by the frames left, e.g. 30 units over 3 frames moves 10 per frame. It stops once the bullet
    /// is deleted and holds during the spawn wait.
    /// </summary>
    protected override IEnumerator CoordinateMovement(float outPositionX, float outPositionY, int moveFrame)
    {
        while (moveFrame > 0)
        {
            if (deletedFlag)
            {
                yield break;
            }
            while (wait > 0)
            {
                yield return null;
                while (allManager.pauseFlag)
                {
                    yield return null;
                }
            }
            float distanceX = outPositionX - positionX;
            float distanceY = outPositionY - positionY;
            float velocityX = distanceX / moveFrame;
            float velocityY = distanceY / moveFrame;
            positionX += velocityX;
            positionY += velocityY;
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
            moveFrame -= 1;
        }
    }
    protected IEnumerator Collision()
    {
        while (true)
        {
            // Without a stage the bullet destroys itself.
            if (stage == null)
            {
                Destroy(gameObject);
                yield break;
            }
            if (deletedFlag)
            {
                yield break;
            }
            while (wait > 0)
            {
                yield return null;
                while (allManager.pauseFlag)
                {
                    yield return null;
                }
            }
            float playerPositionX = player.GetPositionX();
            float playerPositionY = player.GetPositionY();
            float distanceX = playerPositionX - positionX;
            float distanceY = playerPositionY - positionY;
            float distance = Mathf.Sqrt(distanceX * distanceX + distanceY * distanceY);
            distance -= (size + player.GetSize());
            if (distance <= 0)
            {
                // Death runs on the player's own MonoBehaviour, so it keeps going after this
                // bullet is deleted and deactivated.
                player.StartCoroutine(player.Death());
                DeleteBullet();
                yield break;
            }
            // distance is the gap between the two surfaces, so grazing means coming within 16
            // units without touching.
            if (distance <= 16 && !grazeFlag)
            {
                stage.AddGraze();
                grazeFlag = true;
            }
            float sumSpeed = player.GetMaxSpeed() + maxSpeed;
            // Skips checks for as many frames as the gap beyond the 16-unit graze range allows at the
            // combined top speed, so no hit or graze is missed; e.g. gap 36, speed 8 gives 2 frames.
            collisionWait = Mathf.FloorToInt((distance - 16.0f) / sumSpeed);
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
    /// <summary>
    /// Whenever wait is above 0 the sprite is hidden and a particle effect, scaled size/4 (size 8
    /// gives 2) and tinted by waitEffectColor[waitColor], plays at the bullet; after wait counts
    /// down to 0 the effect is removed and the stored alpha restored. Otherwise the loop idles each
    /// frame.
    /// </summary>
    protected IEnumerator Time()
    {
        while (true)
        {
            if (wait > 0)
            {
                GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                waitEffect = Instantiate(stage.waitEffect, new Vector2(Actual2Unity(positionX,positionY)[0],Actual2Unity(positionX,positionY)[1]) , Quaternion.identity);
                waitEffect.transform.localScale = new Vector2(size/4, size/4);
                ParticleSystem.MainModule effectModule = waitEffect.GetComponent<ParticleSystem>().main;
                effectModule.startColor = stage.waitEffectColor[waitColor];
                while (wait > 0)
                {
                    yield return null;
                    while (allManager.pauseFlag)
                    {
                        yield return null;
                    }
                    wait -= 1;
                }
                Destroy(waitEffect);
                GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, alpha/255.0f);
            }
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
        }
    }

    public bool GetGrazeFlag()
    {
        return grazeFlag;
    }
}
