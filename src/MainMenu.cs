using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public RunHolder runHolder;

    /// <summary>
    /// WaitForSeconds takes seconds, so this waits 1500 seconds.
    /// </summary>
    public float delay = 1500;

    public GameObject tutorial;

    public GameObject plane;

    public Animator animator;
    public void StartGame()
    {
        tutorial.SetActive(true);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void Continue()
    {
        // The coroutine runs until its first yield, then StartNewGame is called at once, so the
        // scene loads before the delay ends and the coroutine later calls StartNewGame again.
        StartCoroutine(LoadLevelAfterDelay(delay));
        runHolder.StartNewGame();
    }

    public void Back()
    {
        tutorial.SetActive(false);
    }

    IEnumerator LoadLevelAfterDelay(float delay)
    {
        plane.SetActive(true);
        animator.SetTrigger("End");
        yield return new WaitForSeconds(delay);
        runHolder.StartNewGame();
    }
}
