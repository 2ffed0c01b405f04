/*
 * Plays one of three narration clips chosen by name and records the last clip started in
 * currentPlaying.
 */
using UnityEngine;

public class Narator_Level1 : MonoBehaviour
{
    public AudioClip introLine;
    public AudioClip middleLine;
    public AudioClip lastLine;
    private AudioSource audioSource;
    public AudioClip currentPlaying;
    // Start is called before the first frame update
    void Start()
    {
        // The AudioSource is looked up in Start, so PlaySound works only after Start has run.
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Names must match exactly. Any other string plays nothing and leaves currentPlaying as it
    /// was. PlayOneShot lets clips overlap.
    /// </summary>
    public void PlaySound(string sound)
    {
        if (sound == "IntroLine"){
            audioSource.PlayOneShot(introLine);
            currentPlaying = introLine;
        }
        else if (sound == "MiddleLine"){
            audioSource.PlayOneShot(middleLine);
            currentPlaying = middleLine;
        }
        else if (sound == "LastLine"){
            audioSource.PlayOneShot(lastLine);
            currentPlaying = lastLine;
        }
    }
}
