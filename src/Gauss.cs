/*
 * Camera post-effect that blurs the rendered image in two shader passes, first horizontal and then
 * vertical, on textures scaled down by resolution. A resolution of 0 passes the image through
 * unchanged.
 */
using UnityEngine;
using UnityEngine.Rendering;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class Gauss : MonoBehaviour{
    Material material;

    [SerializeField, Range(0, 20)]
    int resolution=0;
    public int Resolution{
        get{return resolution;}
        set{resolution=value;}
    }

    [SerializeField]
    Shader shader;

    void Awake(){
        // The material is created once in Awake, so the shader must be assigned before then.
        material=new Material(shader);
    }

    float[] CalcWeight(float dispersion, int count){//重み配列を計算
        float[] weight = new float[count];
        float total = 0;
        for(int i=0;i<weight.Length;++i){
            weight[i] = Mathf.Exp(-0.5f*(i*i)/dispersion);
            total += weight[i]*(i==0?1:2);
        }
        for(int i=0;i<weight.Length;++i){
            weight[i]/=total;
        }
        return weight;
    }
    void OnRenderImage(RenderTexture source, RenderTexture destination){
        Graphics.Blit(source, destination);//入力画像を出力画像に書き込む

        if(resolution==0) return;

        CommandBuffer command = new CommandBuffer();//バッファを作る
        int temp1 = Shader.PropertyToID("RT1");//テクスチャIDを取得
        // Negative sizes request the camera size divided by resolution; for example, a width of
        // 1920 with resolution 4 gives 480.
        command.GetTemporaryRT (temp1, -resolution, -resolution, 0, FilterMode.Point);//テクスチャを作る
        int temp2 = Shader.PropertyToID("rt2");//テクスチャIDを取得
        command.GetTemporaryRT (temp2, -resolution, -resolution, 0, FilterMode.Trilinear);//テクスチャを作る

        // Sets the UV step of one downscaled pixel, so the shader samples neighbouring texels of
        // the smaller texture.
        command.SetGlobalVector(Shader.PropertyToID("_PixelSize"), new Vector4((float)resolution/Screen.width, (float)resolution/Screen.height, 0, 0));//ピクセルサイズを設定

        command.Blit(source, temp1, material, 0);//横にガウスぼかし
        command.Blit(temp1, temp2, material, 1);//縦にガウスぼかし

        // Overwrites the plain copy made by the first Blit with the blurred result.
        command.Blit(temp2, destination);//出力

        Graphics.ExecuteCommandBuffer(command);//実行
    }
}
