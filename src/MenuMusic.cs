/*
 * Plays the menu music on start and stops it when LoadingScreen reports a scene change,
 * unsubscribing when disabled.
 */
using UnityEngine;
using WelbeVel;

public class MenuMusic : MonoBehaviour
{
    public AudioClip menuSound;

    private void Start()
    {
        LoadingScreen.instance.onSceneChanged += onSceneChanged;
        AudioManager.instance.PlayMusic(menuSound, 1);
    }

    private void OnDisable()
    {
        LoadingScreen.instance.onSceneChanged -= onSceneChanged;
    }

    private void onSceneChanged(string sceneName)
    {
        AudioManager.instance.StopMusic();
    }
}
