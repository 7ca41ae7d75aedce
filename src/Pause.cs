/*
 * Shows the pause menu and highlights one of its three text entries, after setting the first
 * entry's label from the game state. SetColor first resets every entry to the dark color at size
 * 30, then brightens the chosen entry and enlarges it to 36.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pause : MonoBehaviour 
{
	public GameObject menu;
	public GameObject restart;
	public GameObject beginning;
	public GameObject title;
	Color lightColor = new Color(1.0f, 1.0f, 1.0f);
	Color darkColor = new Color(0.5f, 0.5f, 0.5f);
	const string RESTARTMESSAGE = "再開";
	const string CONTINUEMESSAGE = "コンティニュー";

	public void SetColor (int index, bool gameoverFlag, bool practiceFlag, int contineCounter)
	{
		// After a game over, practice play leaves the first entry blank; otherwise it shows the
		// continue label with 3 minus contineCounter remaining, so contineCounter 1 shows 2.
		if (gameoverFlag)
		{
			if (practiceFlag)
			{
				restart.GetComponent<Text> ().text = "";
			}
			else
			{
				restart.GetComponent<Text> ().text = "コンティニュー(あと" + (3 - contineCounter) + "回)";
			}
		}
		else
		{
			restart.GetComponent<Text> ().text = RESTARTMESSAGE;
		}

		menu.SetActive (true);
		restart.GetComponent<Text> ().color = darkColor;
		beginning.GetComponent<Text> ().color = darkColor;
		title.GetComponent<Text> ().color = darkColor;
		restart.GetComponent<Text> ().fontSize = 30;
		beginning.GetComponent<Text> ().fontSize = 30;
		title.GetComponent<Text> ().fontSize = 30;

		// Index 1 and 2 pick the second and third entries; any other value, negatives included,
		// highlights the first entry.
		switch (index)
		{
			case 1:
				beginning.GetComponent<Text> ().color = lightColor;
				beginning.GetComponent<Text> ().fontSize = 36;
				break;
			case 2:
				title.GetComponent<Text> ().color = lightColor;
				title.GetComponent<Text> ().fontSize = 36;
				break;
			default:
				restart.GetComponent<Text> ().color = lightColor;
				restart.GetComponent<Text> ().fontSize = 36;
				break;
		}
	}
}
