/*
 * Coroutines that ramp an AudioSource's volume once per frame. FadeIn starts playback from silence
 * and climbs to endVolume, while FadeOut lowers the volume to zero and then stops playback.
 */
using System.Collections;
using UnityEngine;

public static class AudioFade
{
    public static IEnumerator FadeIn(AudioSource audioSource, float FadeTime, float endVolume )
    {
         audioSource.volume = 0f;
         audioSource.Play();

         while (audioSource.volume < endVolume) {
              audioSource.volume += endVolume * Time.deltaTime / FadeTime;

              yield return null;
         }

         audioSource.volume = endVolume;     
    }

    public static IEnumerator FadeOut (AudioSource audioSource, float FadeTime) {
        float startVolume = audioSource.volume;
     
        while (audioSource.volume > 0) {
            audioSource.volume -= startVolume * Time.deltaTime / FadeTime;
     
            yield return null;
        }
     
        audioSource.Stop();
        // Restoring the starting volume after Stop means the next Play is heard at the level from
        // before the fade.
        audioSource.volume = startVolume;
    }
}
