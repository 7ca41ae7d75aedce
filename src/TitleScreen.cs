/*
 * Scrolls a tiled background diagonally in an endless loop. Start clones back2_a three times under
 * back2, giving a 2x2 grid of tiles spaced RIGHT by UNDER apart. Moving then shifts back2 until it
 * has travelled one tile, and restarts from the origin.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TitleScreen : MonoBehaviour
{
    [SerializeField] GameObject back2;
    [SerializeField] GameObject back2_a;
    private GameObject back2_b;
    private GameObject back2_c;
    private GameObject back2_d;
    const float RIGHT = 20;
    const float UNDER = -15;

    void Start()
    {
        back2_b = Instantiate(back2_a, transform.position, Quaternion.identity);
        back2_b.transform.parent = back2.transform;
        back2_c = Instantiate(back2_a, transform.position, Quaternion.identity);
        back2_c.transform.parent = back2.transform;
        back2_d = Instantiate(back2_a, transform.position, Quaternion.identity);
        back2_d.transform.parent = back2.transform;
        back2_a.transform.position = new Vector2(0, 0);
        back2_b.transform.position = new Vector2(RIGHT, 0);
        back2_c.transform.position = new Vector2(0, UNDER);
        back2_d.transform.position = new Vector2(RIGHT, UNDER);
        StartCoroutine(Moving());
    }

    IEnumerator Moving()
    {
        back2.transform.position = new Vector2(0, 0);
        float positionX = 0;
        float positionY = 0;
        while (positionX > -20)
        {
            positionX -= 0.03f;
            // Y moves 0.75 per unit of X, matching 15/20. When X reaches -20 after about 667
            // frames, Y has reached 15, one tile in each direction, so the reset lines up with the
            // grid.
            positionY += 0.0225f;
            back2.transform.position = new Vector2(positionX, positionY);
            yield return null;
        }

        StartCoroutine(Moving());
    }
}
