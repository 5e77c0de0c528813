/*
 * Main-menu buttons: Start shows the tutorial panel and Back hides it. Continue activates the
 * plane, fires the animator's End trigger, waits delay seconds, then has RunHolder start a new
 * game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public RunHolder runHolder;

    /// <summary>
    /// Seconds between Continue and the level loading, while the fade plays.
    /// </summary>
    public float delay = 1.5f;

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
        StartCoroutine(LoadLevelAfterDelay(delay));
    }

    public void Back()
    {
        tutorial.SetActive(false);
    }

    IEnumerator LoadLevelAfterDelay(float delay)
    {
        plane.SetActive(true);
        animator.SetTrigger("End");
        // The wait lets the End animation play before scene 1 loads.
        yield return new WaitForSeconds(delay);
        runHolder.StartNewGame();
    }
}
