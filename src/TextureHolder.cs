/*
 * Cycles the attached Image through the textures sprites in order, forever, holding each for
 * animationFrame frames.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TextureHolder : MonoBehaviour
{
    public Sprite[] textures;
    public int animationFrame;

    void Start()
    {
        StartCoroutine(ChangeTexture());
    }

    protected IEnumerator ChangeTexture()
    {
        Image image = GetComponent<Image>();
        if (textures.Length == 0)
        {
            yield break;
        }

        while (true)
        {
            for (int i = 0; i < textures.Length; i++)
            {
                image.sprite = textures[i];
                // Yields animationFrame - 1 times here and once more below, so each sprite shows
                // for animationFrame frames. A value of 0 or 1 gives one frame each.
                for (int j = 1; j < animationFrame; j++)
                {
                    yield return null;
                }
                yield return null;
            }
        }
    }
}
