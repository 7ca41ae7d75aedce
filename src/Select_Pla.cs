/*
 * Highlights one of four option images inside whichever of three panels is shown. SetSet activates
 * only the panel at status and takes the matching entry of aSet, bSet, cSet and dSet as the
 * current four images. SetColor then dims and shrinks all four, and lights and enlarges the one at
 * index. SetSet has to run first, because SetColor returns without effect while the current images
 * are unset.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Select_Pla : MonoBehaviour
{
    public GameObject[] sets = new GameObject[3];
    public GameObject[] aSet = new GameObject[3];
    public GameObject[] bSet = new GameObject[3];
    public GameObject[] cSet = new GameObject[3];
    public GameObject[] dSet = new GameObject[3];
    /// <summary>
    /// The four images of the panel chosen by the last SetSet call; all null until then.
    /// </summary>
    private GameObject a;
    private GameObject b;
    private GameObject c;
    private GameObject d;
    private Color lightColor = new Color(1, 1, 1);//文字防具赤通常時色
    private Color darkColor = new Color(0.25f, 0.25f, 0.25f);//文字防具赤光暗時色
    private Vector2 littleSize = new Vector2(0.6f, 0.6f);
    private Vector2 bigSize = new Vector2(0.7f, 0.7f);


    public void SetColor(int index)//選択色設定
    {

        if (a == null)
        {
            return;
        }
        a.GetComponent<Image>().color = darkColor;
        b.GetComponent<Image>().color = darkColor;
        c.GetComponent<Image>().color = darkColor;
        d.GetComponent<Image>().color = darkColor;
        a.transform.localScale = littleSize;
        b.transform.localScale = littleSize;
        c.transform.localScale = littleSize;
        d.transform.localScale = littleSize;

        // Any index other than 0 to 3 leaves all four images dimmed and small.
        switch (index)
        {
            case 0:
                a.GetComponent<Image>().color = lightColor;
                a.transform.localScale = bigSize;
                break;
            case 1:
                b.GetComponent<Image>().color = lightColor;
                b.transform.localScale = bigSize;
                break;
            case 2:
                c.GetComponent<Image>().color = lightColor;
                c.transform.localScale = bigSize;
                break;
            case 3:
                d.GetComponent<Image>().color = lightColor;
                d.transform.localScale = bigSize;
                break;


        }

    }

    /// <summary>
    /// status indexes sets and all four image arrays, so it must be 0, 1 or 2.
    /// </summary>
    public void SetSet(int status)//表示切り替え
    {
        sets[0].SetActive(false);
        sets[1].SetActive(false);
        sets[2].SetActive(false);
        sets[status].SetActive(true);

        a = aSet[status];
        b = bSet[status];
        c = cSet[status];
        d = dSet[status];

    }
}
