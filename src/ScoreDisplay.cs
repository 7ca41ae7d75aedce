/*
 * Shows a score with group separators, for example 1234567 as 1,234,567 under comma cultures.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreDisplay : MonoBehaviour 
{
	public void ChangeScore (int score)
	{
		GetComponent<Text> ().text = score.ToString ("#,0");
	}
}
