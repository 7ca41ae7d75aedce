/*
 * Fills and highlights a list of 21 spell-card rows. Start caches the five Text children named no,
 * name, score, gamemode and gamemodeScore of each row parent into spellObject, so it must run
 * before the other methods. SetRank writes each row's number, name and two get/challenge counts
 * read from allManager.rankingManager. SetColor highlights one row, and GetSpellName reads back
 * whatever name text a row currently shows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Select_Spe : MonoBehaviour
{
    public GameObject[] spellParent = new GameObject[21];
    /// <summary>
    /// Row by column; columns 0 to 4 follow the child order used in Start.
    /// </summary>
    private GameObject[,] spellObject = new GameObject[21, 5];
    private Color lightColor = new Color(1, 1, 1);//文字防具赤通常時色
    private Color darkColor = new Color(0.25f, 0.25f, 0.25f);//文字防具赤光暗時色

    private Vector2 littleSize = new Vector2(1f, 1f);
    private Vector2 bigSize = new Vector2(1f, 1.1f);

    public AllManager allManager;



    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < 21; i++)
        {
            spellObject[i, 0] = spellParent[i].transform.Find("no").gameObject;
            spellObject[i, 1] = spellParent[i].transform.Find("name").gameObject;
            spellObject[i, 2] = spellParent[i].transform.Find("score").gameObject;
            spellObject[i, 3] = spellParent[i].transform.Find("gamemode").gameObject;
            spellObject[i, 4] = spellParent[i].transform.Find("gamemodeScore").gameObject;
        }
    }




    public void SetRank(int rank)//ランク(とスペルリスト)更新
    {

        for (int i = 0; i < 21; i++)
        {
            // Rows step through cards four apart, starting at rank. With rank 2, row 0 is card 2,
            // shown as No.003. Row 20 would be card 82, but it is clamped to 80 and shown as
            // No.081.
            int jCard = i * 4 + rank;
            if (jCard > 80)
            {
                jCard = 80;
            }
            int get = allManager.rankingManager.GetSpellCardGet(1, jCard);
            int challenge = allManager.rankingManager.GetSpellCardChallenge(1, jCard);
            int getEasy = allManager.rankingManager.GetSpellCardGet(0, jCard);
            int challengeEasy = allManager.rankingManager.GetSpellCardChallenge(0, jCard);

            spellObject[i, 0].GetComponent<Text>().text = "No." + (jCard + 1).ToString("000");

            // While it has never been challenged, the last row shows a different placeholder once
            // GetSpellCardClear() reaches 80.
            if (i == 20)
            {
                // A card's name is revealed once it has been challenged in either record set, 1 or
                // 0.
                if (challenge + challengeEasy > 0)
                {
                    spellObject[i, 1].GetComponent<Text>().text = allManager.spellCardList.list[jCard];

                }
                else
                {
                    if (allManager.rankingManager.GetSpellCardClear() >= 80)
                    {
                        spellObject[i, 1].GetComponent<Text>().text = "挑戦者歓迎！";
                    }
                    else
                    {
                        spellObject[i, 1].GetComponent<Text>().text = "？？？？？？？？";
                    }
                }
            }
            else
            {
                if (challenge + challengeEasy > 0)
                {
                    spellObject[i, 1].GetComponent<Text>().text = allManager.spellCardList.list[jCard];

                }
                else
                {
                    spellObject[i, 1].GetComponent<Text>().text = "？？？？？？？？";
                }
            }

            // Counts are zero-padded to three digits, so 7 gets out of 12 challenges shows as
            // 007/012. Set 1 goes in column 2 and set 0 in column 4.
            spellObject[i, 2].GetComponent<Text>().text = get.ToString("000") + "/" + challenge.ToString("000");
            spellObject[i, 4].GetComponent<Text>().text = getEasy.ToString("000") + "/" + challengeEasy.ToString("000");

        }
    }

    public void SetColor(int index)//選択色設定
    {

        for (int i = 0; i < 21; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                spellObject[i, j].GetComponent<Text>().color = darkColor;
                spellObject[i, j].transform.localScale = littleSize;
            }
        }
        // An index of 21 or more leaves every row dimmed, with no highlight.
        if (index >= 21)
        {
            return;
        }
        for (int j = 0; j < 5; j++)
        {
            spellObject[index, j].GetComponent<Text>().color = lightColor;
            spellObject[index, j].transform.localScale = bigSize;
        }
    }

    /// <summary>
    /// Returns the displayed text, so an unchallenged card yields its placeholder rather than a
    /// name.
    /// </summary>
    public string GetSpellName(int index)//対象スペル名取得
    {
        return spellObject[index, 1].GetComponent<Text>().text;
    }

}
