/*
 * Drives the settings menu display: SetColor shows the menu parent and highlights one of six
 * entries, and the Change methods write the current value text for four of them. Highlighting
 * first resets every entry to grey at size 28, then turns the chosen one white at size 30. An
 * index outside 0 to 5 leaves every entry dimmed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Config : MonoBehaviour
{
    Color lightColor = new Color(1, 1, 1);//グラデーションの明るい方
    Color darkColor = new Color(0.5f, 0.5f, 0.5f);//グラデーションの暗い方

    public GameObject menu;//メニューの親

    //メニュー1
    public GameObject size;
    public GameObject spellCard;
    public GameObject bgm;
    public GameObject se;
    public GameObject keyConfig;
    public GameObject quit;

    //メニュー2
    public GameObject size1;
    public GameObject spellcard1;
    public GameObject bgm1;
    public GameObject se1;

    //カラーチェンジ
    public void SetColor(int index)
    {
        // Activates the menu parent on every call, so selecting an entry also reveals the menu.
        menu.SetActive(true);
        // All six labels are reset before highlighting, so the previous selection does not stay
        // lit.
        size.GetComponent<Text>().color = darkColor;
        spellCard.GetComponent<Text>().color = darkColor;
        bgm.GetComponent<Text>().color = darkColor;
        se.GetComponent<Text>().color = darkColor;
        keyConfig.GetComponent<Text>().color = darkColor;
        quit.GetComponent<Text>().color = darkColor;

        size.GetComponent<Text>().fontSize = 28;
        spellCard.GetComponent<Text>().fontSize = 28;
        bgm.GetComponent<Text>().fontSize = 28;
        se.GetComponent<Text>().fontSize = 28; 
        keyConfig.GetComponent<Text>().fontSize = 28; 
        quit.GetComponent<Text>().fontSize = 28;

        // Example: index 2 leaves bgm white at size 30 and the other five grey at 28.
        switch (index)
        {
            case 0:
                size.GetComponent<Text>().color = lightColor;
                size.GetComponent<Text>().fontSize = 30;
                break;
            case 1:
                spellCard.GetComponent<Text>().color = lightColor;
                spellCard.GetComponent<Text>().fontSize = 30;
                break;
            case 2:
                bgm.GetComponent<Text>().color = lightColor;
                bgm.GetComponent<Text>().fontSize = 30;
                break;
            case 3:
                se.GetComponent<Text>().color = lightColor;
                se.GetComponent<Text>().fontSize = 30;
                break;
            case 4:
                keyConfig.GetComponent<Text>().color = lightColor;
                keyConfig.GetComponent<Text>().fontSize = 30;
                break;
            case 5:
                quit.GetComponent<Text>().color = lightColor;
                quit.GetComponent<Text>().fontSize = 30;
                break;
        }
    }

    //ウィンドウサイズ
    public void ChangeSize(string str)
    {
        // Displays the string exactly as given; any formatting of the window-size text is left to
        // the caller.
        size1.GetComponent<Text>().text = str;
    }

    //標準スペルカードルール表記
    public void ChangeSpellCard(string str)
    {
        spellcard1.GetComponent<Text>().text = str;
    }

    //BGM
    public void ChangeBgm(string str)
    {
        bgm1.GetComponent<Text>().text = str;
    }

    //効果音
    public void ChangeSe(string str)
    {
        se1.GetComponent<Text>().text = str;
    }
}
