/*
 * Drives a boss enemy's health gauge and its spell-card sequence on top of Enemy. Start launches a
 * coroutine that, a few frames later, spawns the gauge under the stage's gauge canvas and keeps it
 * on the boss or its possession partner. Damage and SetPoint keep the gauge fill equal to nowPoint
 * over maxPoint. UseSpell opens a card and runs SpellCard, which fades in the card background and
 * slides the name in while the boss is invincible. EndSpell later awards items from the stage's
 * spell state and resets that state, and ShotEffect plays the death sequence and destroys the
 * boss.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Boss : Enemy
{
    /// <summary>
    /// Starts as the gauge prefab; HpGauge replaces it with the spawned instance, which ShotEffect
    /// later destroys.
    /// </summary>
    public GameObject hpGauge;
    private Image hpGaugeImage;
    public Transform canvas;
    public Transform gaugeCanvas;
    public GameObject spellCardNamePrefab;
    /// <summary>
    /// The live name text object of the current card, or null; SpellCard, EndSpell and ShotEffect
    /// each destroy it when present.
    /// </summary>
    public GameObject spellCardName;
    /// <summary>
    /// When true and possessionPartner is set, the gauge follows the partner instead of the boss.
    /// </summary>
    public bool possession;
    public Basic possessionPartner;

    override public void Start()
	{
        base.Start();
        StartCoroutine(HpGauge());
    }

    /// <summary>
    /// Waits three frames before reading stage.gaugeCanvas, refills nowPoint to maxPoint, then each
    /// unpaused frame moves the gauge onto the partner or the boss. hpGaugeImage is assigned only
    /// here, so Damage and SetPoint rely on this having got that far.
    /// </summary>
    private IEnumerator HpGauge()
    {
        yield return null;
        yield return null;
        yield return null;
        gaugeCanvas = stage.gaugeCanvas;
        nowPoint = maxPoint;
        hpGauge = Instantiate(hpGauge, new Vector2(10.0f, 10.0f), Quaternion.identity, gaugeCanvas.transform);
        Transform hpGaugeTransform = hpGauge.transform;
        hpGaugeImage = hpGauge.GetComponent<Image>();
        while (true)
        {
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
            if(possession && possessionPartner != null)
            {
                hpGaugeTransform.position = possessionPartner.transform.position;
            }
            else
            {
                hpGaugeTransform.position = transform.position;
            }
        }
    }
    public override void Damage(int damage)
    {
        // Non-negative damage counts only while not invincible. With BombBarrier up it is zeroed
        // unless the player's bombUseFlag is set; otherwise, during the player's bomb, it is cut
        // to 40%, e.g. 25 becomes 10.
        if (!invincibleFlag && damage >= 0)
        {
            if (BombBarrier && !player.bombUseFlag)
            {
                damage = 0;
            }
            else if (player.bombFlag)
            {
                damage = (int)(damage * 0.4f);
            }
            nowPoint -= damage;
            // Fill is the remaining fraction, e.g. 300 of 1000 gives 0.3.
            hpGaugeImage.fillAmount = (float)nowPoint / maxPoint;
        }
        else if(damage < 0)
        {
            // Negative damage is applied even while invincible and raises nowPoint, e.g. -50 on
            // 300 gives 350.
            nowPoint -= damage;
            hpGaugeImage.fillAmount = (float)nowPoint / maxPoint;
        }
    }
    public override void SetPoint(int newPoint)
    {
        nowPoint = newPoint;
        hpGaugeImage.fillAmount = ((float)nowPoint / maxPoint);
    }
    /// <summary>
    /// Records spellCardId as the stage's current card and uses it as the index into spellCardList
    /// for the displayed name.
    /// </summary>
    public void UseSpell(int spellCardId)
    {
        allManager.soundController.PlaySoundEffect(6);
        stage.spellCardGraze = 0;
        stage.grazes.GetComponent<ScoreDisplay>().ChangeScore(stage.spellCardGraze);
        stage.spellCardNumber = spellCardId;
        string name = allManager.spellCardList.list[spellCardId];
        StartCoroutine(SpellCard(name));
    }
    /// <summary>
    /// Runs about 90 unpaused frames with the boss invincible: clears bullets around the boss,
    /// shows the name and card background, then arms spellFlag and logs a challenge.
    /// </summary>
    IEnumerator SpellCard(string cardName)
	{
        canvas = stage.stgCanvas;
        if(spellCardName != null)
        {
            Destroy(spellCardName.gameObject);
        }
        invincibleFlag = true;
        stage.BulletClear(positionX, positionY, false, 640, 1, false);
        spellCardName = Instantiate(spellCardNamePrefab, new Vector2(3.0f, -5.0f), Quaternion.identity, canvas.transform);
        spellCardName.GetComponent<Text>().text = cardName;
        stage.cardBack.SetActive(true);
        stage.cardBack.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        // EndSpell reads this flag: still true at the end of the card means a capture.
        stage.spellCardGetFlag = true;
        for (int i = 0; i < 60; i++)
        {
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
            // Alpha is i/30 - 0.5, giving 0 at i = 15, 0.5 at 30, 1 at 45 and above 1 in the last
            // frames; the line after the next loop settles it at 1.
            stage.cardBack.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, i / 30.0f - 0.5f);
        }
        stage.timeoutFlag = false;
        spellFlag = true;
        // The first argument is 1 in practice mode and 0 otherwise; EndSpell uses the same split.
        if (allManager.practiceFlag)
            allManager.rankingManager.AddSpellCardChallenge(1, stage.spellCardNumber);
        else
            allManager.rankingManager.AddSpellCardChallenge(0, stage.spellCardNumber);
        // Slides the name up over 30 frames from y -5 toward 7.5 (about 7.08 at i = 29), stopping
        // early if the name object was destroyed meanwhile.
        for (int i = 0; i < 30; i++)
        {
            if (spellCardName == null)
            {
                break;
            }
            spellCardName.transform.position = new Vector2(3.0f, -5.0f + 12.5f * i / 30);
            yield return null;
            while (allManager.pauseFlag)
            {
                yield return null;
            }
        }
        stage.cardBack.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        if(spellCardName != null)
        {
            spellCardName.transform.position = new Vector2(3.0f, 7.5f);
        }
        invincibleFlag = false;
	}
    /// <summary>
    /// Does nothing unless SpellCard got far enough to set spellFlag.
    /// </summary>
    public void EndSpell()
    {
        if (!spellFlag)
        {
            return;
        }
        if (!stage.timeoutFlag)
        {
            if (stage.spellCardGetFlag)
            {
                allManager.soundController.PlaySoundEffect(9);
                stage.AddSpellCard();
                if (allManager.practiceFlag)
                    allManager.rankingManager.AddSpellCardGet(1, stage.spellCardNumber);
                else
                    allManager.rankingManager.AddSpellCardGet(0, stage.spellCardNumber);
                // The graze threshold rises with difficulty, e.g. difficulty 2 needs 80; meeting
                // it passes the larger last argument to CreateItem (3 over 2 on capture, 5 over 4
                // otherwise).
                if (stage.spellCardGraze >= 40 + allManager.difficulty * 20)
                    stage.CreateItem(positionX, positionY, 58, 3);
                else
                    stage.CreateItem(positionX, positionY, 58, 2);
            }
            else
            {
                if (stage.spellCardGraze >= 40 + allManager.difficulty * 20)
                    stage.CreateItem(positionX, positionY, 58, 5);
                else
                    stage.CreateItem(positionX, positionY, 58, 4);
            }
            // Spawns ceil(sqrt(GetSpellFrame() + 1)) items within 96 units of the boss, e.g. 99
            // gives 10 items and 100 gives 11.
            for (int i = 0; i < Mathf.Sqrt(stage.GetSpellFrame() + 1); i++)
            {
                float tmpPositionX = positionX + stage.Random(-96f, 96f);
                float tmpPositionY = positionY + stage.Random(-96f, 96f);
                stage.CreateItem(tmpPositionX, tmpPositionY, 57, 3);
            }
        }
        else
        {
            allManager.soundController.PlaySoundEffect(11);

        }
        // Resets the per-card stage state whether the card was captured, failed or timed out.
        stage.spellCardNumber = -1;
        stage.spellCardGetFlag = false;
        stage.timeoutFlag = false;
        stage.spellCardGraze=0;
        stage.grazes.GetComponent<ScoreDisplay>().ChangeScore(stage.spellCardGraze);
        stage.cardBack.SetActive(false);
        spellFlag = false;
        if (spellCardName != null)
        {
            Destroy(spellCardName.gameObject);
        }
    }
    /// <summary>
    /// Death sequence: marks the boss dead, clears every bullet, stops stage time and runs 90
    /// unpaused frames, pausing the particle effect during a game pause.
    /// </summary>
    protected override IEnumerator ShotEffect()
	{
        deathFlag = true;
        GameObject shotEffect = Instantiate(effect, this.transform.position, this.transform.rotation);
        ParticleSystem particle = shotEffect.GetComponent<ParticleSystem>();
        stage.AllBulletClear(positionX, positionY);
        stage.timeStopFlag = true;
        allManager.soundController.PlaySoundEffect(7);
        for (int i = 0; i < 90; i++)
        {
            yield return null;
            if (allManager.pauseFlag)
            {
                particle.Pause();
                while (allManager.pauseFlag)
                {
                    yield return null;
                }
                particle.Play();
            }
            // At frame 60 the boss sprite is hidden and the gauge is destroyed a second later,
            // while the effect keeps playing to frame 90.
            if (i == 60)
            {
                stage.SetTime(-1);
                GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                Destroy(hpGauge, 1f);
            }
        }
        Destroy(shotEffect, 0);
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        if(spellCardName != null)
        {
            Destroy(spellCardName);
        }
        Destroy(this.gameObject, 0);
    }
}
