/*
 * Plays clips from the sounds array through AudioSource slots, with the last slot used for
 * background sound. A flag loaded from the PlayerPrefs key "sound" gates every play, and
 * stopAllSound and openSound change that flag and save it.
 */
using UnityEngine;

public class Sound : MonoBehaviour {

    private static Sound own;
    public static Sound instance
    {
        get { return own; }
    }
    public AudioClip[] sounds;
    public AudioSource[] auSources;


    private bool sounded = true;
    // Use this for initialization
    void Start () {
        own = this;

        sounded = PlayerPrefs.GetInt("sound", 1) == 1;

    }
    private int pre_index = -1;
    public void soundAt(int index, float vol = 0.5f, int sourceIndex = 0, bool reStart = true)
    {
        if (!sounded)
        {
            return;
        }
        var auSource = auSources[sourceIndex];
        // With reStart false, a slot that is already playing is left alone instead of switching
        // clips.
        if (!reStart)
        {
            if (auSource.isPlaying)
            {
                return;
            }
        }
        auSource.volume = vol;
        auSource.clip = sounds[index];
        auSource.Play();
    }

    public void stopSound_bc()
    {
        var nob = auSources.Length - 1;
        auSources[nob].Stop();
    }

    public void sound_bc(int index,bool stop=false)
    {
        if (!sounded)
        {
            return;
        }
        bool re = false;
        // The background clip restarts only when a different index is asked for or stop is true.
        // Asking again for index 4 while it plays keeps it going.
        if (index != pre_index||stop)
        {
            re = true;
        }
        soundAt(index,.5f, auSources.Length-1,re );
        pre_index = index;
    }

    public void stopAllSound() {
        foreach (var item in auSources) {
            item.Stop();

        }
        sounded = false;
        PlayerPrefs.SetInt("sound", 0);
    }
    public void openSound() {
        var nob = auSources.Length - 1;
        auSources[nob].Play();
        sounded = true;
        PlayerPrefs.SetInt("sound", 1);
    }
    
}
