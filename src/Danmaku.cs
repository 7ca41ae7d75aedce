/*
 * Base class for a boss bullet pattern. Start finds the AllManager through the GameController tag,
 * then runs the subclass's DanmakuMain coroutine alongside End. End waits until the boss's
 * nowPoint falls to endPoint or the stage spell timer runs out, then makes the boss invincible and
 * removes this component. Helpers convert between Unity units and actual coordinates and work in
 * degrees.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Danmaku : MonoBehaviour{

    public StageBasic stage;
    protected const int TOPPOSITION=16;
    protected const int UNDERPOSITION=463;
    protected const int LEFTPOSITION=32;
    protected const int RIGHTPOSITION=415;

    public Boss enemy;
    public PlayerController player;
    public AllManager allManager;
    public int rank;
    public float endPoint;

    // Start is called before the first frame update
    protected void Start(){
        allManager=GameObject.FindGameObjectWithTag("GameController").GetComponent<AllManager>();

        StartCoroutine(DanmakuMain());
        StartCoroutine(End());
    }

    protected virtual IEnumerator End(){
        yield return null;
        while(enemy.nowPoint>endPoint){
            yield return null;
            // While paused the loop holds here, so the spell timer is not checked.
            while(allManager.pauseFlag){yield return null;} 
            if(stage.GetSpellFrame()<=0){
                // A timeout sets the stage flag and leaves the loop early instead of waiting for
                // the boss to take damage.
                stage.timeoutFlag=true;
                break;
            }
        }
        yield return null;
        enemy.SetInvincible(true);
        // Destroying this component also stops the DanmakuMain coroutine that was started from it.
        Destroy(this);
    }

    #region 弾幕
    protected virtual IEnumerator DanmakuMain(){yield return null;}
    #endregion

    #region 座標変換
    protected float[] Unity2Actual(float unityX,float unityY){
        // Example: Unity (0, 0) maps to actual (320, 240); one Unity unit is 32 actual units and Y
        // is flipped.
        var actualX = (unityX+10)*32;
        var actualY = (7.5f-unityY)*32;
        return new float[]{actualX,actualY};
    }

    protected float[] Actual2Unity(float actualX,float actualY){
        var unityX = (actualX/32)-10;
        var unityY = 7.5f-(actualY/32);
        return new float[]{unityX,unityY};
    }
    #endregion

    #region 関数
    public float Atan2(float y, float x) {return 57.29578f * Mathf.Atan2(y, x);}
    public float Sin (float f) {return Mathf.Sin (f * Mathf.Deg2Rad);}
    public float Cos (float f){return Mathf.Cos (f * Mathf.Deg2Rad);}
    public float GetDistance(Basic obj1,Basic obj2){return Mathf.Sqrt(Mathf.Pow(Mathf.Abs(obj1.GetPositionX()-obj2.GetPositionX()),2)+Mathf.Pow(Mathf.Abs(obj1.GetPositionY()-obj2.GetPositionY()),2));}
    public float Random(float min,float max){return UnityEngine.Random.Range(min,max);}
    public float Rank(float point){return rank*point;}
    public int Rank(int point){return rank*point;}
    #endregion
}
