using UnityEngine;

namespace WelbeVel
{
  /// <summary>
  /// Plays the music on its own looping source and the effects over another.
  /// </summary>
  public class AudioManager : Singleton<AudioManager>
  {
    public enum AudioType
    {
      FX
    }

    public AudioSource musicAudioSource;
    public AudioSource fxAudioSource;

    public void PlayMusic(AudioClip clip, float volume)
    {
      musicAudioSource.clip = clip;
      musicAudioSource.volume = volume;
      musicAudioSource.loop = true;
      musicAudioSource.Play();
    }

    public void StopMusic()
    {
      musicAudioSource.Stop();
    }

    public void PlayOneShot(AudioClip clip, float volume, AudioType type)
    {
      fxAudioSource.PlayOneShot(clip, volume);
    }
  }
}
