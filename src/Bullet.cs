/*
 * A pooled bullet that moves by angle and speed in stage coordinates and turns its sprite to
 * match. Restart reuses an instance: it reads the position from the transform, reactivates the
 * object and starts Move and Spin. DeleteBullet parks it off-screen and starts waiting, which
 * after 60 unpaused frames deactivates it and sets settingFlag. Spin, Animation and Rotation each
 * run until the value they started with changes, so a setter that changes a value and starts a
 * fresh coroutine also retires the old one.
 */
using UnityEngine;
using System.Collections;

public abstract class Bullet : Basic
{
    public string bulletTag = "";
    public int bulletId;

    protected Sprite[] sprites = new Sprite[4];
    protected int animationQuantity;
    protected int animationFrame;
    protected Material blender;
    /// <summary>
    /// Opacity in 0–255; SetAlpha maps it to 0–1, e.g. 191 gives about 0.75.
    /// </summary>
    protected int alpha;

    public bool angleFixed;
    protected float spinSpeed;
    protected float displayAngle;

    protected int animationNumber;
    protected int collisionWait;

    public PlayerController player;

    public bool deleteToBomb = true;
    protected Coroutine spinCoroutine;
    protected Coroutine animationCoroutine;
    /// <summary>
    /// Counts Restart calls on this instance.
    /// </summary>
    public int counter;
    public bool deletedFlag;
    public float defaultScale = 1.0f;
    /// <summary>
    /// True while the bullet sits unused: set when waiting finishes, cleared by Restart.
    /// </summary>
    public bool settingFlag = true;
    public int wait = 30;

    public GameObject debug;

    public string debugstr;
    public Material[] materials;
    public GameObject effect;
    public int waitColor;

