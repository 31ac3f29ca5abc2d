using UnityEngine;

public class AirplaneAudio : MonoBehaviour
{
    void Awake()
    {
    }
    /// <summary>
    /// Create an Audio Source and return it
    /// </summary>
    /// <param name="clip">The Audio Clip of the Audio Source</param>
    /// <returns>The CREATED Audio Source</returns>
    public AudioSource CreateAudioSource(AudioClip clip, UnityEngine.Audio.AudioMixerGroup audioMixer)
    {
        // This source is not parented and keeps its default position, so it does not follow the
        // caller.
        GameObject audioGameObject = new GameObject(clip.name);
        AudioSource audioSource = audioGameObject.AddComponent<AudioSource>();
        audioSource.clip = clip;
        audioSource.loop = true;
        audioSource.outputAudioMixerGroup = audioMixer;
        return audioSource;
    }
}
