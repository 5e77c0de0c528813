/*
 * Pause-menu buttons: Resume has the player controls restore their velocity, Restart reloads the
 * run's current scene through RunHolder, Main Menu loads scene 0, and Quit exits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ESCMenu : MonoBehaviour
{
    public Game game;
    private RunHolder runHolder;
    public PlayerControlls playerControlls;

    private void Start()
    {
        runHolder = GameObject.Find("RunHolder").GetComponent<RunHolder>();
    }

    public void ResumeGame()
    {
        playerControlls.GetVelocityAfterPause();
    }

    public void RestartGame()
    {
        runHolder.RestartGame();
    }

    public void MainMenu()
    {
        SceneManager.LoadScene(0);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
