/*
 * ScriptableObject asset, made from the editor's create menu, holding the stage data list that
 * StageBasic.CreateEnemy indexes by enemy id.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "StageDataBase", menuName = "CreateStageDataBase")]
public class StageDataBase : ScriptableObject {
    [SerializeField] private List<StageNatureData> stageDataLists = new List<StageNatureData>();

    public List<StageNatureData> GetStageDataLists()
    {
        return stageDataLists;
    }
}
