/*
 * Abstract base for a game stage that spawns enemy bullets, items, lasers and enemies, runs the
 * spell-card countdown, clears bullets in a growing circle and hands its shared state to the next
 * stage. Callers give positions in an actual space that Actual2Unity maps to Unity units at 32 per
 * unit, with y increasing downward. Every bullet, item and laser goes through BulletSetting, which
 * links it to this stage, the player and allManager and applies its per-id data from
 * bulletDataBase. Start must find the GameController-tagged object or it loads StartScene instead.
 * TimeCount then runs for the stage's life, driven by the spellFrame value set through SetTime.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public abstract class StageBasic : MonoBehaviour
{
    public PlayerController player;
    /// <summary>
    /// Returned by CreateBullet when no pool slot can be used, and skipped by BulletDestroy.
    /// </summary>
    protected Bullet lastBullet;//弾幕が多くなった時の形代
    /// <summary>
    /// Returned by CreateEnemy when every slot in enemies is taken.
    /// </summary>
    protected Enemy lastEnemy;//敵が多くなった時の形代(形式だけです)
    public GameObject defaultItem;//アイテムプレハブ
    public GameObject defaultBullet;//弾幕プレハブ
    public GameObject defaultLaser;//レーザープレハブ
    public GameObject defaultPlayer;//プレイヤープレハブ
    public GameObject defaultEnemy;//中ボスプレハブ
    public GameObject defaultBoss;//ボスプレハブ
    public Transform itemHolder;//アイテム入れ
    public Transform laserHolder;//レーザー入れ
    public GameObject waitEffect;
    protected string displayTime = "0.0";//左上スコアへの表示
    protected const int TOPPOSITION = 32;
    protected const int UNDERPOSITION = 463;
    protected const int LEFTPOSITION = 32;
    protected const int RIGHTPOSITION = 415;//敵の(15dot)大きさ分考慮した画面内の座標
    public Enemy[] enemies = new Enemy[256];
    /// <summary>
    /// Pool filled from index 0 upward. CreateBullet treats the first null slot as the end of the
    /// used slots and reuses any earlier bullet whose settingFlag is set.
    /// </summary>
    public Bullet_Enemy[] bullets = new Bullet_Enemy[2048];
    public Laser_Enemy[] lasers = new Laser_Enemy[256];//ギミックDelete以外で消えないやつ
    /// <summary>
    /// Remaining spell time in frames at 60 per second, counted down by TimeCount.
    /// </summary>
    protected int spellFrame = -1;//-1は非ボス戦
    public int spellCardNumber = -1;//残機全損回避時のアレ
    /// <summary>
    /// Once this exceeds 2047, CreateBullet gives back lastBullet instead of spawning.
    /// </summary>
    public int bulletCount;
    [SerializeField] private BulletDataBase bulletDataBase;
    [SerializeField] private StageDataBase stageDataBase;
    [SerializeField] protected GameObject black;
    public AllManager allManager;
    public GameObject canvas;
    public Transform stgCanvas;
    public Transform gaugeCanvas;
    public bool timeStopFlag;
    public GameObject spellTime;
    public GameObject players;
    public GameObject bombs;
    public GameObject scores;
    public GameObject[] difficulty;
    public GameObject highScores;
    public GameObject grazes;
    public GameObject totalGrazes;
    public GameObject spellCard;
    public GameObject cardBack;//Card And Back
    public System.Collections.ArrayList work = new System.Collections.ArrayList();//ごみ捨て場
    /// <summary>
    /// Set by BulletDestroy for exactly one frame after a clear finishes.
    /// </summary>
    public bool laserDeleteFlag;
    public bool spellCardGetFlag;
    public bool timeoutFlag;
    public int spellCardGraze;
    public EnemyMarker enemyMarker;
    public StageBasic nextStage;

    //アイテムCSV:行が色、左からスコア、ボム、Full、ピースです。列とIDで指定してください。
    private readonly int[,] itemScores = new int[,]
    {{100,0,0,0},
    {1000,1,0,0},
    {5000,0,0,0},
    {10000,0,0,0},
    {500,0,0,0},
    {100,0,0,0},
    {500,0,0,0},
    {1000,0,0,0},
    {1000,0,0,0},
    {2000,0,0,0},
    {1000,0,1,1},
    {1000,0,1,0},
    {1000,1,0,1},
    {1000,1,0,0}};

    public readonly Color[] waitEffectColor =
    {
    Color.red,
    new Color(1f, 0.5f, 0f),
    Color.yellow,
    Color.green,
    Color.cyan,
    Color.blue,
    Color.magenta,
    Color.white
    };//弾幕生成時の予告カラー


    protected virtual void Start()
    {
        // Without the object tagged GameController there is no AllManager, so the scene goes back
        // to StartScene, and the return keeps the rest of Start from running.
        if (GameObject.FindGameObjectWithTag("GameController") == null)//マナーの悪い奴にお仕置き　出直して来い
        {
            SceneManager.LoadScene("StartScene");
            return;
        }
        canvas = GameObject.FindGameObjectWithTag("Canvas");
        allManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<AllManager>();
        allManager.gotSpellCard = 0;
        // Rich text with the target count in yellow. With 0 cards got and a table value of 12,
        // this reads 00 / 12, with the 12 in yellow.
        spellCard.GetComponent<Text>().text = allManager.gotSpellCard.ToString("00") + " / <color=#FF0>" + allManager.spellCardTable[allManager.spellCard].ToString("00") + "</color>";
        StartCoroutine(TimeCount());
    }



    /// <summary>
    /// Loops once per frame. While spellFrame is negative, the timer is hidden and the loop waits.
    /// Otherwise it shows the timer, fades it while player.GetPositionY() is under 123, counts down
    /// unless timeStopFlag is set, and holds still while allManager.pauseFlag is set.
    /// </summary>
    protected IEnumerator TimeCount()//ゴミ時間
    {
        Text timeText = spellTime.GetComponent<Text>();
        while (true)
        {
            if (spellFrame < 0)
            {
                spellTime.SetActive(false);
                while (spellFrame < 0)//ボスに突入かリザルトへ行くまで待機　消してOK
                {
                    yield return null;
                }
            }
            spellTime.SetActive(true);
            if (player.GetPositionY() < 123)
            {
                timeText.color = new Color(1, 1, 1, 0.33f);//文字が透明に
            }
            else
            {
                timeText.color = new Color(1, 1, 1, 1f);
            }

            if (!timeStopFlag)
            {
                spellFrame--;
                // Beeps on whole seconds after the decrement: at 300, 240, 180, 120 and 60 frames
                // left, but not at 0.
                if (spellFrame <= (60 * 5) && spellFrame > 0 && spellFrame % 60 == 0)
                {
                    allManager.soundController.PlaySoundEffect(14);//時間が足りないよ
                }
            }
            // Integer division runs before FloorToInt. With 754 frames, 754/60 = 12 and 754/6 =
            // 125, whose last digit is 5, so the text is 12.5. The step to -1 still shows 0.0
            // before the next loop hides the timer.
            displayTime = Mathf.FloorToInt(spellFrame / (60)) + "." + Mathf.FloorToInt(spellFrame / 6) % 10;//10進数だぞ!
            timeText.text = displayTime;
            yield return null;
            while (allManager.pauseFlag)//ポーズ時停止
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Converts seconds to frames at 60 per second, so 30.5 becomes 1830. A negative value hides
    /// the timer.
    /// </summary>
    public void SetTime(float spellTime)
    {
        spellFrame = Mathf.FloorToInt(spellTime*60);
    }


    /// <summary>
    /// Picks a score and the bomb, full and piece flags from a row of itemScores. It then reuses
    /// the first child of itemHolder whose settingFlag is set, or instantiates a new item under
    /// itemHolder when none is free.
    /// </summary>
    public Bullet CreateItem(float positionX, float positionY, int bulletId, int spriteId)
    {
        float[] position = Actual2Unity(positionX, positionY);
        GameObject newObj;
        BulletNatureData natureData = bulletDataBase.GetBulletDataLists()[bulletId];
        // Wraps spriteId into the sprite count for this bullet id.
        spriteId = spriteId % natureData.GetSpriteLists().Count;

        int spriteNumber = spriteId;
        // For bulletId 58 the row is shifted by 8. For example, spriteId 2 reads row 10, giving a
        // score of 1000 with full and piece set and no bomb.
        if(bulletId == 58)//Item1
        {
            spriteNumber += 8;
        }
        int score = itemScores[spriteNumber, 0];
        bool bomb = (itemScores[spriteNumber, 1] == 1);
        bool full = (itemScores[spriteNumber, 2] == 1);
        bool piece = (itemScores[spriteNumber, 3] == 1);

        // Every child of itemHolder must carry a Bullet component.
        foreach (Transform child in itemHolder)
        {
            if (child.GetComponent<Bullet>().settingFlag)
            {
                newObj = child.gameObject;
                newObj.transform.SetPositionAndRotation(new Vector2(position[0], position[1]), Quaternion.identity);
                Item obj = (BulletSetting(newObj, 0, 0, bulletId, natureData, spriteId, 0, 0)).gameObject.GetComponent<Item>();
                obj.score = score;
                obj.bombItem = bomb;
                obj.playerItem = full;
                obj.pieceFlag = piece;
                return obj;
            }
        }
        newObj = Instantiate(defaultItem, new Vector2(position[0], position[1]), Quaternion.identity, itemHolder);//292注意:違反しやすい!キレる!!
        Item obj2 = (BulletSetting(newObj, 0, 0, bulletId, natureData, spriteId, 0, 0)).gameObject.GetComponent<Item>();
        obj2.score = score;
        obj2.bombItem = bomb;
        obj2.playerItem = full;
        obj2.pieceFlag = piece;
        return obj2;

    }

    /// <summary>
    /// Returns a pooled enemy bullet with no wait. A reused bullet keeps its slot, a fresh object
    /// takes the first null index, and the slot number is stored in bulletIndex.
    /// </summary>
    public Bullet CreateBullet(float positionX, float positionY, float speed, float angle, int bulletId, int spriteId)
    {
        float[] position = Actual2Unity(positionX, positionY);
        GameObject newObj;
        Bullet_Enemy obj;
        BulletNatureData natureData = bulletDataBase.GetBulletDataLists()[bulletId];
        if (bulletCount > 2047)
        {
            lastBullet.gameObject.SetActive(true);
            return lastBullet;
        }
        int i = 0;
        for (; i < 2048; i++)
        {
            if (bullets[i] == null)
            {
                break;
            }
            if (bullets[i].settingFlag)
            {
                newObj = bullets[i].gameObject;
                newObj.transform.SetPositionAndRotation(new Vector2(position[0], position[1]), Quaternion.identity);
                obj = (BulletSetting(newObj, speed, angle, bulletId, natureData, spriteId, 0, 0)).gameObject.GetComponent<Bullet_Enemy>();
                bullets[i] = obj;
                obj.bulletIndex = i;
                return obj;
            }
        }
        // Reached only when all 2048 slots hold bullets and none is free to reuse.
        if (i > 2047)
        {
            lastBullet.gameObject.SetActive(true);
            return lastBullet;
        }

        // Bullets are parented to this stage, and these children are the set that BulletDestroy
        // walks through.
        newObj = Instantiate(defaultBullet, new Vector2(position[0], position[1]), Quaternion.identity, gameObject.transform);//292注意:違反しやすい!キレる!!
        obj = (BulletSetting(newObj, speed, angle, bulletId, natureData, spriteId, 0, 0)).gameObject.GetComponent<Bullet_Enemy>();
        obj.wait = 0;
        bullets[i] = obj;
        obj.bulletIndex = i;
        return obj;


    }

    /// <summary>
    /// Uses the same pooling as the other overload, passing waitTime and waitColor on to
    /// BulletSetting.
    /// </summary>
    public Bullet CreateBullet(float positionX, float positionY, float speed, float angle, int bulletId, int spriteId, int waitTime, int waitColor)
    {
        float[] position = Actual2Unity(positionX, positionY);
        GameObject newObj;
        Bullet_Enemy obj;
        BulletNatureData natureData = bulletDataBase.GetBulletDataLists()[bulletId];
        if (bulletCount > 2047)
        {
            lastBullet.gameObject.SetActive(true);
            return lastBullet;
        }
        int i = 0;
        for (; i < 2048; i++)
        {
            if (bullets[i] == null)
            {
                break;
            }
            if (bullets[i].settingFlag)
            {
                newObj = bullets[i].gameObject;
                newObj.transform.SetPositionAndRotation(new Vector2(position[0], position[1]), Quaternion.identity);
                obj = (BulletSetting(newObj, speed, angle, bulletId, natureData, spriteId, waitTime, waitColor)).gameObject.GetComponent<Bullet_Enemy>();
                bullets[i] = obj;
                obj.bulletIndex = i;
                return obj;
            }
        }
        //ここで2048になってしまう
        if(i > 2047)
        {
            lastBullet.gameObject.SetActive(true);
            return lastBullet;
        }

        newObj = Instantiate(defaultBullet, new Vector2(position[0], position[1]), Quaternion.identity, gameObject.transform);//292注意:違反しやすい!キレる!!
        obj = (BulletSetting(newObj, speed, angle, bulletId, natureData, spriteId, waitTime, waitColor)).gameObject.GetComponent<Bullet_Enemy>();
        bullets[i] = obj;
        obj.bulletIndex = i;
        return obj;


    }

    /// <summary>
    /// Lasers are not pooled; each call instantiates a new one under laserHolder.
    /// </summary>
    public Bullet CreateLaser(float positionX, float positionY, float speed, float angle, int bulletId, int spriteId, float length, float width, int shape, int duration, int waitTime, int feedoutTime)
    {
        float[] position = Actual2Unity(positionX, positionY);
        GameObject newObj;
        BulletNatureData natureData = bulletDataBase.GetBulletDataLists()[bulletId];
        newObj = Instantiate(defaultLaser, new Vector2(position[0], position[1]), Quaternion.identity, laserHolder.gameObject.transform);
        Laser_Enemy obj = (BulletSetting(newObj, speed, angle, bulletId, natureData, spriteId, 0, 0)).gameObject.GetComponent<Laser_Enemy>();
        obj.SetShape(width, length, shape);
        obj.feedoutTime = feedoutTime;
        // Set after BulletSetting, which has just set wait to 0, so this is the value that stays.
        obj.wait = waitTime;//レーザーの待機時間は攻撃判定のみに適応されます
        obj.SetTime(duration);
        return obj;
    }





    /// <summary>
    /// Activates the object, links it to this stage, the player and allManager, and applies size,
    /// blending, alpha, sprites, animation and spin from the data. It calls Restart last so the
    /// object starts with every setting in place.
    /// </summary>
    protected Bullet BulletSetting(GameObject newObj, float speed, float angle, int bulletId, BulletNatureData bulletData, int spriteId, int waitTime, int waitColor)
    {
        newObj.SetActive(true);
        Bullet obj = newObj.GetComponent<Bullet>();
        obj.bulletId = bulletId;
        obj.allManager = allManager;
        obj.player = player;
        obj.stage = this;
        obj.SetSpeed(speed);
        obj.SetAngle(angle);
        obj.SetSize(bulletData.size);
        obj.SetBlender(bulletData.blender);
        obj.SetAlpha(bulletData.alpha);
        obj.angleFixed = bulletData.angleFixed;
        Sprite[] sprite = new Sprite[bulletData.animation];
        for (int i = 0; i < bulletData.animation; i++)
        {
            // Frames are taken consecutively from spriteId and wrap around. With 4 sprites,
            // spriteId 3 and an animation of 3 frames, the result is sprites 3, 0 and 1.
            spriteId = spriteId % bulletData.GetSpriteLists().Count;//スプライトの種類と配置を増やせば顕著です
            sprite[i] = bulletData.GetSpriteLists()[spriteId];
            spriteId++;
        }
        obj.SetSprites(sprite, bulletData.orderInLayer);
        obj.SetAnimation(bulletData.animation, bulletData.animationFrame);
        obj.SetSpinSpeed(bulletData.spinSpeed);
        obj.wait = waitTime;//オーバーロードしなかった場合はスプライトごとの基本の待機時間があります
        obj.waitColor = waitColor;
        obj.Restart();
        return obj;

    }

    /// <summary>
    /// Fills the first null slot in enemies. The position is converted for the transform, while
    /// SetPosition gets the caller's actual coordinates. Neither bosses nor other enemies are
    /// parented to the stage.
    /// </summary>
    public Enemy CreateEnemy(float positionX, float positionY, int id, bool isBoss)
    {
        float[] position = Actual2Unity(positionX, positionY);
        StageNatureData natureData = stageDataBase.GetStageDataLists()[id];
        if (isBoss)
        {
            for (int i = 0; i < enemies.Length; i++)
            {
                if (enemies[i] == null)
                {
                    GameObject newObj = Instantiate(defaultBoss, new Vector2(position[0], position[1]), Quaternion.identity);
                    newObj.GetComponent<SpriteRenderer>().sprite = natureData.enemySprite;//敵のスプライト変更
                    Enemy enemy = newObj.GetComponent<Enemy>();
                    enemy.allManager = allManager;
                    enemy.stage = this;
                    enemy.player = player;
                    enemy.SetPosition(positionX, positionY);
                    enemy.maxPoint = natureData.maxPoint;
                    enemy.nowPoint = natureData.maxPoint;
                    enemies[i] = enemy;
                    // A boss also gets an EnemyMarker on the canvas at the boss's Unity x and a
                    // fixed y of -7.25.
                    Instantiate(enemyMarker, new Vector2(position[0], -7.25f), Quaternion.identity, canvas.transform).enemy=enemy;
                    return enemy;
                }
            }
        }
        else
        {
            for (int i = 0; i < enemies.Length; i++)
            {
                if (enemies[i] == null)
                {
                    GameObject newObj = Instantiate(defaultEnemy, new Vector2(position[0], position[1]), Quaternion.identity);//,gameObject.transformだと親の座標が適用される
                    newObj.GetComponent<SpriteRenderer>().sprite = natureData.enemySprite;
                    Enemy enemy = newObj.GetComponent<Enemy>();
                    enemy.allManager = allManager;
                    enemy.stage = this;
                    enemy.player = player;
                    enemy.SetPosition(positionX, positionY);
                    enemies[i] = enemy;

                    enemy.maxPoint = natureData.maxPoint;
                    enemy.nowPoint = natureData.maxPoint;
                    return enemy;
                }
            }
        }

        // Reached only when every slot is taken.
        return lastEnemy;
    }

    public void AllBulletClear(float centerX, float centerY)
    {
        // The radius grows by 15 per frame over 120 frames, reaching 1800, and cleared bullets
        // become items.
        StartCoroutine(BulletDestroy(centerX, centerY, true, 15, 120, false));
    }

    public void BulletClear(float centerX, float centerY, bool changeItem, int frameWidth, int frame, bool deleteToBomb)
    {//効果範囲中心X、中心Y、消去時アイテムになるか、1コマに増減する幅、伸び切るまでのコマ数
        StartCoroutine(BulletDestroy(centerX, centerY, changeItem, frameWidth, frame, deleteToBomb));
    }

    /// <summary>
    /// Each frame widens the radius by frameWidth and deletes every child bullet not already
    /// deleting whose floored distance from the centre is below the radius, except lastBullet. With
    /// deleteToBomb set, only bullets flagged deleteToBomb are removed. After the last frame,
    /// laserDeleteFlag stays set for one frame.
    /// </summary>
    private IEnumerator BulletDestroy(float centerX, float centerY, bool changeItem, int frameWidth, int frame, bool deleteToBomb)
    {
        float width = 0;
        for (int i = 0; i < frame; i++)
        {
            yield return null;
            width += frameWidth;
            // A null first slot means no bullet has been created yet, so there is nothing to
            // check.
            if (bullets[0] != null)
            {
                foreach (Transform child in gameObject.transform)
                {
                    if (child.GetComponent<Bullet>().deletedFlag)//delete中・フェードアウト中は判定に入れない
                    {
                        continue;
                    }
                    Bullet_Enemy obj = child.GetComponent<Bullet_Enemy>();
                    float x = obj.GetPositionX();
                    float y = obj.GetPositionY();
                    float dx = x - centerX;
                    float dy = y - centerY;
                    float distance = Mathf.Sqrt(dx * dx + dy * dy);
                    // Flooring makes a bullet at 14.9 count as 14, which is inside a first-frame
                    // radius of 15.
                    obj.rangeOfDelete = Mathf.FloorToInt(distance);
                    if (obj.rangeOfDelete < width && obj != lastBullet)
                    {//振れ幅に入ってたら対象
                        if ((!deleteToBomb) || obj.deleteToBomb)//deleteToBombがtrueで弾幕側が爆弾のとき、他のときは消す
                        {
                            obj.wait = 0;//waitが残っているとアイテムを消せるようになってしまうので、強制的に全部待機を解除してもらいます
                            obj.DeleteBullet();
                            // An item appears only when DeleteBullet actually marked the bullet as
                            // deleted.
                            if (changeItem && obj.deletedFlag)
                            {
                                Bullet item = CreateItem(x, y, 57, 5);
                                item.SetAlpha(191);
                                item.SetLayer(48);
                            }
                        }
                    }
                }
            }
        }
        laserDeleteFlag = true;
        yield return null;//60fps予定
        laserDeleteFlag = false;
    }

    /// <summary>
    /// With no nextStage, the game is cleared. Otherwise the next stage receives the player,
    /// canvas, allManager, both pools and lastEnemy, and becomes allManager.stage. The player and
    /// lastEnemy are pointed at it before this stage is destroyed.
    /// </summary>
    protected void StageChange()
    {
        if (nextStage == null)
        {
            allManager.Clear();
            return;
        }
        nextStage.player = player;
        nextStage.canvas = canvas;
        nextStage.allManager = allManager;
        nextStage.gameObject.SetActive(true);
        allManager.stage = nextStage.gameObject;
        lastEnemy.stage=nextStage;
        nextStage.lastEnemy = lastEnemy;
        nextStage.bullets = bullets;
        nextStage.enemies = enemies;
        player.stage = nextStage;
        Destroy(gameObject);
    }







    /// <summary>
    /// Counts one graze in both the overall total and the current spell total, refreshes both
    /// displays, plays effect 2 and adds 100 score.
    /// </summary>
    public void AddGraze()
    {
        allManager.soundController.PlaySoundEffect(2);
        allManager.graze++;
        spellCardGraze++;
        grazes.GetComponent<ScoreDisplay>().ChangeScore(spellCardGraze);
        totalGrazes.GetComponent<ScoreDisplay>().ChangeScore(allManager.graze);
        allManager.ScoreAdd(100);
    }

    /// <summary>
    /// Uses the same text format as Start.
    /// </summary>
    public void AddSpellCard()
    {
        allManager.gotSpellCard++;
        spellCard.GetComponent<Text>().text = allManager.gotSpellCard.ToString("00") + " / <color=#FF0>" + allManager.spellCardTable[allManager.spellCard].ToString("00") + "</color>";
    }

    public int GetSpellFrame()
    {
        return spellFrame;
    }





    //以下4つの数学公式はよくある
    protected float[] Unity2Actual(float unityX, float unityY)
    {//Unity座標を実座標へ
        // Inverse of Actual2Unity: Unity (0, 0) gives actual (320, 240).
        float actualX = (unityX + 10) * 32;
        float actualY = (7.5f - unityY) * 32;
        return new float[] { actualX, actualY };
    }

    /// <summary>
    /// Actual (320, 240) gives Unity (0, 0), and actual (0, 0) gives (-10, 7.5); a larger actual y
    /// moves down.
    /// </summary>
    protected float[] Actual2Unity(float actualX, float actualY)
    {//実座標をUnity座標へ

        float unityX = actualX / 32 - 10;
        float unityY = 7.5f - actualY / 32;
        return new float[] { unityX, unityY };
    }

    /// <summary>
    /// Returns degrees, so Atan2(1, 1) is 45. Sin and Cos below also take degrees.
    /// </summary>
    public float Atan2(float y, float x)
    {//アークタンジェント2つ引数
        return 180 / Mathf.PI * Mathf.Atan2(y, x);
    }

    public float Sin(float f)
    {
        return Mathf.Sin(f * Mathf.Deg2Rad);
    }

    public float Cos(float f)
    {
        return Mathf.Cos(f * Mathf.Deg2Rad);
    }

    public float GetDistance(Basic obj1, Basic obj2)
    {
        return Mathf.Sqrt(Mathf.Pow(Mathf.Abs(obj1.GetPositionX() - obj2.GetPositionX()), 2) + Mathf.Pow(Mathf.Abs(obj1.GetPositionY() - obj2.GetPositionY()), 2));
    }

    /// <summary>
    /// Float range, where both min and max are possible results.
    /// </summary>
    public float Random(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }//新仕様
}
