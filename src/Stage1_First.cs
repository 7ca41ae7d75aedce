/*
 * Opens the stage through a chain of coroutines started from Start. StageStart spawns the player,
 * applies practice settings, shows only the current difficulty's object and fades the overlay. It
 * then hands over to StageMain, which waits 32 frames and calls StageChange.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Stage1_First : StageBasic
{
    protected override void Start()
    {
        base.Start();
        StartCoroutine(StageStart());
    }

    protected virtual IEnumerator StageStart()
    {
        yield return null;
        // Actual2Unity returns the converted point as a two-element array, read as X then Y.
        float[] tmpPosition = Actual2Unity(223.5f, 388.1875f + 14f);
        player = Instantiate(defaultPlayer, new Vector2(tmpPosition[0], tmpPosition[1]), Quaternion.identity).GetComponent<PlayerController>();
        player.allManager = allManager;
        player.stage = this;
        if (allManager.practiceFlag)
        {
            player.SetPlayers(0);
            player.SetBombs(0);
        }
        player.SetInvincibleFrame(60);
        lastEnemy = CreateEnemy(-200f, -200f, 0, false);
        bulletCount = 0;
        for (int i = 0; i < difficulty.Length; i++)
        {
            difficulty[i].SetActive(false);
        }
        difficulty[allManager.difficulty].SetActive(true);

        yield return null;

        // Alpha runs from 3.0 down to 0.1 over 30 unpaused frames; the first 20 values are above
        // 1.
        for (int i = 30; i > 0; i--)
        {
            black.GetComponent<Image>().color = new Color(1f, 1f, 1f, i / 10f);
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
        }

        StartCoroutine(StageMain());
    }

    protected IEnumerator StageMain()
    {
        // These two frames are not held back by pause, unlike the 30 that follow.
        yield return null;
        yield return null;
        for (int i = 0; i < 30; i++)
        {
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
        }
        StageChange();
    }
}
