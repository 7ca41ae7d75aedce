/*
 * Spins this object around Z by spinSpeed degrees every frame, so its speed depends on frame rate.
 */
using UnityEngine;

public class BorderSpin:MonoBehaviour{
    [SerializeField]
    float spinSpeed=3f;

    float angle=0;

    void Update(){
        angle+=spinSpeed;
        transform.rotation=Quaternion.Euler(0,0,ProgressAngle(angle));
    }

    /// <summary>
    /// グリフの角度を通常(時計回り)から描画処理用(反時計回り)に変換
    /// </summary>
    private float ProgressAngle(float angle){
        // Example: angle 3 yields -93 degrees.
        return -(angle+90);
    }
}
