/*
 * Keeps a single sound player alive across scene loads and plays one-shot clips on request. Awake
 * stores the first instance in the static field and marks its object to survive scene changes. Any
 * later instance destroys its own object. Most clips play through _audio, while KillEnemies uses
 * _audioTime.
 */
using System.Collections;
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public static SoundController soundController;
    public AudioSource _audio, _audioTime;
    public AudioClip button, click, timeHint, getCoin, wall, showPopup, timeCount, timeCountEnd, timeGameOver, getTime, killEnemies, player, soundWin, soundLose;
    /// <summary>
    /// Set while a button click's lockout is running, so overlapping requests are dropped.
    /// </summary>
    private bool isClick;
    private void Awake()
    {
        if (soundController == null)
        {
            soundController = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // Removing the duplicate keeps the static field pointing at one persistent instance.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Plays the button clip, then ignores further calls until timeDelay seconds have passed.
    /// </summary>
    public void ButtonClick_1(float timeDelay=0)
    {
        StartCoroutine(SetSoundButton(timeDelay));
    }
    IEnumerator SetSoundButton(float timeDelay)
    {
        if(!isClick)
        {
            isClick = true;
            _audio.PlayOneShot(button);
            // The flag is cleared only after this wait, which sets the lockout length.
            yield return new WaitForSeconds(timeDelay);
            isClick = false;
        }
    }
    public void ButtonClick_2()
    {
        _audio.PlayOneShot(click);
    }
    public void GetCoin()
    {
    }
    public void TimeHint()
    {
    }
    public void WallCollider()
    {
    }
    public void ShowPopup()
    {
    }
    public void TimeCount()
    {
    }
    public void TimeCountEnd()
    {
    }
    public void GetTime()
    {
    }
    public void TimeGameOver()
    {
    }
    public void KillEnemies()
    {
        _audioTime.PlayOneShot(killEnemies);
    }
    public void SoundWin()
    {
        _audio.PlayOneShot(soundWin);
    }
    public void SoundLose()
    {
        _audio.PlayOneShot(soundLose);
    }
    public void SoundPlayer()
    {
    }
}
