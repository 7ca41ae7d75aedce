/*
 * Fills in a clear-result screen, where each setter writes one value into the Text component on a
 * GameObject assigned in the inspector. Difficulty is shown by enabling one of several objects,
 * the shot choice by mapping three indices to letters, and times as minutes:seconds.hundredths.
 * The setters are independent and can be called in any order.
 */
using UnityEngine;
using UnityEngine.UI;

public class Clear : MonoBehaviour
{
    public GameObject[] difficulty;
    string[] shotName = new string[] { "A", "B", "C", "D", "E", "F", "G", "H" };
    public GameObject spellCard;
    public GameObject shot;
    public GameObject parent;
    public GameObject time;
    public GameObject realTime;
    public GameObject shotCount;
    public GameObject bombCount;
    public GameObject graze;
    public GameObject score;
    public GameObject bonusScore;
    public GameObject finalScore;

    public void SetDifficulty(int point) {
        // Hides every difficulty object first, so only the one at point stays visible; point must
        // be a valid index into the array.
        for (int loop1 = 0; loop1 < difficulty.Length; loop1++) { difficulty[loop1].SetActive(false); }
        difficulty[point].SetActive(true);
    }

    public void SetSpellCard(int point) {
        spellCard.GetComponent<Text>().text = ""+ point;
    }

    public void SetShot(int pointA,int pointB,int pointC) {
        // Each index must be 0 to 7; for example 0, 2, 7 shows "A+C+H".
        shot.GetComponent<Text>().text = shotName[pointA] + "+" + shotName[pointB] + "+" + shotName[pointC];
    }

    public void SetTime(float point) {
        // Example: 125.437 seconds gives "2:05.43". The fraction is floored, not rounded, and
        // minutes are not zero-padded.
        time.GetComponent<Text>().text = Mathf.FloorToInt(point / 60) + ":" + string.Format("{0:D2}", Mathf.FloorToInt(point) % 60) + "." + string.Format("{0:D2}", Mathf.FloorToInt(point * 100) % 100);
    }

    public void SetRealTime(float point) {
        // Uses the same format as SetTime, written to the realTime label.
        realTime.GetComponent<Text>().text = Mathf.FloorToInt(point / 60) + ":" + string.Format("{0:D2}", Mathf.FloorToInt(point) % 60) + "." + string.Format("{0:D2}", Mathf.FloorToInt(point * 100) % 100);
    }

    public void SetShotCount(float point) {
        shotCount.GetComponent<Text>().text = "" + point;
    }

    public void SetBombCount(float point) {
        bombCount.GetComponent<Text>().text = "" + point;
    }

    public void SetGraze(float point) {
        graze.GetComponent<Text>().text = "" + point;
    }

    public void SetScore(int point) {
        score.GetComponent<Text>().text = "" + point;
    }

    public void SetBounsScore(int point) {
        bonusScore.GetComponent<Text>().text = "" + point;
    }

    public void SetFinalScore(int point) {
        finalScore.GetComponent<Text>().text = "" + point;
    }
}
