/*
 * Fills eight image slots to show a count. Slots below players get sprite 3, the slot at players
 * gets sprite piece and piece as text, and later slots get sprite 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerDisplay : MonoBehaviour 
{
	public GameObject[] playersObj = new GameObject[8];
	public Sprite[] Picture = new Sprite[4];
	public GameObject Numerator;

	public void ChangePlayers (int players, int piece)
	{
		for (int i = 0; i < 8; i++)
		{
			// When players is 8 or more, no slot equals players, so Numerator keeps its old text.
			if (i < players)
				playersObj [i].GetComponent<Image> ().sprite = Picture [3];
			else if (i == players)
			{
				Numerator.GetComponent<Text> ().text = "" + piece;
				playersObj [i].GetComponent<Image> ().sprite = Picture [piece];
			}
			else
				playersObj [i].GetComponent<Image> ().sprite = Picture [0];
		}
	}
}