    public override void Start()
    {
    }
    /// <summary>
    /// The transform must already be placed before this call, since the stage position is read back
    /// from it. Scale returns to defaultScale, undoing the 1,1 that DeleteBullet set.
    /// </summary>
    virtual public void Restart()
    {
        float[] unityPosition = Unity2Actual(transform.position.x, transform.position.y);
        // Indices 0 and 1 bound Y and indices 2 and 3 bound X, as Move checks them.
        maxPosition = new float[4] { -64.0f, 512.0f + 31.000f, -64.0f, 512.0f - 1.000f };
        gameObject.SetActive(true);
        counter++;
        deletedFlag = false;
        settingFlag = false;
        deleteToBomb = true;
        acceleration = 0;
        angularVelocity = 0;
        positionX = unityPosition[0];
        positionY = unityPosition[1];
        moveCoroutine = StartCoroutine(Move());
        animationNumber = 0;
        displayAngle = 0;
        transform.localScale = new Vector2(defaultScale, defaultScale);
        StartCoroutine(Spin());
    }
    /// <summary>
    /// Each unpaused frame adds speed along angle in degrees, e.g. angle 90 and speed 3 adds 3 to
    /// positionY; leaving the bounds deletes the bullet and ends the loop.
    /// </summary>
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
            positionX += velocityX;
            positionY += velocityY;
            if (positionY<maxPosition[0]|| positionY > maxPosition[1]|| positionX < maxPosition[2]|| positionX > maxPosition[3])
            {
                spinSpeed = 0;
                animationQuantity = 0;
                animationFrame = 0;
                acceleration = 0;
                angularVelocity = 0;
                DeleteBullet();
                yield break;
            }
            float[] unityPosition = Actual2Unity(positionX, positionY);
            transform.position = new Vector2(unityPosition[0], unityPosition[1]);
        }
    }
    /// <summary>
    /// A fixed angle keeps the sprite unrotated, and with neither spin nor angular velocity the
    /// sprite is turned once to the travel angle. Otherwise displayAngle grows by spinSpeed each
    /// unpaused frame until spinSpeed or angularVelocity changes, letting the coroutine started by
    /// the setter take over.
    /// </summary>
    protected IEnumerator Spin()
    {
        if (angleFixed)
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
            yield break;
        }
        if (spinSpeed == 0 && angularVelocity == 0)
        {
            transform.rotation = Quaternion.Euler(0, 0, ProgressAngle(angle + displayAngle));
            yield break;
        }
        float defaultSpinSpeed = spinSpeed;
        float defaultAngularVelocity = angularVelocity;
        while (!angleFixed && spinSpeed == defaultSpinSpeed && defaultAngularVelocity == angularVelocity)
        {
            displayAngle += spinSpeed;
            transform.rotation = Quaternion.Euler(0, 0, ProgressAngle(angle + displayAngle));
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
        }
        if (angleFixed)
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
        }
    }
    /// <summary>
    /// Shows the next sprite, then holds it for animationFrame frames in all, e.g. quantity 4 and
    /// frame 3 cycles sprites 1, 2, 3, 0 for 3 frames each. A change to either value ends the loop
    /// before the modulo runs again, so DeleteBullet zeroing them stops it.
    /// </summary>
    protected IEnumerator Animation()
    {
        float defaultAnimationQuantity = animationQuantity;
        float defaultAnimationFrame = animationFrame;
        while (defaultAnimationFrame == animationFrame && defaultAnimationQuantity == animationQuantity)
        {
            animationNumber += 1;
            animationNumber %= animationQuantity;
            GetComponent<SpriteRenderer>().sprite = sprites[animationNumber];
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
            for (int i = 1; i < animationFrame; i++)
            {
                yield return null;
                while (allManager.pauseFlag)
                {
                    yield return null;
                }
            }
        }
    }
    public void SetAnimation(int quantity, int frame)
    {
        if(animationQuantity == quantity && animationFrame == frame)
        {
            return;
        }
        animationQuantity = quantity;
        animationFrame = frame;
        // Only more than one sprite and a positive frame count animate; any other values just let
        // the running Animation end.
        if(animationQuantity > 1 && animationFrame > 0)
        {
            animationCoroutine = StartCoroutine(Animation());
        }
    }
    public void SetSpinSpeed(float newSpinSpeed)
    {
        // Spin is not restarted while the angle is fixed.
        if(spinSpeed == newSpinSpeed || angleFixed)
        {
            return;
        }
        spinSpeed = newSpinSpeed;
        spinCoroutine = StartCoroutine(Spin());
    }
    public void SetBlender(Material newBlender)
    {
        if(newBlender == null)
        {
            return;
        }
        blender = newBlender;
        GetComponent<SpriteRenderer>().material = blender;
    }
    public void SetBlender(int bulenderId)
    {
        // Ids at or past the array length leave the material unchanged.
        if(bulenderId >= materials.Length)
        {
            return;
        }
        blender = materials[bulenderId];
        GetComponent<SpriteRenderer>().material = blender;
    }
    public void SetSprites(Sprite[] newSprites, int order)
    {
        if(newSprites.Length == 0)
        {
            return;
        }
        // Copies into a new array, so later changes to the caller's array do not reach this
        // bullet.
        sprites = new Sprite[newSprites.Length];
        for (int i = 0; i < newSprites.Length; i++)
        {
            sprites[i] = newSprites[i];
        }
        // Keeps the current frame inside the new set, e.g. frame 5 with 4 sprites becomes 1.
        animationNumber %= newSprites.Length;
        GetComponent<SpriteRenderer>().sprite = sprites[animationNumber];
        GetComponent<SpriteRenderer>().sortingOrder = order;
    }

    public void SetLayer(int order)
    {
        GetComponent<SpriteRenderer>().sortingOrder = order;
    }
    public void SetAlpha(int newAlpha)
    {
        alpha = newAlpha;
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, alpha / 255.0f);
    }
    /// <summary>
    /// Repeat calls are ignored. Moves the bullet to 100 units below the lower X bound, outside the
    /// field, zeroes all motion and stops Move before handing off to waiting.
    /// </summary>
    virtual public void DeleteBullet()
    {
        if (deletedFlag)
        {
            return;
        }
        deletedFlag = true;
        MoveToPosition(maxPosition[2] - 100, 0, 1);
        positionX = maxPosition[2] - 100;
        speed = 0;
        angle = 0;
        spinSpeed = 0;
        animationQuantity = 0;
        animationFrame = 0;
        acceleration = 0;
        angularVelocity = 0;
        transform.localScale = new Vector2(1, 1);
        StopCoroutine(moveCoroutine);
        bulletTag = "";
        moveCoroutine = null;
        StartCoroutine(waiting());
    }
    /// <summary>
    /// Without an effect the bullet sits at x -600 for 60 unpaused frames; with one it spawns the
    /// effect where the bullet was, hides the sprite and pauses the particles during a game pause.
    /// Either way it then sets settingFlag and deactivates.
    /// </summary>
    public IEnumerator waiting()
    {
        if (effect == null)
        {
            transform.position = new Vector2(-600, 0);
            for (int i = 0; i < 60; i++)
            {
                yield return null;
                while (allManager.pauseFlag)
                {
                    yield return null;
                }
            }
        }
        else
        {
            GameObject shotEffect = Instantiate(effect, this.transform.position, this.transform.rotation);
            ParticleSystem particle = shotEffect.GetComponent<ParticleSystem>();
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            transform.position = new Vector2(-600, 0);
            for (int i = 0; i < 60; i++)
            {
                yield return null;
                if (allManager.pauseFlag)
                {
                    particle.Pause();
                    while (allManager.pauseFlag)
                    {
                        yield return null;
                    }
                    particle.Play();
                }
            }
            Destroy(shotEffect, 0);
        }
        settingFlag = true;
        gameObject.SetActive(false);
    }
    public override void SetAngle(float newAngle)
    {
        base.SetAngle(newAngle);
        if (!angleFixed)
        {
            transform.rotation = Quaternion.Euler(0, 0, ProgressAngle(angle + displayAngle));
        }
    }
    /// <summary>
    /// Turns angle by angularVelocity each unpaused frame until angularVelocity changes, e.g. 2 per
    /// frame gives 120 degrees over 60 frames.
    /// </summary>
    protected override IEnumerator Rotation()
    {
        float defaultAngularVelocity = angularVelocity;
        while (angularVelocity == defaultAngularVelocity)
        {
            angle += angularVelocity;
            if (!angleFixed)
            {
                transform.rotation = Quaternion.Euler(0, 0, ProgressAngle(angle + displayAngle));
            }
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
        }
    }
    /// <summary>
    /// The one-argument form pins minSpeed and maxSpeed to the same value. Zeroing collisionWait
    /// makes subclass collision loops recheck on the next frame, since their skip was sized for the
    /// old speeds.
    /// </summary>
    public override void SetSpeed(float newSpeed)
    {
        speed = newSpeed;
        maxSpeed = newSpeed;
        minSpeed = newSpeed;
        collisionWait = 0;
    }
    public override void SetSpeed(float newSpeed, float newMinSpeed, float newMaxSpeed)
    {
        speed = newSpeed;
        maxSpeed = newMaxSpeed;
        minSpeed = newMinSpeed;
        collisionWait = 0;
    }
    /// <summary>
    /// Raises speed to the new floor if needed, e.g. speed 2 with min 3 becomes 3.
    /// </summary>
    public override void SetMinSpeed(float newMinSpeed)
    {
        minSpeed = newMinSpeed;
        speed = Mathf.Max(speed, minSpeed);
        collisionWait = 0;
    }
    public override void SetMaxSpeed(float newMaxSpeed)
    {
        maxSpeed = newMaxSpeed;
        speed = Mathf.Min(speed, maxSpeed);
        collisionWait = 0;
    }
    /// <summary>
    /// A zero value starts nothing; the running Rotation and Spin end on their own because the
    /// value changed.
    /// </summary>
    public override void SetAngularVelocity(float newAngularVelocity)
    {
        if(angularVelocity == newAngularVelocity)
        {
            return;
        }
        angularVelocity = newAngularVelocity;
        if (angularVelocity != 0)
        {
            StartCoroutine(Rotation());
            StartCoroutine(Spin());
        }
    }
    public void SetCollisionWait(int newCollisionWait)
    {
        collisionWait = newCollisionWait;
    }
}
