/*
 * Plays sound effects and one background track through two AudioSources set in the inspector. Each
 * effect slot has a cooldown that is set to 6 when the effect plays and lowered by one each frame
 * in Update, so the same effect cannot restart within six frames. beforeNumber remembers the
 * playing track, so PlayBgm ignores a repeat request until StopBgm resets it to -1.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    [SerializeField] private AudioClip[] soundEffects = new AudioClip[128];//128s制限
    [SerializeField] private AudioSource soundEffectSource;

    [SerializeField] private AudioClip[] bgms = new AudioClip[8];//8曲制限
    [SerializeField] private AudioSource bgmSource;

    private int[] soundFrame = new int[128];

    private int beforeNumber = -1;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < 128; i++)
        {
            soundFrame[i] = 0;
        }
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < 128; i++)
        {
            if (soundFrame[i] > 0)
            {
                soundFrame[i]--;
            }
        }
    }

    public void PlaySoundEffect(int number)//効果音
    {
        if (soundEffects[number] == null)
        {
            return;
        }
        if (soundFrame[number] > 0)
        {
            return;
        }
        soundFrame[number] = 6;
        soundEffectSource.PlayOneShot(soundEffects[number]);
    }

    public void PlayBgm(int number)//BGM
    {
        if (bgms[number] == null)
        {
            return;
        }
        // Requesting the track that is already playing does not restart it.
        if (beforeNumber == number)
        {
            return;
        }
        bgmSource.clip = bgms[number];
        bgmSource.Play();
        beforeNumber = number;
    }

    public void StopBgm()
    {
        bgmSource.Stop();
        beforeNumber = -1;
        bgmSource.time = 0;
    }

    public void SetBgmVolume(int volume)//BGM音量と連動してます!
    {
        // Volume uses a 0 to 100 scale, so 50 becomes 0.5.
        bgmSource.volume = volume * 0.01f;
    }

    public void SetSeVolume(int volume)
    {
        soundEffectSource.volume = volume * 0.01f;
    }

    public int GetBeforeNumber()
    {
        return beforeNumber;
    }

}
