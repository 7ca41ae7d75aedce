/*
 * Keeps a UI marker lined up with its enemy's X position, and destroys the marker once the enemy
 * is gone or dead.
 */
using UnityEngine;

public class EnemyMarker : MonoBehaviour
{
    public Enemy enemy;

    void Update(){
        if(enemy==null||enemy.GetDeathFlag()){Destroy(gameObject);return;}
        // Offsets the enemy's actual X by -320 and keeps Y fixed at -232 in local space.
        transform.localPosition=new Vector2(enemy.GetPositionX()-320,-232);

    }

    /// <summary>
    /// 実座標からUnity用の座標に変換する
    /// </summary>
    /// <param name="actualX">実座標X</param>
    /// <param name="actualY">実座標Y</param>
    /// <returns>Unity用の座標</returns>
    protected float[] Actual2Unity(float actualX,float actualY){
        var unityX = (actualX/32)-10;
        var unityY = 7.5f-(actualY/32);
        return new float[]{unityX,unityY};}
}
