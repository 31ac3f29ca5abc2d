/*
 * Runs the start-up scene as a three-state machine. ShowLogo fills the slider to 0.6 over logoTime
 * seconds. LoadScene starts platform sign-in and loads build index 1 asynchronously with
 * activation held back, moving the slider from 0.6 towards 1. StartScene sets the slider to 1 and
 * lets the loaded scene activate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.Events;
using WelbeVel;
using WelbeVel.ClockStone;
using UnityEngine.Purchasing;

public class Initialization : MonoBehaviour
{
    public enum State
    {
        ShowLogo,
        LoadScene,
        StartScene
    }

    public float logoTime;
    public Slider slider;

    private float loadCounter;
    private AsyncOperation async;
    public UnityEvent onAuthenticate;

    private StateMachine<State> state;

    private void Awake()
    {
        state = new StateMachine<State>(this);
    }

    private void Update()
    {
        state.Update();
    }

    private void Start()
    {
        state.SetState(State.ShowLogo);
        AnalyticsManager.instance.CreateScreen("Game Started Up");
    }

    #region ShowLogo
    private void Update_ShowLogo()
    {
        loadCounter += Time.deltaTime;
        if (slider != null)
        {
            // With a logoTime of 2, one second elapsed gives 0.3.
            slider.value = loadCounter / logoTime * 0.6f;
        }

        if (loadCounter > logoTime)
        {
            state.SetState(State.LoadScene);
        }
    }
    #endregion

    #region LoadScene
    private void Begin_LoadScene()
    {
        // onAuthenticate fires only on a successful sign-in; loading does not wait for it.
        Social.localUser.Authenticate(delegate (bool b)
        {
            if (b)
            {
                onAuthenticate.Invoke();
            }
        });
        async = SceneManager.LoadSceneAsync(1);
        async.allowSceneActivation = false;
        StartCoroutine(LoadSceneByIndex());
    }

    private IEnumerator LoadSceneByIndex()
    {
        // While allowSceneActivation is false Unity holds progress at 0.9, so the loop exits once
        // progress passes 0.85; a progress of 0.5 shows 0.8 on the slider.
        while (async.progress < 0.85f)
        {
            float progress = 0.6f + (async.progress * 0.4f);
            if (slider != null)
            {
                slider.value = progress;
            }
            yield return null;
        }

        state.SetState(State.StartScene);
    }
    #endregion

    #region StartScene
    private void Begin_StartScene()
    {
        if (slider != null)
        {
            slider.value = 1f;
        }
        async.allowSceneActivation = true;
    }
    #endregion
}
