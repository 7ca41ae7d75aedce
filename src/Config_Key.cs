/*
 * Displays the key-binding menu. SetColor highlights one of five entries (shot, bomb, slow, pause,
 * quit) by making it white and larger. The Change methods show the key currently bound to the four
 * actions. Key names that begin with "Joystick" are shortened before they are shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class Config_Key : MonoBehaviour
{
    Color lightColor = new Color(1, 1, 1);//グラデーションの明るい方
    Color darkColor = new Color(0.5f, 0.5f, 0.5f);//グラデーションの暗い方

    public GameObject menu;//メニューの親

    //UI項目
    public GameObject shot;
    public GameObject bomb;
    public GameObject slow;
    public GameObject pause;
    public GameObject quit;

    //選択中の割り当てキー
    public GameObject shot1;
    public GameObject bomb1;
    public GameObject slow1;
    public GameObject pause1;

    //カラーチェンジ
    public void SetColor(int index)
    {
        // Shows the menu parent every time, then dims all five labels to grey at size 28.
        menu.SetActive(true);
        shot.GetComponent<Text>().color = darkColor;
        bomb.GetComponent<Text>().color = darkColor;
        slow.GetComponent<Text>().color = darkColor;
        pause.GetComponent<Text>().color = darkColor;
        quit.GetComponent<Text>().color = darkColor;

        shot.GetComponent<Text>().fontSize = 28;
        bomb.GetComponent<Text>().fontSize = 28;
        slow.GetComponent<Text>().fontSize = 28;
        pause.GetComponent<Text>().fontSize = 28;
        quit.GetComponent<Text>().fontSize = 28;

        // Only the chosen label becomes white at size 30; any index other than 0 to 4 leaves all
        // of them dimmed.
        switch (index)
        {
            case 0:
                shot.GetComponent<Text>().color = lightColor;
                shot.GetComponent<Text>().fontSize = 30;
                break;
            case 1:
                bomb.GetComponent<Text>().color = lightColor;
                bomb.GetComponent<Text>().fontSize = 30;
                break;
            case 2:
                slow.GetComponent<Text>().color = lightColor;
                slow.GetComponent<Text>().fontSize = 30;
                break;
            case 3:
                pause.GetComponent<Text>().color = lightColor;
                pause.GetComponent<Text>().fontSize = 30;
                break;
            case 4:
                quit.GetComponent<Text>().color = lightColor;
                quit.GetComponent<Text>().fontSize = 30;
                break;
        }
    }

    //割り当てキー更新
    public void ChangeShot(string str)
    {
        // Replace removes every occurrence of "Joystick", not only the prefix; for example
        // "Joystick1Button0" becomes "1Button0".
        if (str.StartsWith("Joystick"))
        {
            str = str.Replace("Joystick", "");
        }

        shot1.GetComponent<Text>().text = str;
    }
    public void ChangeBomb(string str)
    {
        // Strips "Joystick" the same way as ChangeShot, for the bomb label.
        if (str.StartsWith("Joystick"))
        {
            str = str.Replace("Joystick", "");
        }

        bomb1.GetComponent<Text>().text = str;
    }
    public void ChangeSlow(string str)
    {
        // Strips "Joystick" the same way, for the slow label.
        if (str.StartsWith("Joystick"))
        {
            str = str.Replace("Joystick", "");
        }

        slow1.GetComponent<Text>().text = str;
    }
    public void ChangePause(string str)
    {
        // Strips "Joystick" the same way, for the pause label.
        if (str.StartsWith("Joystick"))
        {
            str = str.Replace("Joystick", "");
        }
        pause1.GetComponent<Text>().text = str;
    }
}
