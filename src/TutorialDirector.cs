/*
 * A Game subclass that adds no members of its own.
 */
using UnityEngine;

public class TutorialDirector : Game {
}
