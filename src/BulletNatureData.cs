/*
 * Asset holding the settings for one bullet type (sprites, material, animation, spin, layer order,
 * size and alpha), created from the editor's asset menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "BulletNatureData", menuName = "CreateBulletNatureData")]
public class BulletNatureData : ScriptableObject{
    public string bulletName;
    /// <summary>
    /// Returns the live serialized list, not a copy.
    /// </summary>
    public List<Sprite> GetSpriteLists(){return spriteLists;}
    public Material blender;
    public bool angleFixed;
    public int animation=1;
    public int animationFrame=1;
    public float spinSpeed;
    public int orderInLayer=50;
    public float size;
    public int alpha=255;

    [SerializeField]
    List<Sprite> spriteLists=new List<Sprite>();
}
