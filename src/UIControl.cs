/*
 * Drives the HUD. Two rows of six icons, one for health and one for the timer, are shown or hidden
 * to match a count, and both rows' animators are told whether the player is a monster. Start
 * gathers the icon fields into arrays, so HPChanged and TimerChanged must not run before it.
 */
using TMPro;
using UnityEngine;

public class UIControl : MonoBehaviour
{
    public GameObject hpPoint1;
    public GameObject hpPoint2;
    public GameObject hpPoint3;
    public GameObject hpPoint4;
    public GameObject hpPoint5;
    public GameObject hpPoint6;

    private GameObject[] hpPoints;

    public GameObject timerPoint1;
    public GameObject timerPoint2;
    public GameObject timerPoint3;
    public GameObject timerPoint4;
    public GameObject timerPoint5;
    public GameObject timerPoint6;

    private GameObject[] timerPoints;

    public GameObject escMenu;

    public GameObject deadMenu;

    public TMP_Text potionText;

    public GameObject textBox;

    public Animator hpAnim;
    public Animator timerAnim;

    private void Start()
    {
        // The array order fixes which icon each index controls, so index i is point i+1.
        hpPoints = new GameObject[] {
            hpPoint1, hpPoint2, hpPoint3, hpPoint4, 
            hpPoint5, hpPoint6
        };
        timerPoints = new GameObject[] {
            timerPoint1, timerPoint2, timerPoint3, timerPoint4,
            timerPoint5, timerPoint6
        };
    }
    public void HPChanged(int currentHP)
    {
        for (var i = 0; i < 6; i++)
        {
            // Icons 1 to currentHP are shown. An HP of 4 shows points 1 to 4 and hides 5 and 6;
            // values above 6 show all six, and 0 or less hides them all.
            if (i + 1 <= currentHP)
            {
                hpPoints[i].SetActive(true);
            }
            else
            {
                hpPoints[i].SetActive(false);
            }
        }
    }
    public void TimerChanged(int currentTimer)
    {
        for (var i = 0; i < 6; i++)
        {
            if (i + 1 <= currentTimer)
            {
                timerPoints[i].SetActive(true);
            }
            else
            {
                timerPoints[i].SetActive(false);
            }
        }
    }

    public void Metamorphed(bool isMonster)
    {
        hpAnim.SetBool("isMonster",isMonster);
        timerAnim.SetBool("isMonster",isMonster);
    }
}
