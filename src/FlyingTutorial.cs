/*
 * Runs a two-step controls tutorial while the game is paused. Time scale is set to 0, and DOTween
 * rotations that ignore time scale rock the controls object forward and back in a loop. The first
 * SetTutorial call swaps the text and switches to a side-to-side loop. The second call hides the
 * parent and restores time scale. Each loop restarts itself from its own OnComplete callback, so
 * killing the controls transform's tweens is what ends it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FlyingTutorial : MonoBehaviour
{
    public GameObject parent;
    public GameObject controls;
    public Text tutorialText;
    public string tutOne;
    public string tutTwo;
    bool isDone;
    int count = 0;

    // Start is called before the first frame update
    void Start()
    {
        ShowFirstAnimation();
        tutorialText.text = tutOne;
    }

    /// <summary>
    /// Restores time scale so the game does not stay frozen if this object is switched off
    /// mid-tutorial.
    /// </summary>
    void OnDisable()
    {
        Time.timeScale = 1;
    }


    public void ShowFirstAnimation()
    {
        Time.timeScale = 0;

        // SetUpdate(true) runs the tween on unscaled time, which is the only way it can move while
        // timeScale is 0.
        controls.transform.DORotate(new Vector3(20, 0, 0), 1f).SetUpdate(true).OnComplete(() => { FrontBack(); });
    }

    void FrontBack()
    {
        Time.timeScale = 0;
        // isDone is checked once per cycle; once it is set, the next call snaps to 20 degrees with
        // a zero-length tween and the loop stops.
        if (!isDone)
        {
            controls.transform.DORotate(new Vector3(-20, 0, 0), 1.5f).SetUpdate(true).OnComplete(() => { controls.transform.DORotate(new Vector3(20, 0, 0), 1.5f).SetUpdate(true).OnComplete(() => { FrontBack(); }); });
        }
        else
        {
            controls.transform.DORotate(new Vector3(20, 0, 0), 0f).SetUpdate(true);
        }
    }

    public void KillAnimations()
    {
        DOTween.Kill(this.gameObject.transform);
        DOTween.Kill(controls.gameObject.transform);
    }


    public void SetTutorial()
    {
        // count 0 leads to the second step; every later call removes the tutorial.
        if (count == 0)
        {
            isDone = true;
            tutorialText.text = tutTwo;
            // The front/back tweens are killed first so they do not keep rotating against the new
            // side-to-side loop.
            KillAnimations();
            ShowSecondAnimation();
        }
        else
        {
            RemoveTutorial();
        }
        count += 1;
    }

    public void ShowSecondAnimation()
    {
        isDone = true;
        controls.transform.DORotate(new Vector3(0, 20, 0), 1f).SetUpdate(true).OnComplete(() => { SecondAnim(); });
    }


    private void SecondAnim()
    {
        controls.transform.DORotate(new Vector3(0, -40, 0), 1.5f).SetUpdate(true).OnComplete(() => { controls.transform.DORotate(new Vector3(0, 20, 0), 1.5f).SetUpdate(true).OnComplete(() => { SecondAnim(); }); });
    }

    public void RemoveTutorial()
    {
        KillAnimations();
        isDone = false;
        parent.SetActive(false);
        Time.timeScale = 1;
    }
}
