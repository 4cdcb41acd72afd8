/*
 * Plays clips on a serialized AudioSource through a static instance.
 */
using UnityEngine;

public class AudioManger : MonoBehaviour
{
    public static AudioManger instance;

    [SerializeField] private AudioSource source;

    private void Awake()
    {
        // Later copies leave the first instance in place.
        if(instance == null){
            instance = this;
        }
    }

    public void PlayClip(AudioClip clip){
        source.PlayOneShot(clip);
    }
}
