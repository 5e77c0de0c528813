/*
 * Keeps run state across scene loads. StartNewGame resets the potion count to 1 and loads scene 1,
 * while RestartGame reloads the stored currentScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RunHolder : MonoBehaviour
{
    public bool taintedRun = false;
    public int amountOfPotions = 1;
    public int currentScene;
    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    public void StartNewGame()
    {
        currentScene = 1;
        amountOfPotions = 1;
        SceneManager.LoadScene(1);
    }

    public void RestartGame()
    {
        SceneManager.LoadScene(currentScene);
    }
}
