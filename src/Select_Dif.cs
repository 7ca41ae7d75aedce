/*
 * Highlights one choice on the difficulty screen. SetColor darkens the spell card text and the
 * four difficulty images and shrinks the images, then lights the chosen entry. SetNumber writes a
 * number into a separate text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Select_Dif : MonoBehaviour 
{
	public GameObject spellCard;
	public GameObject easy;
	public GameObject normal;
	public GameObject hard;
	public GameObject lunatic;
	public GameObject number;
	Color lightColor = new Color(1.0f, 1.0f, 1.0f);
	Color darkColor = new Color(0.25f, 0.25f, 0.25f);
	Vector2 littleSize = new Vector2(0.6f, 0.6f);
	Vector2 bigSize = new Vector2(0.7f, 0.7f);

	public void SetColor (int index)
	{
		spellCard.GetComponent<Text> ().color = darkColor;
		easy.GetComponent<Image> ().color = darkColor;
		normal.GetComponent<Image> ().color = darkColor;
		hard.GetComponent<Image> ().color = darkColor;
		lunatic.GetComponent<Image> ().color = darkColor;
		easy.transform.localScale = littleSize;
		normal.transform.localScale = littleSize;
		hard.transform.localScale = littleSize;
		lunatic.transform.localScale = littleSize;

		// Indexes 0 to 3 light and enlarge one difficulty image. Any other value lights only the
		// spell card text, which never changes scale.
		switch (index)
		{
			case 0:
				easy.GetComponent<Image> ().color = lightColor;
				easy.transform.localScale = bigSize;
				break;
			case 1:
				normal.GetComponent<Image> ().color = lightColor;
				normal.transform.localScale = bigSize;
				break;
			case 2:
				hard.GetComponent<Image> ().color = lightColor;
				hard.transform.localScale = bigSize;
				break;
			case 3:
				lunatic.GetComponent<Image> ().color = lightColor;
				lunatic.transform.localScale = bigSize;
				break;
			default:
				spellCard.GetComponent<Text> ().color = lightColor;
				break;
		}
	}

	public void SetNumber (int number)
	{
		// The parameter hides the field of the same name, so the field is reached through
		// this.number.
		this.number.GetComponent<Text> ().text = "" + number;
	}
}
