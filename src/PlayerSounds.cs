/*
 * Plays a positive sound on the Up arrow and a negative sound on the 2 key. Each coroutine field
 * works as a lock, so a press is ignored while that clip still plays. The coroutine clears its own
 * field once the clip's length has elapsed, allowing the next press.
 */
using System.Collections;
using UnityEngine;

public class PlayerSounds : MonoBehaviour
{
    public AudioSource positiveSound;
    public AudioSource negativeSound;

    IEnumerator positiveSoundCoroutine;
    IEnumerator negativeSoundCoroutine;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            if (positiveSoundCoroutine == null)
            {
                positiveSoundCoroutine = PlaySound();
                StartCoroutine(positiveSoundCoroutine);
            }
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            if (negativeSoundCoroutine == null)
            {
                negativeSoundCoroutine = PlaySoundNegative();
                StartCoroutine(negativeSoundCoroutine);
            }
        }


    }

    IEnumerator PlaySound()
    {
        positiveSound.Play();
        // The wait uses the clip's length rather than the source's playing state, so pitch changes
        // or a stopped source don't shorten the lock.
        yield return new WaitForSeconds(positiveSound.clip.length);
        positiveSoundCoroutine = null;

    }

    IEnumerator PlaySoundNegative()
    {
        negativeSound.Play();
        yield return new WaitForSeconds(negativeSound.clip.length);
        negativeSoundCoroutine = null;
    }


}
