/*
 * Runs the player ship: WaitingButton turns keys and axes each frame into angle, speed, slowFlag
 * and shotFlag, and Move applies them to positionX/positionY, clamps them to the play area and
 * places the transform. ShootShot fires the main twin shots and starts two sub-weapon loops,
 * picked by allManager.shotId; ShootBomb starts one of four bomb routines; Death handles a hit,
 * the life count and the respawn. Every projectile is built by CreateShot or CreateLaser, which
 * both end in BulletSetting. The coroutines share the flags and counters declared below. Each one
 * waits out allManager.pauseFlag after every yield, so all frame counts include only unpaused
 * frames.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PlayerController : Basic {

  /// <summary>
  /// Lives held in reserve. Death subtracts one and starts the game-over routine once this drops
  /// below zero.
  /// </summary>
  private int players = 2;
  private int bombs = 3;
  /// <summary>
  /// Index 0 is shown when the ship is not moving sideways, 1 while its X velocity is above 0.1 and
  /// 2 while it is below -0.1.
  /// </summary>
  [SerializeField]private Sprite[] playerSprites = new Sprite[3];
  /// <summary>
  /// Start copies lowSpeed into minSpeed and highSpeed into maxSpeed. Holding the slow key selects
  /// minSpeed.
  /// </summary>
  [SerializeField]protected float lowSpeed;
  [SerializeField]protected float highSpeed;
  private bool slowFlag = false;

  /// <summary>
  /// Set when either shot binding goes down and cleared when one goes up, so it follows the held
  /// state of the shot key.
  /// </summary>
  public bool shotFlag = false;
  /// <summary>
  /// True from the start of a bomb until its main phase ends. Death reads it to cancel a hit that
  /// is still in its grace window.
  /// </summary>
  public bool bombFlag = false;
  /// <summary>
  /// Gate for starting a new bomb. ShootBomb clears it, and each bomb routine sets it again when
  /// that bomb is over.
  /// </summary>
  public bool bombUseFlag;
  /// <summary>
  /// Frames of invincibility left, counted down once per unpaused frame by Invincible.
  /// </summary>
  private int invincibleFrame;
  /// <summary>
  /// Respawn countdown written by Death. While it is above zero, Move ignores input and pins the
  /// ship on the respawn path.
  /// </summary>
  private int deathFrame;

  public GameObject shot;
  public GameObject bomb;
  public GameObject laser;
  public GameObject laserbomb;
  public GameObject effect;
  public GameObject slowEffect;

  [SerializeField]private BulletDataBase bulletDataBase;

  /// <summary>
  /// Fragment counters kept in 0..2; a third fragment turns into one whole life or bomb.
  /// </summary>
  private int players_piece = 0;
  private int bombs_piece = 0;
  /// <summary>
  /// Handle of the running Invincible coroutine, so SetInvincibleFrame can stop it before starting
  /// a new one.
  /// </summary>
  Coroutine invincible = null;
  private int finishedBombDSubs = 0;
  public Material material;
  private float iceAngle = 0;

  /// <summary>
  /// Holds a prefab until Start replaces it with a spawned instance; every laser is parented under
  /// that instance, not under the player.
  /// </summary>
  public Transform laserHolder;

  public bool shotBan;
  public bool moveBan;

  public override void Start (){

    base.Start ();

    // Lasers go under this separate object, so the child scans in CreateShot and IceShield never
    // see them.
    laserHolder = Instantiate(laserHolder, new Vector2(transform.position.x, transform.position.y), Quaternion.identity).transform;

    minSpeed = lowSpeed;
    maxSpeed = highSpeed;

    StartCoroutine(WaitingButton());
    StartCoroutine(ShootShot());
    StartCoroutine(SlowEffect());

    size = 0.1f;

    angle = 270;
    bombUseFlag = true;

    // Order is Y min, Y max, X min, X max, as the clamps in Move show. Spawn point: X = (40+407)/2
    // = 223.5 and Y = 495/8*6.5 ≈ 402.19, near the Y maximum.
    maxPosition = new float[4] {48, 447, 40, 407};
    positionX = (maxPosition[2]+maxPosition[3])/2;
    positionY = (maxPosition[0]+maxPosition[1])/8*6.5f;

    slowEffect = Instantiate(slowEffect, new Vector2(0, 0), Quaternion.identity);
    slowEffect.SetActive(false);

    // Pushes the starting life and bomb counts, with their fragments, to the on-screen displays.
    stage.players.GetComponent<PlayerDisplay>().ChangePlayers(players, players_piece);
    stage.bombs.GetComponent<PlayerDisplay>().ChangePlayers(bombs, bombs_piece);
  }

  protected override IEnumerator Move (){

    while(true){

      // Angle is in degrees. WaitingButton maps a positive vertical axis to 270°, which gives a
      // negative velocityY, so pressing up lowers positionY.
      float velocityX = Mathf.Cos (angle * Mathf.Deg2Rad) * speed;
      float velocityY = Mathf.Sin (angle * Mathf.Deg2Rad) * speed;
      if(velocityX > 0.1){
        gameObject.GetComponent<SpriteRenderer>().sprite = playerSprites[1];
      }else if(velocityX < -0.1){
        gameObject.GetComponent<SpriteRenderer>().sprite = playerSprites[2];
      }else{
        gameObject.GetComponent<SpriteRenderer>().sprite = playerSprites[0];
      }
      positionX += velocityX;
      positionY += velocityY;
      // Clamp X and Y separately, so pushing into a wall still lets the ship slide along it.
      positionY = Mathf.Max(positionY, maxPosition[0]);
      positionY = Mathf.Min(positionY, maxPosition[1]);
      positionX = Mathf.Max(positionX, maxPosition[2]);
      positionX = Mathf.Min(positionX, maxPosition[3]);

      float[] positions = Actual2Unity(positionX, positionY);
      transform.position = new Vector2(positions[0], positions[1]);

      // Wait one frame, then stay here for as long as the game is paused. Every coroutine in this
      // class repeats this pattern.
      yield return null;

      while(allManager.pauseFlag){
        yield return null;
      }

      // Respawn path: X stays centred and Y sits 2*deathFrame below the spawn point. With
      // deathFrame at 90 that is 180 units below, which is outside the clamp range. The ship rises
      // to the spawn point as Death counts down.
      while(deathFrame > 0){
        positionX = (maxPosition[2]+maxPosition[3])/2;
        positionY = (maxPosition[0]+maxPosition[1])/8*6.5f + deathFrame * 2;
        positions = Actual2Unity(positionX, positionY);
        transform.position = new Vector2(positions[0], positions[1]);
        yield return null;
        while(allManager.pauseFlag){
          yield return null;
        }
      }

    }

  }

  private IEnumerator WaitingButton (){

    float beforeHorizontal = 0;
    float beforeVertical = 0;

    while(true){

      // Columns of keyConfig are actions (0 shot, 1 bomb, 3 slow), and each action accepts a key
      // from either of its two rows.
      if(Input.GetKey(allManager.keyConfig[0, 3]) || Input.GetKey(allManager.keyConfig[1, 3])){
        slowFlag = true;
      }else{
        slowFlag = false;
      }

      int direction = 5;
      float horizontal = Input.GetAxis ("Horizontal");
      float vertical = Input.GetAxis ("Vertical");
      // An axis only counts while it is not easing back toward zero. For example, 0.6 after 0.8 is
      // ignored, so the ship stops as soon as the key is released instead of drifting while
      // GetAxis smooths down.
      if (horizontal > 0 && horizontal >= beforeHorizontal) {
        direction += 1;
      } else if (horizontal < 0 && horizontal <= beforeHorizontal) {
        direction -= 1;
      }
      if (vertical > 0 && vertical >= beforeVertical) {
        direction += 3;
      } else if (vertical < 0 && vertical <= beforeVertical) {
        direction -= 3;
      }
      beforeHorizontal = horizontal;
      beforeVertical = vertical;

      // direction follows a numeric keypad: 5 is idle, ±1 is horizontal and ±3 is vertical. So 9
      // means right plus up, which maps to 315°.
      if(direction != 5){
        switch (direction){
          case 1:
            angle = 135;
            break;
          case 2:
            angle = 90;
            break;
          case 3:
            angle = 45;
            break;
          case 4:
            angle = 180;
            break;
          case 6:
            angle = 0;
            break;
          case 7:
            angle = 225;
            break;
          case 8:
            angle = 270;
            break;
          case 9:
            angle = 315;
            break;
        }

        // A move ban still updates the angle. Only the speed is forced to zero.
        if(moveBan){
          speed = 0;
        }else if(slowFlag){
          speed = minSpeed;
        }else{
          speed = maxSpeed;
        }
      }else{
        speed = 0;
      }

      if(Input.GetKeyDown(allManager.keyConfig[0, 0]) || Input.GetKeyDown(allManager.keyConfig[1, 0])) shotFlag = true;
      if(Input.GetKeyUp(allManager.keyConfig[0, 0]) || Input.GetKeyUp(allManager.keyConfig[1, 0])) shotFlag = false;
      // This is held-key polling, so it starts a ShootBomb attempt on every frame the key is down.
      // Those attempts exit at once while bombUseFlag is false.
      if(Input.GetKey(allManager.keyConfig[0, 1]) || Input.GetKey(allManager.keyConfig[1, 1])) StartCoroutine(ShootBomb());
      
      yield return null;

      while(allManager.pauseFlag){
        yield return null;
      }

    }

  }

  private IEnumerator ShootShot (){

    // The ship always starts facing 270°. ShootSubShotD and BombC read this angle later.
    angle = 270;

    // shotId[0] picks the weapon that fires at full speed and shotId[1] the one that fires while
    // slow. Values outside 0..3 start no sub-weapon.
    switch(allManager.shotId[0]){
      case 0:
        StartCoroutine(ShootSubShotA(true));
        break;
      case 1:
        StartCoroutine(ShootSubShotB(true));
        break;
      case 2:
        StartCoroutine(ShootSubShotC(true));
        break;
      case 3:
        StartCoroutine(ShootSubShotD(true));
        break;
    }
    switch(allManager.shotId[1]){
      case 0:
        StartCoroutine(ShootSubShotA(false));
        break;
      case 1:
        StartCoroutine(ShootSubShotB(false));
        break;
      case 2:
        StartCoroutine(ShootSubShotC(false));
        break;
      case 3:
        StartCoroutine(ShootSubShotD(false));
        break;
    }

    while(true){

      // Wait here while the shot key is up or shooting is banned.
      while(!shotFlag || shotBan){
        yield return null;
        while(allManager.pauseFlag){
          yield return null;
        }
      }

      allManager.soundController.PlaySoundEffect(0);
      // Two parallel shots, 6 units to either side of the ship and 6 units lower in Y, heading at
      // 270°.
      CreateShot(positionX-6, positionY+6, 8, 270, 44, 2, 90, 0);
      CreateShot(positionX+6, positionY+6, 8, 270, 44, 2, 90, 0);

      // After each pair, 6 frames pass before the next pair, which fires at once if the key is
      // still held.
      for(int i = 0; i < 6; i++){
        yield return null;
        while(allManager.pauseFlag){
          yield return null;
        }
      }

    }

  }

  //ホーミングショット
  private IEnumerator ShootSubShotA (bool fullSpeed){

    float shootAngle = 0;

    while(true){

      // The loop fires only while slowFlag differs from fullSpeed. With fullSpeed true it fires at full
      // speed, with fullSpeed false at slow speed, so each weapon slot is tied to one movement mode.
      while(!shotFlag || (slowFlag == fullSpeed) || shotBan){
        yield return null;
        while(allManager.pauseFlag){
          yield return null;
        }
      }

      // The spread steps by 16.2° and wraps below 75°: 16.2, 32.4, 48.6, 64.8, then 81 % 75 = 6,
      // 22.2 and so on. Each step fires a mirrored pair around 270°, one pair per frame.
      shootAngle += 16.2f;
      shootAngle %= 75;
      CreateShot(positionX, positionY, 9, 270+shootAngle, 8, 9, 19, -3);
      CreateShot(positionX, positionY, 9, 270-shootAngle, 8, 9, 19, -3);

      for(int i = 0; i < 1; i++){
        yield return null;
        while(allManager.pauseFlag){
          yield return null;
        }
      }

    }

  }

  //リッピングショット
  private IEnumerator ShootSubShotB (bool fullSpeed){

    while(true){

      while(!shotFlag || (slowFlag == fullSpeed) || shotBan){
        yield return null;
        while(allManager.pauseFlag){
          yield return null;
        }
      }

      // One rising shot every 8 frames. Missile follows it and adds the burst when it ends.
      StartCoroutine(Missile(CreateShot(positionX, positionY+6, 5.5f, 270, 17, 7, 192, 1)));

      for(int i = 0; i < 8; i++){
        yield return null;
        while(allManager.pauseFlag){
          yield return null;
        }
      }

    }

  }

  /// <summary>
  /// Follows a shot until it is deleted, then leaves a stationary piercing burst near where it
  /// ended, at alpha 191, for 7 frames.
  /// </summary>
  private IEnumerator Missile(Bullet bullet){

    bullet.transform.localScale = new Vector2(1, 1);
    bullet.SetMaxSpeed(10);
    bullet.SetAcceleration(0.05f);
    float subAngle = stage.Random(0, 360);
    float subDistance = stage.Random(0, 8);
    float missileX = bullet.GetPositionX();
    float missileY = bullet.GetPositionY();

    // The position is recorded before each yield, so after the loop it holds the last position
    // read while the shot was still live.
    while(!bullet.deletedFlag){
      missileX = bullet.GetPositionX();
      missileY = bullet.GetPositionY();
      yield return null;
      while(allManager.pauseFlag){
        yield return null;
      }
    }

    // The burst point is moved by a random distance in a random direction, both chosen when the
    // missile started.
    missileX += subDistance * stage.Cos(subAngle);
    missileY += subDistance * stage.Sin(subAngle);

    bullet = CreateShot(missileX, missileY, 0, 0, 84, 0, 15, 0);
    bullet.GetComponent<Bullet_Player>().perforateFlag = true;
    bullet.SetAlpha(191);
    bullet.transform.localScale = new Vector2(1, 1);

    for(int i = 0; i < 7; i++){
      yield return null;
      while(allManager.pauseFlag){
        yield return null;
      }
    }

    bullet.DeleteBullet();

  }

  //レーザー
  private IEnumerator ShootSubShotC (bool fullSpeed){

    while(true){

      while(!shotFlag || (slowFlag == fullSpeed) || shotBan){
        yield return null;
        while(allManager.pauseFlag){
          yield return null;
        }
      }

      // Three lasers centred at 270° and ±22.5°. Each starts 50 units out along its own angle from
      // a point 16 units above the ship in Y. The side lasers pass 28 as damage and the centre one
      // 19.
      Bullet laserA = CreateLaser(positionX + 50 * stage.Cos(270), positionY-16 + 50 * stage.Sin(270), 6, 270, 0, 14, 10, 0.25f, 1, 19);
      Bullet laserB = CreateLaser(positionX + 50 * stage.Cos(292.5f), positionY-16 + 50 * stage.Sin(292.5f), 6, 292.5f, 0, 14, 10, 0.25f, 1, 28);
      Bullet laserC = CreateLaser(positionX + 50 * stage.Cos(247.5f), positionY-16 + 50 * stage.Sin(247.5f), 6, 247.5f, 0, 14, 10, 0.25f, 1, 28);

      laserA.SetSize(8);
      laserB.SetSize(8);
      laserC.SetSize(8);

      // A new set of lasers every 35 frames.
      for(int i = 0; i < 35; i++){
        yield return null;
        while(allManager.pauseFlag){
          yield return null;
        }
      }
    }

  }

  //アイスシールド
  private IEnumerator ShootSubShotD (bool fullSpeed){

    while(true){

      while(!shotFlag || (slowFlag == fullSpeed) || shotBan){
        yield return null;
        while(allManager.pauseFlag){
          yield return null;
        }
      }

      float shotAngleA, shotAngleB;
      // Chooses which side the shields go on from the last movement angle. Vertical or no sideways
      // input places them straddling 270°, rightward input (cos > 0) places them to the right, and
      // leftward input to the left.
      float c = stage.Cos(angle);

      if(Mathf.Abs(c) < 0.01f){
        shotAngleA = 285;
        shotAngleB = 255;
      }else if(c > 0){
        shotAngleA = 330;
        shotAngleB = 300;
      }else{
        shotAngleA = 240;
        shotAngleB = 210;
      }

      // Taking the absolute value of the sine keeps both shields on the lower-Y side of the ship.
      // For 330° the offset is (+27.7, -16).
      Bullet bulletA = CreateShot(positionX + stage.Cos(shotAngleA) * 32, positionY - Mathf.Abs(stage.Sin(shotAngleA)) * 32, 0, 0, 76, 0, 3, 0, true);
      Bullet bulletB = CreateShot(positionX + stage.Cos(shotAngleB) * 32, positionY - Mathf.Abs(stage.Sin(shotAngleB)) * 32, 0, 0, 76, 0, 3, 0, true);

      bulletA.SetSize(4);
      bulletB.SetSize(4);
      bulletA.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 1);
      bulletB.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 1);
      bulletA.transform.localScale = new Vector2(0.75f, 0.75f);
      bulletB.transform.localScale = new Vector2(0.75f, 0.75f);
      bulletA.bulletTag = "IceShield";
      bulletB.bulletTag = "IceShield";

      StartCoroutine(IceShield(bulletA));
      StartCoroutine(IceShield(bulletB));

      // The pair made on activation stays until the key is released, the slow state flips or
      // shooting is banned. Only then are they deleted and the outer loop starts waiting again.
      while(shotFlag && (slowFlag != fullSpeed) && !shotBan){
        yield return null;
        while(allManager.pauseFlag){
          yield return null;
        }
      }

      // Unity's bool conversion is false once the object has been destroyed.
      if(bulletA){
        bulletA.DeleteBullet();
      }
      if(bulletB){
        bulletB.DeleteBullet();
      }
    }

  }

  /// <summary>
  /// Collision loop for one ice shield. It deletes overlapping child bullets that qualify, and
  /// sleeps between checks for as long as no contact is possible yet.
  /// </summary>
  private IEnumerator IceShield (Bullet bullet){

    float size = bullet.GetSize();

    while(bullet != null){

      float x, y;
      float bulletX = bullet.GetPositionX();
      float bulletY = bullet.GetPositionY();

      int collisionWait = 60;

      // Scans every Bullet parented under this object, which is where CreateShot places them,
      // skipping other shields.
      foreach(Transform child in gameObject.transform){

        Bullet enemy = child.GetComponent<Bullet>();

        if(enemy != null && enemy.bulletTag != "IceShield"){

          x = enemy.GetPositionX();
          y = enemy.GetPositionY();

          float dx = x - bulletX;
          float dy = y - bulletY;
          float distance = Mathf.Sqrt(dx * dx + dy * dy);
          // Gap between the two edges. A value of zero or less means they overlap.
          distance -= (size + enemy.GetSize());

          // Deleting can fail. An item is only spawned, at the deleted bullet's spot, when
          // deletedFlag confirms the deletion.
          if(distance <= 0 && bullet.deleteToBomb){
            enemy.DeleteBullet();
            if(enemy.deletedFlag){
              Bullet newItem = stage.CreateItem(x, y, 57, 5);
              newItem.SetAlpha(191);
              newItem.SetLayer(48);
            }
          }else{
            // Estimates how soon the gap could close if both sides approached at full speed. For
            // example, gap 100 with speeds 4 and 6 gives floor(100/10) = 10 frames. The result is
            // kept within 1..60.
            float sumSpeed = enemy.GetMaxSpeed() + maxSpeed;
            int minCollisionWait = Mathf.FloorToInt(distance/sumSpeed);
            collisionWait = Mathf.Min(collisionWait, minCollisionWait);
            collisionWait = Mathf.Max(collisionWait, 1);
          }

        }

      }

      // Sleeps for the smallest estimate found and stops as soon as the shield is gone.
      while(collisionWait > 0){
        yield return null;
        while(allManager.pauseFlag){
          yield return null;
        }
        if(bullet == null){
          yield break;
        }
        collisionWait--;
      }

    }

  }

  private IEnumerator ShootBomb (){

    // A bomb is refused during the first part of a long invincibility, but is allowed once 60 or
    // fewer frames remain. After a hit, Death sets only 20 frames, so a bomb in its 10-frame grace
    // window still goes off and cancels the death.
    if(bombs <= 0 || !bombUseFlag || invincibleFrame > 60){
      yield break;
    }

    // These run before any yield, so the flags are set inside the same StartCoroutine call.
    // Repeated attempts from a held key are then rejected.
    bombFlag = true;
    bombUseFlag = false;

    stage.spellCardGetFlag = false;
    allManager.bombCount++;
    allManager.soundController.PlaySoundEffect(8);

    bombs--;
    stage.bombs.GetComponent<PlayerDisplay>().ChangePlayers(bombs, bombs_piece);

    // shotId[2] picks the bomb type, with ids 4 to 7.
    switch(allManager.shotId[2]){
      case 4:
        StartCoroutine(BombA());
        break;
      case 5:
        StartCoroutine(BombB());
        break;
      case 6:
        StartCoroutine(BombC());
        break;
      case 7:
        StartCoroutine(BombD());
        break;
    }

    yield break;

  }

  //パウダーレーザー
  private IEnumerator BombA (){

    // 240 frames of spawning plus a 60-frame tail give 300, the same as the invincibility.
    SetInvincibleFrame(300);
    Bullet laser = CreateLaser(positionX, (maxPosition[0] + maxPosition[1])/2, 0, 270, 0, 14, 30, 10, 1, 0, true);
    laser.SetSize(8);

    float basicX = positionX;

    for(int i = 0; i < 240; i++){

      // This is UnityEngine.Random with int arguments, so the offsets are whole numbers with the
      // upper bound excluded: -70..69 in X and 0..159 up from the Y maximum.
      float newX = basicX + Random.Range(-70, 70);
      float newY = maxPosition[1] - Random.Range(0, 160);
      Bullet bullet = CreateShot(newX, newY, 10, 270, 29, 8, 185, 1, true);
      bullet.SetAlpha(127);
      bullet.SetSpeed(0, 0, 20);
      bullet.SetAcceleration(0.15f);

      yield return null;
      while(allManager.pauseFlag){
        yield return null;
      }

    }

    for(int i = 0; i < 60; i++){
      yield return null;
      while(allManager.pauseFlag){
        yield return null;
      }
    }

    bombFlag = false;
    bombUseFlag = true;

  }

  //スパークカノン
  private IEnumerator BombB (){

    SetInvincibleFrame(300);

    // Nine volleys. Each picks a random centre at least 64 units inside the bounds and fires six
    // lines of shots, 60° apart.
    for(int i = 0; i < 9; i++){

      float shootAngle = Random.Range(0, 360);
      // These locals hide the positionX and positionY fields, so volleys are placed independently
      // of the ship.
      float positionX = Random.Range(maxPosition[2] + 64, maxPosition[3] - 64);
      float positionY = Random.Range(maxPosition[0] + 64, maxPosition[1] - 64);
      int id = 11;

      for(int j = 0; j < 6; j++){

        allManager.soundController.PlaySoundEffect(4);
        float bulletAngleA = shootAngle + 90;
        float bulletOffsetA = -16;

        // Nine shots per line, spaced 4 units apart from -16 to +16 across the firing direction
        // and alternating between two sprite ids.
        for(int k =0; k < 9; k++){

          if(k % 2 == 0){
            id = 11;
          }else{
            id = 9;
          }
          Bullet bullet = CreateShot(positionX + stage.Cos(bulletAngleA) * bulletOffsetA, positionY + stage.Sin(bulletAngleA) * bulletOffsetA, 1, shootAngle, 8, id, 16, -4, true);
          bullet.SetBlender(1);
          bullet.SetSize(3);
          bullet.SetSpeed(1, 1, 10);
          bullet.SetAcceleration(0.1f);
          bulletOffsetA += 4;
        }

        shootAngle += 60;

      }

      // 9 volleys × 20 frames plus the 60-frame tail = 240 frames, inside the 300 invincible
      // frames.
      for(int j = 0; j < 20; j++){
        yield return null;
        while(allManager.pauseFlag){
          yield return null;
        }
      }
    }

    for(int i = 0; i < 60; i++){
      yield return null;
      while(allManager.pauseFlag){
        yield return null;
      }
    }

    bombFlag = false;
    bombUseFlag = true;

  }

  //フローズンアロー
  private IEnumerator BombC (){

    SetInvincibleFrame(300);

    // Both rings start at the ship's current angle and position, around an invisible anchor that
    // BombCSub orbits.
    float bulletAngle = angle;
    float reverseAngle = bulletAngle;
    float bulletSpeed = 3;
    Bullet bullet = CreateShot(positionX, positionY, 0, 0, 18, 4, 1, 0, true);
    bullet.SetAlpha(0);

    float x = positionX;
    float y = positionY;

    // 60 rounds of 12 shots, with speed growing 0.04 per round, from 3.04 up to 5.4.
    for(int j = 0; j < 60; j++){
      bulletSpeed += 0.04f;

      for(int i = 0; i < 6; i++){
        StartCoroutine(BombCSub(CreateShot(x + stage.Cos(bulletAngle) * 16, y + stage.Sin(bulletAngle) * 16, bulletSpeed, bulletAngle, 44, 2, 0, -3, true), bullet));
        StartCoroutine(BombCSub(CreateShot(x + stage.Cos(reverseAngle) * 16, y + stage.Sin(reverseAngle) * 16, bulletSpeed, reverseAngle, 44, 2, 0, -3, true), bullet));

        bulletAngle += 60;
        reverseAngle += 60;
      }

      // Between rounds the two rings turn in opposite directions by 1.5° per frame, 6° per round.
      // 60 × 4 frames plus a 60-frame tail = 300.
      for(int i = 0; i < 4; i++){
        bulletAngle += 1.5f;
        reverseAngle -= 1.5f;

        yield return null;
        while(allManager.pauseFlag){
          yield return null;
        }
      }

    }

    for(int i = 0; i < 60; i++){
      yield return null;
      while(allManager.pauseFlag){
        yield return null;
      }
    }

    // The anchor is removed only after every BombCSub has used its 60 frames.
    if(bullet != null){
      bullet.DeleteBullet();
    }

    bombFlag = false;
    bombUseFlag = true;

  }

  /// <summary>
  /// Moves one shot by hand along an outward spiral around a fixed centre for 60 frames, then
  /// deletes it.
  /// </summary>
  private IEnumerator BombCSub (Bullet bullet, Bullet centerBullet){

    bullet.SetBlender(material);
    bullet.transform.localScale = new Vector2(0.75f, 0.75f);
    bullet.SetSize(5);

    float x = centerBullet.GetPositionX();
    float y = centerBullet.GetPositionY();
    float speed = bullet.GetSpeed();

    // The limits are widened to 512 units past every edge, far beyond the 128/32 that
    // BulletSetting applies, so the spiral can leave the screen. This must come after
    // BulletSetting, which sets its own limits.
    bullet.maxPosition = new float[4] {maxPosition[0]-512, maxPosition[1]+512, maxPosition[2]-512, maxPosition[3]+512};

    // The shot's own speed is read first and then zeroed. From here on that value is spent as
    // outward distance per frame.
    bullet.SetSpeed(0);
    for(int i = 0; i < 60; i++){

      if(bullet == null){
        yield break;
      }

      if(centerBullet == null){
        yield break;
      }

      // Each frame the shot moves speed units farther out and turns 0.3° around the centre. Over
      // 60 frames at speed 3.04 it ends about 182 units away.
      float circleAngle = stage.Atan2(y - bullet.GetPositionY(), x - bullet.GetPositionX());
      float circleDistance = stage.GetDistance(bullet, centerBullet);

      circleDistance += speed;
      circleAngle += 0.3f;

      bullet.SetAngle(circleAngle + 180);
      bullet.SetPosition(x - stage.Cos(circleAngle) * circleDistance, y - stage.Sin(circleAngle) * circleDistance);
      yield return null;

      while(allManager.pauseFlag){
        yield return null;
      }
    }

    bullet.DeleteBullet();

  }

  //ベオウルフ
  private IEnumerator BombD (){

    SetInvincibleFrame(300);

    // Four carriers: -45° and 45° spinning one way, 135° and 225° spinning the other.
    float shootAngle = 0;
    bool rightFlag = true;
    for(int i = 0; i < 2; i++){

      StartCoroutine(BombDSub(shootAngle-45, rightFlag));
      StartCoroutine(BombDSub(shootAngle+45, rightFlag));

      rightFlag = false;
      shootAngle += 180;

    }

    // finishedBombDSubs is reset after the four sub-coroutines start. They yield before reaching
    // their increment, so the reset cannot swallow a count.
    finishedBombDSubs = 0;

    for(int i = 0; i < 20; i++){
      yield return null;
      while(allManager.pauseFlag){
        yield return null;
      }
    }

    bombFlag = false;

    // Bomb use stays locked until all four BombDSub pieces have ended and each added 1 to
    // finishedBombDSubs. bombFlag is cleared earlier, after 20 frames.
    while(finishedBombDSubs < 4){
      allManager.soundController.PlaySoundEffect(0);
      yield return null;
      while(allManager.pauseFlag){
        yield return null;
      }
      yield return null;
      while(allManager.pauseFlag){
        yield return null;
      }
    }

    bombUseFlag = true;

  }

  private IEnumerator BombDSub (float shotAngle, bool rightFlag){

    // The emission angle changes by 3.7° per frame, and the sign sets the turning direction.
    float spin = 3.7f;
    if(!rightFlag){
      spin *= -1;
    }

    // A large slow carrier that decelerates to 0.5. For its first 20 frames it only travels.
    Bullet bullet = CreateShot(positionX, positionY, 2, shotAngle, 76, 0, 20, 0, true);
    bullet.SetAcceleration(-0.01f);
    bullet.SetMinSpeed(0.5f);
    bullet.SetSize(24f);

    for(int i = 0; i < 20; i++){
      yield return null;
      while(allManager.pauseFlag){
        yield return null;
      }
      // The carrier may be deleted during its 20-frame flight. Returning here still counts it in
      // finishedBombDSubs.
      if(bullet.deletedFlag){
        finishedBombDSubs += 1;
        yield break;
      }
    }

    // After the 20 frames, it emits one fast shot per frame from its current position for as long
    // as the carrier exists.
    while(bullet){

      Bullet b = CreateShot(bullet.GetPositionX(), bullet.GetPositionY(), 10, shotAngle, 8, 11, 110, 1, true);
      b.transform.localScale = new Vector2(0.5f, 0.5f);
      b.SetSize(2f);
      b.GetComponent<SpriteRenderer>().sortingOrder = 46;

      shotAngle += spin;
      yield return null;
      while(allManager.pauseFlag){
        yield return null;
      }
    }

    // BombD waits until this count reaches 4 before allowing another bomb.
    finishedBombDSubs += 1;

  }

  /// <summary>
  /// Shows the slow-mode effect only while the slow key is held, and keeps it on the ship's
  /// position every frame.
  /// </summary>
  private IEnumerator SlowEffect (){

    while(true){
      while(!slowFlag){
        yield return null;
        while(allManager.pauseFlag){
          yield return null;
        }
      }

      slowEffect.SetActive(true);
      while(slowFlag){
        slowEffect.transform.position = transform.position;
        yield return null;
        while(allManager.pauseFlag){
          yield return null;
        }
      }
      slowEffect.SetActive(false);
    }

  }

  /// <summary>
  /// Hit handler. Hits during invincibility are ignored, and a bomb within the first 10 unpaused
  /// frames cancels the death.
  /// </summary>
  public IEnumerator Death (){

    if(invincibleFrame > 0){
      yield break;
    }

    allManager.soundController.PlaySoundEffect(3);

    StartCoroutine(ShotEffect());
    // The short invincibility blocks repeated hits during the grace window, and its value of 60 or
    // less still lets ShootBomb run.
    SetInvincibleFrame(20);
    stage.spellCardGetFlag = false;

    allManager.shotCount++;

    for(int i = 0; i < 10; i++){
      yield return null;
      while(allManager.pauseFlag){
        yield return null;
      }
      if(bombFlag){
        yield break;
      }
    }

    // Once the death is final, nearby bullets are cleared and 240 frames of invincibility cover
    // the respawn.
    stage.BulletClear(positionX, positionY, false, 10, 30, true);
    SetInvincibleFrame(240);

    players--;
    // Game over starts when players drops below zero. After any pause it brings is over, lives,
    // bombs and fragments return to their starting values.
    if(players < 0){
      StartCoroutine(allManager.GameOver());
      while(allManager.pauseFlag){
        yield return null;
      }
      players_piece = 0;
      bombs_piece = 0;
      SetPlayers(2);
      SetBombs(3);
    }

    stage.players.GetComponent<PlayerDisplay>().ChangePlayers(players, players_piece);
    GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);

    // Every death refills bombs to 3, whether or not the game ended, and starts the 90-frame
    // respawn path.
    deathFrame = 90;
    bombs = 3;
    stage.bombs.GetComponent<PlayerDisplay>().ChangePlayers(bombs, bombs_piece);

    // Each decrement moves the ship 2 units up in Move's respawn loop until deathFrame reaches 0
    // and control returns.
    for(int i = 0; i < 90; i++){
      deathFrame--;
      yield return null;
      while(allManager.pauseFlag){
        yield return null;
      }
    }


  }

  /// <summary>
  /// Plays the hit particles for 60 unpaused frames, freezing them while the game is paused, and
  /// then destroys them.
  /// </summary>
  protected IEnumerator ShotEffect() {

    GameObject shotEffect = Instantiate(effect, transform.position, transform.rotation);
    ParticleSystem particle = shotEffect.GetComponent<ParticleSystem>();

    for(int i = 0; i < 60; i++) {

      yield return null;

      if(allManager.pauseFlag) {

        particle.Pause();
        while(allManager.pauseFlag) {
          yield return null;
        }
        particle.Play();
      }
    }

    Destroy(shotEffect, 0);

  }

  /// <summary>
  /// Normal shots are pooled: the first child whose Bullet has settingFlag set is reset and reused,
  /// and a new shot prefab is created only when none is free. Its alpha is 127.
  /// </summary>
  public Bullet CreateShot (float x, float y, float bulletSpeed, float bulletAngle, int bulletId, int spriteId, int defaultDamage, int decrease){

    float[] newPosition = Actual2Unity(x, y);
    GameObject newObj;

    int i = 0;

    foreach(Transform child in gameObject.transform){

      i++;

      if(child.GetComponent<Bullet>().settingFlag){
        newObj = child.gameObject;
        newObj.transform.SetPositionAndRotation(new Vector2(newPosition[0], newPosition[1]), Quaternion.identity);
        Bullet bullet = BulletSetting(newObj, bulletSpeed, bulletAngle, bulletId, spriteId, 127);
        bullet.GetComponent<Bullet_Player>().damage = defaultDamage;
        bullet.GetComponent<Bullet_Player>().decrease = decrease;
        return bullet;
      }

    }

    // New shots are parented under this object, which makes them visible to the pool scan and to
    // IceShield.
    newObj = Instantiate(shot, new Vector2(newPosition[0], newPosition[1]), Quaternion.identity, gameObject.transform);
    Bullet bullet2 = BulletSetting(newObj, bulletSpeed, bulletAngle, bulletId, spriteId, 127);
    bullet2.GetComponent<Bullet_Player>().damage = defaultDamage;
    bullet2.GetComponent<Bullet_Player>().decrease = decrease;

    return bullet2;

  }

  /// <summary>
  /// With isBomb set, this always creates a new bomb prefab at alpha 255 with Bullet_Bomb damage
  /// and is never pooled. Otherwise it passes the call to the pooled version.
  /// </summary>
  public Bullet CreateShot (float x, float y, float bulletSpeed, float bulletAngle, int bulletId, int spriteId, int defaultDamage, int decrease, bool isBomb){

    if(!isBomb){
      return CreateShot(x, y, bulletSpeed, bulletAngle, bulletId, spriteId, defaultDamage, decrease);
    }

    float[] newPosition = Actual2Unity(x, y);

    GameObject newObj = Instantiate(bomb, new Vector2(newPosition[0], newPosition[1]), Quaternion.identity, gameObject.transform);
    Bullet bullet = BulletSetting(newObj, bulletSpeed, bulletAngle, bulletId, spriteId, 255);
    bullet.GetComponent<Bullet_Bomb>().damage = defaultDamage;
    bullet.GetComponent<Bullet_Bomb>().decrease = decrease;

    return bullet;

  }

  /// <summary>
  /// Always creates a new laser under laserHolder with an 800-frame lifetime. The bomb variant
  /// below uses 270.
  /// </summary>
  public Bullet CreateLaser (float x, float y, float bulletSpeed, float bulletAngle, int bulletId, int spriteId, float length, float width, int shape, int defaultDamage){

    float[] newPosition = Actual2Unity(x, y);

    GameObject newObj = Instantiate(laser, new Vector2(newPosition[0], newPosition[1]), Quaternion.identity, laserHolder.gameObject.transform);
    Laser_Player bullet = BulletSetting(newObj, bulletSpeed, bulletAngle, bulletId, spriteId, 127).gameObject.GetComponent<Laser_Player>();
    bullet.damage = defaultDamage;
    // SetShape takes width before length, which is the reverse of this method's parameter order.
    bullet.SetShape(width, length, shape);
    bullet.SetTime(800);

    return bullet;

  }

  public Bullet CreateLaser (float x, float y, float bulletSpeed, float bulletAngle, int bulletId, int spriteId, float length, float width, int shape, int defaultDamage, bool isBomb){

    if(!isBomb){
      return CreateLaser(x, y, bulletSpeed, bulletAngle, bulletId, spriteId, length, width, shape, defaultDamage);
    }

    float[] newPosition = Actual2Unity(x, y);

    GameObject newObj = Instantiate(laserbomb, new Vector2(newPosition[0], newPosition[1]), Quaternion.identity, laserHolder.gameObject.transform);
    Laser_Bomb bullet = BulletSetting(newObj, bulletSpeed, bulletAngle, bulletId, spriteId, 127).gameObject.GetComponent<Laser_Bomb>();
    bullet.damage = defaultDamage;
    bullet.SetShape(width, length, shape);
    bullet.SetTime(270);

    return bullet;

  }

  /// <summary>
  /// Shared setup for every projectile. It copies motion and look from the bulletDataBase entry at
  /// bulletId and links the bullet back to this player.
  /// </summary>
  protected Bullet BulletSetting(GameObject newObj, float bulletSpeed, float bulletAngle, int bulletId, int spriteId, int alpha){

    newObj.SetActive(true);

    BulletNatureData natureData = bulletDataBase.GetBulletDataLists()[bulletId];

    Bullet bullet = newObj.GetComponent<Bullet>();

    bullet.allManager = allManager;
    bullet.stage = stage;
    bullet.player = this;

    bullet.SetSpeed(bulletSpeed);
    bullet.SetAngle(bulletAngle);
    // A default size of 3. Callers that need another size set it after this returns.
    bullet.SetSize(3);
    bullet.SetBlender(natureData.blender);
    bullet.SetAlpha(alpha);
    bullet.angleFixed = natureData.angleFixed;

    // Animation frames are taken in a row starting at spriteId and wrap around the list. For
    // example, with 4 sprites, spriteId 3 and 3 frames the result is 3, 0, 1.
    Sprite[] sprites = new Sprite[natureData.animation];
    for(int i = 0; i < natureData.animation; i++){
      spriteId %= natureData.GetSpriteLists().Count;
      sprites[i] = natureData.GetSpriteLists()[spriteId];
      spriteId++;
    }

    bullet.SetSprites(sprites, newObj.GetComponent<SpriteRenderer>().sortingOrder);
    bullet.SetAnimation(natureData.animation, natureData.animationFrame);
    bullet.SetSpinSpeed(natureData.spinSpeed);
    bullet.Restart();
    // Bullets are removed 128 units beyond the play area in Y and 32 units beyond it in X.
    bullet.maxPosition = new float[4] {maxPosition[0]-128, maxPosition[1]+128, maxPosition[2]-32, maxPosition[3]+32};

    return bullet;

  }

  /// <summary>
  /// Overwrite a count and refresh its display, with no sound.
  /// </summary>
  public void SetPlayers(int newPlayers){
    players = newPlayers;
    stage.players.GetComponent<PlayerDisplay>().ChangePlayers(players, players_piece);
  }
  public void SetBombs(int newBombs){
    bombs = newBombs;
    stage.bombs.GetComponent<PlayerDisplay>().ChangePlayers(bombs, bombs_piece);
  }

  public void AddPlayer(){
    players++;
    allManager.soundController.PlaySoundEffect(13);
    stage.players.GetComponent<PlayerDisplay>().ChangePlayers(players, players_piece);
  }
  public void AddBomb(){
    bombs++;
    allManager.soundController.PlaySoundEffect(9);
    stage.bombs.GetComponent<PlayerDisplay>().ChangePlayers(bombs, bombs_piece);
  }
  /// <summary>
  /// A third fragment resets the fragments to 0 and adds a whole life with its sound. For example,
  /// 2 fragments plus 1 gives 0 fragments and one more life.
  /// </summary>
  public void AddPlayerPiece(){
    players_piece ++;
    if(players_piece >= 3){
      players_piece = 0;
      players++;
      allManager.soundController.PlaySoundEffect(13);
    }
    stage.players.GetComponent<PlayerDisplay>().ChangePlayers(players, players_piece);
  }
  public void AddBombPiece(){
    bombs_piece ++;
    if(bombs_piece >= 3){
      bombs_piece = 0;
      bombs++;
      allManager.soundController.PlaySoundEffect(9);
    }
    stage.bombs.GetComponent<PlayerDisplay>().ChangePlayers(bombs, bombs_piece);
  }

  public int GetPlayers(){
    return players;
  }
  public int GetBombs(){
    return bombs;
  }

  /// <summary>
  /// Replaces the remaining count even when it was larger, and restarts the blink so only one
  /// Invincible runs.
  /// </summary>
  public void SetInvincibleFrame(int frame){
    if(invincible != null){
      StopCoroutine(invincible);
    }
    invincibleFrame = frame;
    invincible = StartCoroutine (Invincible());
  }

  private IEnumerator Invincible(){

    while(invincibleFrame > 0){
      // The alpha uses integer division. It is 1 only when invincibleFrame % 16 is 9 or more, for
      // example 25 gives 1 and 20 gives 0, so the ship shows for 7 of every 16 frames.
      gameObject.GetComponent<SpriteRenderer>().color = new Color(0.75f, 0.75f, 1, 1 / Mathf.Abs(10 - Mathf.Min(invincibleFrame % 16, 9)));
      invincibleFrame -= 1;

      yield return null;

      while(allManager.pauseFlag){
        yield return null;
      }

    }

    // Ends the blue tint and blinking.
    gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

  }

}
