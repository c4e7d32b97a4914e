/*
 * Keeps only the first MusicController alive across scene loads; any later copy destroys its whole
 * object in Awake.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
    public static MusicController musicController;
    public AudioSource _audio;

    private void Awake()
    {
        if (musicController == null)
        {
            musicController = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
