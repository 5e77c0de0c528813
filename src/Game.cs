/*
 * Holds the pause, cinematic and finished flags that Player, PlayerControlls and Enemy check
 * before acting, and toggles the matching UI. When the layer-6 object enters its trigger, the good
 * or bad closing dialog starts depending on whether the run is tainted.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Game : MonoBehaviour
{
    public UIControl uiControl;
    public bool isInCinematic = false;
    public bool isPaused = false;
    public bool finished = false;

    public DialogSystem good;
    public DialogSystem bad;

    public GameObject end;

    private Vector2 pausedAtVelocity;

    /// <summary>
    /// Pausing makes the player's body kinematic, saves its velocity and returns zero. Resuming
    /// returns the saved velocity, which the caller assigns back.
    /// </summary>
    public Vector2 PauseButtonPressed(Player player)
    {
        if (!isPaused)
        {
            player.rb.isKinematic = true;
            pausedAtVelocity = player.rb.velocity;
            isPaused = true;
            uiControl.escMenu.SetActive(true);
            return Vector2.zero;
        }
        else
        {
            player.rb.isKinematic = false;
            isPaused = false;
            uiControl.escMenu.SetActive(false);
            return pausedAtVelocity;
        }
    }

    public void StartCinematic()
    {
        isInCinematic = true;
        uiControl.textBox.SetActive(true);
    }

    public void EndCinematic()
    {
        isInCinematic = false;
        uiControl.textBox.SetActive(false);
    }

    public void Finish()
    {
        finished = true;
        // Finishing also sets isPaused, so enemy logic and player input stop, and CheckPauseInput
        // refuses to resume.
        isPaused = true;
        end.SetActive(true);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == 6)
        {
            if (GameObject.Find("RunHolder").GetComponent<RunHolder>().taintedRun)
            {
                bad.StartDialog();
            }
            else
            {
                good.StartDialog();
            }
        }
    }
}
