/*
 * A ScriptableObject asset, creatable from the editor's asset menu, that stores and returns a
 * serialized BulletNatureData list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "BulletDataBase", menuName = "CreateBulletDataBase")]
public class BulletDataBase : ScriptableObject
{
    [SerializeField] private List<BulletNatureData> bulletDataLists = new List<BulletNatureData>();

    public List<BulletNatureData> GetBulletDataLists(){
        return bulletDataLists;
    }
}
