/*
 * Editor-created asset holding an enemy sprite, a max point value and a score.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StageNatureData", menuName = "CreateStageNatureData")]
public class StageNatureData : ScriptableObject
{
    public Sprite enemySprite;
    public int maxPoint;
    public int Score;
}
