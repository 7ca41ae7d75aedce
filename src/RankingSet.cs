/*
 * Holds references to the ranking rows and to the on-screen name keyboard, and updates how they
 * look. Start must run before the other methods: it fills rankingObject from each rank row's
 * children and finds "key (1)" to "key (91)" as key[0..90]. SetColor moves the highlight from the
 * last chosen key to a new one. rankingFlag tells RankingManager that name entry is over.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingSet : MonoBehaviour 
{
	public GameObject rankingParent;
	/// <summary>
	/// Column 0 is the rank row itself, and columns 1 to 4 are its name, score, date and shot
	/// texts.
	/// </summary>
	public GameObject[,] rankingObject = new GameObject[10, 5];
	public GameObject[] ranking_rank = new GameObject[10];
	public GameObject keybord;
	public GameObject[] key = new GameObject[91];
	public GameObject inputField;
	int nowPoint;
	public bool rankingFlag = false;
	Color lightColor = new Color (1.0f, 1.0f, 1.0f);
	Color darkColor = new Color (0.5f, 0.5f, 0.5f);
	Vector2 littleSize = new Vector2 (1.0f, 1.0f);
	Vector2 bigSize = new Vector2 (1.0f, 1.0f);
	public GameObject[] other;

	public void Start ()
	{
		for (int i = 0; i < 10; i++)
		{
			rankingObject[i, 0] = ranking_rank[i];
			rankingObject[i, 1] = rankingObject[i, 0].transform.Find ("name").gameObject;
			rankingObject[i, 2] = rankingObject[i, 0].transform.Find ("score").gameObject;
			rankingObject[i, 3] = rankingObject[i, 0].transform.Find ("date").gameObject;
			rankingObject[i, 4] = rankingObject[i, 0].transform.Find ("shot").gameObject;
		}

		for (int i = 1; i < 92; i++)
		{
			key[i - 1] = keybord.transform.Find ("key (" + i + ")").gameObject;
			key[i - 1].GetComponent<Text> ().color = darkColor;
			key[i - 1].transform.localScale = littleSize;
		}
	}

	public void SetRankingFlag ()
	{
		rankingFlag = true;
	}

	public void SetColor (int index)
	{
		// nowPoint starts at 0, so the first call darkens key 0 before it highlights index.
		key[nowPoint].GetComponent<Text> ().color = darkColor;
		key[nowPoint].transform.localScale = littleSize;
		nowPoint = index;
		key[nowPoint].GetComponent<Text> ().color = lightColor;
		key[nowPoint].transform.localScale = bigSize;
	}

	public void SetOther (int number, string text)
	{
		// Numbers past the end of other, or a missing array, are ignored.
		if (other == null || other.Length <= number)
			return;

		other[number].GetComponent<Text> ().text = text;
	}
}
