/*
 * Shows a sequence of lines letter by letter in a text box during a cinematic. It is started by
 * any trigger contact or by Game. A click or K moves to the next line only once the current line
 * is fully typed. On the last line the same input ends the cinematic, finishes the game if
 * goingToFinish is set, and destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class DialogSystem : MonoBehaviour
{
    public Game game;
    public BoxCollider2D bc;
    public TextMeshProUGUI textDisplay;
    public string[] text;
    public int x;
    public bool goingToFinish;

    public bool dialogStarted = false;

    public void StartDialog()
    {
        textDisplay.text = "";
        dialogStarted = true;
        game.StartCinematic();
        x = 0;
        StartCoroutine(Type());
    }

    void Update()
    {
        if (dialogStarted)
        {
            if (x < text.Length - 1)
            {
                if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.K))
                {
                    // Comparing with the full line means input while letters are still appearing
                    // is ignored, so typing cannot be skipped.
                    if (textDisplay.text == text[x])
                    {
                        x++;
                        textDisplay.text = "";
                        StartCoroutine(Type());
                    }
                }
            }
            else
            {
                if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.K))
                {
                    if (textDisplay.text == text[x])
                    {
                        if (goingToFinish)
                        {
                            game.Finish();
                        }
                        game.EndCinematic();
                        Destroy(gameObject);
                    }
                }
            }
        }
    }

    IEnumerator Type()
    {
        // One character is appended every 0.02 s, so a 50-character line takes about one second.
        foreach (char letter in text[x].ToCharArray())
        {
            textDisplay.text += letter;
            yield return new WaitForSeconds(0.02f);
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireCube(transform.position, bc.bounds.size);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        StartDialog();
    }
}
