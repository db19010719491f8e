/*
 * Plays a clip chosen by index from the serialized BGM array on the attached AudioSource. Any
 * index other than 3 is temporary: a polling coroutine swaps in clip 3 about 22 seconds after the
 * latest ChangeBGM call.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// BGM制御クラス
/// </summary>
public class BGMController : MonoBehaviour
{
    public AudioSource Aud;

    [HideInInspector]
    public bool Testing;

    [SerializeField]
    private AudioClip[] BGM;
    private DateTime ButtonPushTime;

    // Start is called before the first frame update
    void Start()
    {
        Aud = GetComponent<AudioSource>();
        Testing = false;
    }
    public void ChangeBGM(int bgm)
    {
        ButtonPushTime = DateTime.Now;
        Aud.Stop();

        if (bgm != 3)   //プレイ時間カウント対策
        {
            Testing = true;
            StartCoroutine(DefaultBGM());
        }
        else
        {
            Testing = false;
        }

        Aud.clip = BGM[bgm];
        Aud.Play();
    }
    /// <summary>
    /// Each call starts a new coroutine, and all of them measure from the shared ButtonPushTime, so
    /// a newer call extends every pending wait. The first to finish clears Testing, and the rest
    /// then exit without switching. Choosing clip 3 also clears Testing.
    /// </summary>
    IEnumerator DefaultBGM()
    {
        do
        {
            yield return new WaitForSeconds(0.1f);
        }
        while ((DateTime.Now - ButtonPushTime).TotalSeconds < 22);

        if (Testing)
        {
            Aud.Stop();
            Aud.clip = BGM[3];
            Aud.Play();
            Testing = false;
        }
    }
}
