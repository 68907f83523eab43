/*
 * Keeps one music player alive across scene loads; any later copy destroys itself, so the track
 * keeps playing across scene changes.
 */
using UnityEngine;

public class bgmPlayer : MonoBehaviour
{
    public static bgmPlayer Instance;

    [Header("Assign in Inspector")]
    public AudioSource bgmSource;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        if (bgmSource == null)
            bgmSource = GetComponent<AudioSource>();
    }

    void Start()
    {
        if (bgmSource == null)
            return;

        // Looping is set in code, so the track repeats whatever the AudioSource's own setting is.
        bgmSource.loop = true;

        if (!bgmSource.isPlaying)
            bgmSource.Play();
    }
}
