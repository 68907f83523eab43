/*
 * Plays a switch sound whenever the visible cursor changes, pairing each cursor with the audio
 * source at the same array position. Update polls every frame and takes the first cursor in array
 * order that is active in the hierarchy. It plays only when that index differs from the one stored
 * last frame.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{

    public AudioSource[] switchSound; // Assign in Inspector
    public GameObject[] cursors; // Assign in Inspector

    public AudioSource tapeSound;

    public GameObject tapeInstancePrefab; // Prefab of the copied tape instance

    private int lastActiveIndex = -1;

    void Update()
    {
        if (switchSound == null || cursors == null || cursors.Length == 0 || switchSound.Length != cursors.Length)
            return;

        int activeIndex = GetActiveCursorIndex();

        if (activeIndex != lastActiveIndex && activeIndex != -1 && switchSound[activeIndex] != null)
        {
            if (switchSound[activeIndex].clip != null)
                switchSound[activeIndex].PlayOneShot(switchSound[activeIndex].clip); // So the sound doesnt get cut
            else
                switchSound[activeIndex].Play();
        }

        // This is stored even when no cursor is active (-1), so showing the same cursor again
        // afterwards counts as a change and plays again.
        lastActiveIndex = activeIndex;
    }

    private int GetActiveCursorIndex()
    {
        for (int i = 0; i < cursors.Length; i++)
        {
            if (cursors[i] != null && cursors[i].activeInHierarchy)
                return i;
        }
        return -1; 
    }


}
