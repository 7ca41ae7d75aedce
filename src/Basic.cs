/*
 * Keeps each object's position in Actual coordinates, where one grid cell is 32 units and y grows
 * downward, and copies it into transform.position through Actual2Unity once per frame. Start
 * converts the starting transform position to Actual coordinates and then launches Move, which
 * advances the position along angle by speed. SetAcceleration and SetAngularVelocity start the
 * per-frame Accelerate and Rotation coroutines, and MoveToPosition runs CoordinateMovement
 * alongside Move, so both write positionX and positionY. All of these coroutines read
 * allManager.pauseFlag, so allManager must be assigned before Start runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class Basic : MonoBehaviour
{
    /***
    オブジェクトの基底クラス
    変数や関数の名前には「Unity」と「Actual」が混在していないことが望ましい
    「Unity」はUnityのゲーム画面描画地点、「Actual」は現実世界のゲーム画面描画地点を示す
    ***/

    /// <summary>現実世界のx座標</summary>
    protected float positionX;
    /// <summary>現実世界のy座標</summary>
    protected float positionY;
    /// <summary>速度</summary>
    public float speed;
    /// <summary>速度の微分</summary>
    protected float acceleration;
    /// <summary>最低速度</summary>
    protected float minSpeed;
    /// <summary>最高速度</summary>
    protected float maxSpeed;
    /// <summary>オブジェクトの向いている向き</summary>
    protected float angle;
    /// <summary>角速度</summary>
    protected float angularVelocity;

    /// <summary>当たり判定用の大きさ特に何も動かしていなければ0になることに注意</summary>
    protected float size;
    public float[] maxPosition = new float[4];//stage上のオブジェクトの移動可能範囲のUnity座標  x最小　x最大　y最小　y最大　の順
    public AllManager allManager;//すでにインスペクター参照クラス
    public StageBasic stage;//すでにインスペクター参照クラス

    /// <summary>
    /// 親コルーチン
    /// </summary>
    protected Coroutine moveCoroutine;
    /// <summary>
    /// 存在すればSetCoordinateを実行中ということ=複数実行できないようにnullでないことをチェックできる
    /// 停止するときにはstopで呼ぶ
    /// </summary>
    private Coroutine coordinateMovementCoroutine;

    public virtual void Start()
    {
        //Unity上座標を取得 変更可能
        float[] actualXY = Unity2Actual(transform.position.x, transform.position.y);
        positionX = actualXY[0];
        positionY = actualXY[1];
        // Move runs for the whole life of the object, and its handle is kept in moveCoroutine.
        moveCoroutine = StartCoroutine(Move());
    }

    /// <summary>
    /// 毎フレーム画面に描画される。ここに記述するのがベスト
    /// 現実座標を変更したあとに一度だけ、Unityの描画地点を変更する
    /// </summary>
    protected virtual IEnumerator Move()
    {
        while (true)
        {
            // Because the loop yields first, the first step happens on the frame after Start
            // rather than in the same frame.
            yield return null;
            // While the game is paused, the position is neither advanced nor written to the
            // transform, so the object stays where it is.
            while (allManager.pauseFlag) { yield return null; }
            //angleをradに変換し、進む方向にspeed分だけ進める
            float x = Mathf.Cos(angle * Mathf.Deg2Rad) * speed;
            // For example, angle 90 with speed 2 gives x≈0 and y=2, so Actual y grows and the
            // object moves down the screen.
            float y = Mathf.Sin(angle * Mathf.Deg2Rad) * speed;
            positionX += x;
            positionY += y;
            //現実座標をUnity座標に変換
            float[] unityXY = Actual2Unity(positionX, positionY);
            //unity上座標を変更
            transform.position = new Vector2(unityXY[0], unityXY[1]);
        }
    }

    /// <summary>
    /// 指定したフレーム数をかけて目標地点まで移動する
    /// </summary>
    /// <param name="outPositionX">現実世界でのx座標</param>
    /// <param name="outPositionY">現実世界でのy座標</param>
    ///<param name="moveFrame">目標地点にたどり着くまでのフレーム数</param>
    public void MoveToPosition(float outPositionX, float outPositionY, int moveFrame)
    {
        // Unity cannot start a coroutine on an inactive object, so in that case the request is
        // silently ignored.
        if (!gameObject.activeSelf) { return; }
        /***
        コルーチンを終了させて再度コルーチンを実行する
        ***/
        //setCoordinatesを中止できるようにコルーチンを変数に代入ヌルチェック
        if (coordinateMovementCoroutine != null)
        {
            // Any earlier move is stopped first, so only the latest target is followed.
            StopCoroutine(coordinateMovementCoroutine);
            coordinateMovementCoroutine = null;
        }
        coordinateMovementCoroutine = StartCoroutine(CoordinateMovement(outPositionX, outPositionY, moveFrame));
    }

    /// <summary>
    /// コルーチンで座標移動を行う関数
    /// </summary>
    /// <param name="outPositionX">現実世界でのx座標</param>
    /// <param name="outPositionY">現実世界でのy座標</param>
    ///<param name="moveFrame">目標地点にたどり着くまでのフレーム数</param>
    protected virtual IEnumerator CoordinateMovement(float outPositionX, float outPositionY, int moveFrame)
    {
        /***
        変更したい座標までの距離を求める
        残りフレーム数で分割したものを毎フレーム加算することで移動を実現
        ***/

        while (moveFrame > 0)
        {
            // The remaining gap is measured again on every frame and divided by the frames left,
            // so the step with moveFrame 1 closes whatever gap remains. For example, moving from 0
            // to 90 over 3 frames adds 30, then (90-30)/2=30, then 30/1=30.
            float x = outPositionX - positionX;
            float y = outPositionY - positionY;
            float xMoveDistance = x / moveFrame;
            float yMoveDistance = y / moveFrame;
            positionX += xMoveDistance;
            positionY += yMoveDistance;
            yield return null;
            while (allManager.pauseFlag) { yield return null; }
            // The counter only goes down on frames that are not paused, so a pause makes the move
            // longer instead of skipping steps.
            moveFrame--;
        }
    }

    /// <summary>
    /// コルーチンで座標移動を途中で止める場合に使う
    /// </summary>
    public void CanselMoveToPosition()
    {
        if (coordinateMovementCoroutine != null)
        {
            // The object stays wherever the partial move left it.
            StopCoroutine(coordinateMovementCoroutine);
            coordinateMovementCoroutine = null;
        }
    }

    /// <summary>
    /// 加速のコルーチン
    /// </summary>
    protected virtual IEnumerator Accelerate()
    {
        // The captured value acts as a stop token: once SetAcceleration stores a different value,
        // this loop ends at its next check without applying the new value.
        float defaultAcceleration = acceleration;
        while (acceleration == defaultAcceleration)
        {
            speed += acceleration;
            speed = Mathf.Min(speed, maxSpeed);
            // Max is applied after Min, so if minSpeed is greater than maxSpeed, speed ends up at
            // minSpeed. For example, speed 4, acceleration 1 and maxSpeed 5 give 5 and then stay
            // at 5.
            speed = Mathf.Max(speed, minSpeed);
            yield return null;
            while (allManager.pauseFlag) { yield return null; }
        }
    }

    /// <summary>
    /// 回転のコルーチン
    /// </summary>
    protected virtual IEnumerator Rotation()
    {
        // This works like Accelerate, but angle is in degrees and is never wrapped, so it can grow
        // without limit.
        float defaultAngularVelocity = angularVelocity;
        while (angularVelocity == defaultAngularVelocity)
        {
            angle += angularVelocity;
            yield return null;
            while (allManager.pauseFlag) { yield return null; }
        }
    }

    /// <summary>
    /// そのクラスにある座標を変更する
    /// </summary>
    public void SetPosition(float newX, float newY)
    {
        positionX = newX;
        positionY = newY;
    }

    /// <summary>
    /// スピードを変更する
    /// </summary>
    public virtual void SetSpeed(float newSpeed)
    {
        // Setting both limits to the new speed means a running Accelerate cannot change speed
        // until the limits are widened again.
        speed = newSpeed;
        maxSpeed = newSpeed;
        minSpeed = newSpeed;
    }
    /// <summary>
    /// スピードを変更する
    /// </summary>
    public virtual void SetSpeed(float newSpeed, float newMinSpeed, float newMaxSpeed)
    {
        speed = newSpeed;
        maxSpeed = newMaxSpeed;
        minSpeed = newMinSpeed;
    }
    public virtual void SetMinSpeed(float newMinSpeed)
    {
        minSpeed = newMinSpeed;
        // The current speed is raised at once if it is now below the new minimum.
        speed = Mathf.Max(speed, minSpeed);
    }
    public virtual void SetMaxSpeed(float newMaxSpeed)
    {
        maxSpeed = newMaxSpeed;
        // The current speed is lowered at once if it is now above the new maximum.
        speed = Mathf.Min(speed, maxSpeed);
    }
    public virtual void SetAcceleration(float newAcceleration)
    {
        // Passing the same value returns early, so repeated calls do not stack coroutines. A
        // different value ends any running Accelerate at its next check.
        if (acceleration == newAcceleration) { return; }
        else { acceleration = newAcceleration; }
        //実行中の場合、もう一つ実行するのを防ぐ
        if (acceleration != 0)
        {
            // A value of zero starts nothing, because the old loop has already been told to end.
            if (!this.gameObject.activeSelf) { return; }
            StartCoroutine(Accelerate());
        }
    }

    public virtual void SetAngle(float newAngle)
    {
        angle = newAngle;
    }
    /// <summary>
    /// 角速度を設定すますオブジェクトの向いている向きを回転させる
    /// </summary>
    public virtual void SetAngularVelocity(float newAngularVelocity)
    {
        // This follows the same rules as SetAcceleration: the same value is ignored, a change
        // stops the running Rotation, and only a nonzero value starts a new one.
        if (angularVelocity == newAngularVelocity) { return; }
        else { angularVelocity = newAngularVelocity; }
        //実行中の場合、もう一つ実行するのを防ぐ
        if (angularVelocity != 0)
        {
            if (!this.gameObject.activeSelf) { return; }
            StartCoroutine(Rotation());
        }
    }
    public void SetSize(float newSize)
    {
        size = newSize;
    }

    public float GetPositionX() { return positionX; }
    public float GetPositionY() { return positionY; }
    public float GetAngle() { return angle; }
    public float GetSpeed() { return speed; }
    public float GetMaxSpeed() { return maxSpeed; }
    public float GetMinSpeed() { return minSpeed; }
    public float GetSize() { return size; }

    /// <summary>
    /// Unity座標をActual座標に変換する
    /// </summary>
    protected float[] Unity2Actual(float unityX, float unityY)
    {
        //32が1マス
        float actualX = (unityX + 10f) * 32f;
        // Unity (0, 0) maps to Actual (320, 240), and Unity (-10, 7.5) maps to Actual (0, 0).
        // Unity y is flipped so that Actual y grows downward.
        float actualY = (7.5f - unityY) * 32f;
        return new float[] { actualX, actualY };
    }
    /// <summary>
    /// Actual座標をUnity座標に変換する
    /// </summary>
    protected float[] Actual2Unity(float actualX, float actualY)
    {
        // This is the exact inverse of Unity2Actual; for example, Actual (320, 240) gives Unity
        // (0, 0).
        float unityX = (actualX / 32f) - 10f;
        float unityY = 7.5f - (actualY / 32f);
        return new float[] { unityX, unityY };
    }
    protected float ProgressAngle(float angle)
    {
        // For example, 0 gives -90 and 90 gives -180.
        return -(angle + 90f);
    }
}
