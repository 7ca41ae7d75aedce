/*
 * Highlights one title menu entry. SetColor dims and shrinks all five buttons, then brightens the
 * chosen one and scales it to 1.1.
 */
using UnityEngine;
using UnityEngine.UI;

public class Title : MonoBehaviour
{
    private Color lightColor = new Color(1f, 1f, 1f);
    private Color darkColor = new Color(0.5f, 0.5f, 0.5f);
    private Vector2 littleSize = new Vector2(1f, 1f);
    /// <summary>
    /// The selected entry is drawn 10% larger than the others.
    /// </summary>
    private Vector2 bigSize = new Vector2(1.1f, 1.1f);
    public GameObject gameStart;
    public GameObject practice;
    public GameObject playerData;
    public GameObject config;
    public GameObject quit;

    public void SetColor(int index)
    {
        // Resetting every button first means only one entry stays lit, whatever was highlighted
        // before.
        gameStart.GetComponent<Image>().color = darkColor;
        practice.GetComponent<Image>().color = darkColor;
        playerData.GetComponent<Image>().color = darkColor;
        config.GetComponent<Image>().color = darkColor;
        quit.GetComponent<Image>().color = darkColor;
        gameStart.transform.localScale = littleSize;
        practice.transform.localScale = littleSize;
        playerData.transform.localScale = littleSize;
        config.transform.localScale = littleSize;
        quit.transform.localScale = littleSize;
        // Indexes 1 to 4 select practice, player data, config and quit. Any other value, including
        // 0 or a negative, highlights game start.
        switch (index)
        {
            case 1:
                practice.GetComponent<Image>().color = lightColor;
                practice.transform.localScale = bigSize;
                break;
            case 2:
                playerData.GetComponent<Image>().color = lightColor;
                playerData.transform.localScale = bigSize;
                break;
            case 3:
                config.GetComponent<Image>().color = lightColor;
                config.transform.localScale = bigSize;
                break;
            case 4:
                quit.GetComponent<Image>().color = lightColor;
                quit.transform.localScale = bigSize;
                break;
            default:
                gameStart.GetComponent<Image>().color = lightColor;
                gameStart.transform.localScale = bigSize;
                break;
        }
    }
}
