/*
 * Each test drives the game from outside: Program.Start, Program.Click and Program.Hold feed
 * clicks and held keys frame by frame, and the state is then read back through Scenes, Engine and
 * the player and guard objects. The helpers build on each other: Level opens a playable level
 * through the menus, Put, Morph and Guard set up a situation, and Wait or Hold let frames run.
 * Time.deltaTime is fixed at 0.02 in the stubs, so 50 frames make one second. The tests share this
 * static game state, so the assembly attribute keeps them from running in parallel.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test for each thing the game offers, played on the example's scenes with keys, frames and
/// clicks.
/// </summary>
public class JobTests
{
    public static Player P => Scenes.player;

    public static Enemy Guard(int index) => Scenes.guards[index].GetComponent<Enemy>();

    /// <summary>
    /// Restarts the program and goes through Play and Continue. The 76 frames let the fade that
    /// Continue starts run on: ContinueFadesThenStartsANewGame finds scene 0 still loaded after 70
    /// frames and scene 1 after 80.
    /// </summary>
    public static void Level()
    {
        Program.Start();
        Program.Click("Play");
        Program.Click("Continue");
        Wait(76);
    }

    /// <summary>
    /// The empty key string names no key, so the frames run with nothing held.
    /// </summary>
    public static void Wait(int frames) => Program.Hold("", frames);

    /// <summary>
    /// Keys are given comma-separated, as in "D,P", and stay held for the given number of frames.
    /// </summary>
    public static void Hold(string keys, int frames) => Program.Hold(keys, frames);

    /// <summary>
    /// y defaults to 0.5, the ground height the player rests at in these tests.
    /// </summary>
    public static void Put(float x, float y = 0.5f) => P.transform.position = new Vector3(x, y, 0);

    public static bool Shown(string button) => Object.FindObjectsOfType<Button>().Any(b => b.name == button);

    /// <summary>
    /// With 0.01 seconds left and each frame worth 0.02, the timer runs out in the single frame
    /// waited, and the hero turns into the monster.
    /// </summary>
    public static void Morph()
    {
        P.timeToMorph = 0.01f;
        Wait(1);
    }

    [Fact]
    public void MainMenuButtons()
    {
        Program.Start();
        Program.Click("Play");
        Assert.True(Shown("Continue"));
        Program.Click("Back");
        Assert.False(Shown("Continue"));
        Program.Click("Quit");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void ContinueFadesThenStartsANewGame()
    {
        Program.Start();
        var runHolder = GameObject.Find("RunHolder");
        Program.Click("Play");
        Program.Click("Continue");
        // Continue first shows the fade plane and fires the End trigger. The scene itself changes
        // only between 70 and 80 frames later, that is, 1.4 to 1.6 seconds.
        Assert.True(Scenes.menu.plane.activeSelf);
        Assert.Equal("End", Scenes.menu.animator.lastTrigger);
        Wait(70);
        Assert.Equal(0, Engine.scene);
        Wait(10);
        Assert.Equal(1, Engine.scene);
        // The same RunHolder object survives the load and holds the new run's scene and potion
        // count.
        Assert.Same(runHolder, GameObject.Find("RunHolder"));
        Assert.Equal(1, runHolder.GetComponent<RunHolder>().currentScene);
        Assert.Equal(1, runHolder.GetComponent<RunHolder>().amountOfPotions);
    }

    [Fact]
    public void WalkJumpOnceAndDropThroughThePlatform()
    {
        Level();
        Hold("D", 25);
        // Precision 1 compares after rounding to one decimal: 25 frames (half a second) of D bring
        // x to 1.
        Assert.Equal(1, P.transform.position.x, 1);
        Assert.Equal(0.5, P.transform.position.y, 2);
        Assert.True(P.animator.GetBool("Moving"));
        Hold("UpArrow", 10);
        Assert.True(P.animator.GetBool("Jumping"));
        // UpArrow is held for 60 frames in all, yet the player ends back on the ground at 0.5, so
        // a held key gives only one jump.
        Hold("UpArrow", 50);
        Assert.Equal(0.5, P.transform.position.y, 2);
        // Placed above the platform, the player settles on it at y 1.2. Holding S then drops the
        // player through it, back to the ground.
        Put(9, 1.5f);
        Wait(20);
        Assert.Equal(1.2, P.transform.position.y, 2);
        Hold("S", 10);
        Assert.True(P.animator.GetBool("Falling"));
        Wait(20);
        Assert.Equal(0.5, P.transform.position.y, 2);
    }

    [Fact]
    public void AttackHurtsTheGuardAheadThenWaitsForTheCooldown()
    {
        Level();
        // 23.45 is just left of guard 1, whose post the other tests find at x 24.
        Put(23.45f);
        Wait(60);
        Hold("K", 1);
        // The hit lands between 18 and 21 frames after the press, taking the guard from 2 hp to 1.
        Wait(18);
        Assert.Equal(2, Guard(1).hp);
        Wait(3);
        Assert.Equal(1, Guard(1).hp);
        Assert.Contains(Guard(1).animator.parameters, a => a.name == "Hit");
        Assert.True(GameObject.Find("Slash(Clone)"));
        Wait(58);
        // This press comes 81 frames (1.62 s) after the first and is refused. The one at 102
        // frames (2.04 s) starts a new attack.
        Hold("K", 1);
        Assert.False(P.isAttacking);
        Wait(20);
        Hold("K", 1);
        Assert.True(P.isAttacking);
    }

    [Fact]
    public void BlockStopsAStrikeFromTheFrontOnly()
    {
        Level();
        Put(23.45f);
        // After Trigger(true), guard 1 strikes, as HitsCostHpUntilDeathOpensTheDeadMenu shows.
        // Holding L while facing the guard keeps all 6 hp.
        Guard(1).Trigger(true);
        Hold("L", 1);
        Wait(30);
        Assert.Equal(6, P.hp);
        Level();
        Put(23.45f);
        Guard(1).Trigger(true);
        // One frame of A turns the player away from the guard, so the same block no longer stops
        // the strike.
        Hold("A", 1);
        Hold("L", 1);
        Wait(30);
        Assert.Equal(5, P.hp);
    }

    [Fact]
    public void PotionsArePickedUpAndDrunk()
    {
        Level();
        // Walking onto the potion here raises the count from the one that a new run starts with to
        // x2.
        Put(4.5f);
        P.hp = 5;
        Hold("D", 5);
        Assert.Equal("x2", P.uiControl.potionText.text);
        // Morphing first lets the test see the drink end the monster state and reset the timer to
        // METAMORPH_TIME.
        Morph();
        Hold("E", 1);
        Assert.Equal(6, P.hp);
        Assert.False(P.isMonster);
        Assert.Equal("x1", P.uiControl.potionText.text);
        Assert.Equal(GlobalVariables.METAMORPH_TIME, P.timeToMorph, 1);
        Wait(25);
        Assert.True(P.animator.GetBool("Drinking"));
        Wait(10);
        Assert.False(P.animator.GetBool("Drinking"));
        Wait(10);
        // A second drink at full hp still spends a potion, x1 to x0, but hp stays at 6.
        Hold("E", 1);
        Assert.Equal(6, P.hp);
        Assert.Equal("x0", P.uiControl.potionText.text);
    }

    [Fact]
    public void TheHeroTurnsMonsterWhenTheTimerRunsOut()
    {
        Level();
        // 3.1 seconds less 6 frames of 0.02 leaves 2.98, just past 3, and the sixth timer piece
        // shows.
        P.timeToMorph = 3.1f;
        Wait(6);
        Assert.True(P.uiControl.timerPoint6.activeSelf);
        Morph();
        Assert.True(P.isMonster);
        Assert.Equal(GlobalVariables.MONSTER_SPEED, P.speed);
        Assert.Equal("Morph", P.animator.lastTrigger);
        Assert.True(P.uiControl.hpAnim.GetBool("isMonster"));
    }

    [Fact]
    public void HitsCostHpUntilDeathOpensTheDeadMenu()
    {
        Level();
        Put(23.45f);
        Guard(1).Trigger(true);
        // 20 frames after the guard is set on, one hit has taken hp from 6 to 5 and put out the
        // sixth hp piece.
        Wait(20);
        Assert.Equal(5, P.hp);
        Assert.False(P.uiControl.hpPoint6.activeSelf);
        Assert.Equal("Hit", P.animator.lastTrigger);
        P.hp = 1;
        // With 1 hp left, the next hit kills. The 70 frames outlast the invulnerable time, which
        // RuleTests shows ends within 26 frames.
        Wait(70);
        Assert.Equal("Dead", P.animator.lastTrigger);
        Assert.True(P.uiControl.deadMenu.activeSelf);
        var dead = P;
        // Restart puts a new Player object in Scenes.player, back at 6 hp.
        Program.Click("Restart");
        Wait(1);
        Assert.NotSame(dead, P);
        Assert.Equal(6, P.hp);
    }

    [Fact]
    public void GuardsPatrolChaseTheMonsterAndWalkBackToTheirPost()
    {
        Level();
        Wait(110);
        Assert.False(Guard(0).spriteRenderer.flipX);
        Put(22.5f);
        // With the monster 1.5 to the left of guard 1's post at 24, the guard leaves its post
        // toward it within 30 frames.
        Morph();
        Wait(30);
        Assert.True(Guard(1).transform.position.x < 23.5f);
        Put(31);
        Morph();
        // With the player far off at x 31, the guard walks back to 24 within 100 frames and ends
        // flipped.
        Wait(100);
        Assert.Equal(24, Guard(1).transform.position.x, 2);
        Assert.True(Guard(1).spriteRenderer.flipX);
    }

    [Fact]
    public void RangedGuardShootsBulletsThatPassGuardsAndStopAtWalls()
    {
        Level();
        Put(30.5f);
        Morph();
        Wait(16);
        // Guard 2 at x 34 fires within 16 frames. The bullet takes one hp, and the guard never
        // leaves 34.
        Assert.Single(Object.FindObjectsOfType<Bullet>());
        Wait(30);
        Assert.Equal(5, P.hp);
        Assert.Equal(34, Guard(2).transform.position.x, 2);
        Level();
        // Of the two bullets placed by hand, the one at 24.7 passes guard 1 at 24 and is left of
        // 23.5 after 15 frames, while the one at 30 is gone.
        Object.Instantiate(Guard(2).bullet, new Vector3(24.7f, 0.5f, 0), Quaternion.identity);
        Object.Instantiate(Guard(2).bullet, new Vector3(30, 0.5f, 0), Quaternion.identity);
        Wait(15);
        Assert.True(Object.FindObjectsOfType<Bullet>().Single().transform.position.x < 23.5f);
    }

    [Fact]
    public void BlockStopsABulletFromTheFrontOnly()
    {
        Level();
        Hold("L", 1);
        // The bullet starts at x 1.5. The block stops it only while the player has not turned with
        // A.
        Object.Instantiate(Guard(2).bullet, new Vector3(1.5f, 0.5f, 0), Quaternion.identity);
        Wait(20);
        Assert.Equal(6, P.hp);
        Level();
        Hold("A", 1);
        Hold("L", 1);
        Object.Instantiate(Guard(2).bullet, new Vector3(1.5f, 0.5f, 0), Quaternion.identity);
        Wait(20);
        Assert.Equal(5, P.hp);
    }

    [Fact]
    public void AKilledGuardStaysDeadAndTaintsTheRun()
    {
        Level();
        // Standing right of guard 1 at 24.65, the monster turns left with A and strikes, and 21
        // frames later the guard is dead.
        Put(24.65f);
        Morph();
        Wait(50);
        Hold("A", 1);
        Hold("K", 1);
        Wait(21);
        var body = Scenes.guards[1];
        // A dead guard keeps its object but loses its Enemy and BoxCollider2D components.
        Assert.Null(body.GetComponent<Enemy>());
        Assert.Null(body.GetComponent<BoxCollider2D>());
        Assert.Equal("Dead", body.GetComponent<Animator>().lastTrigger);
        Assert.True(GameObject.Find("Post guard"));
        Assert.True(GameObject.Find("RunHolder").GetComponent<RunHolder>().taintedRun);
    }

    [Fact]
    public void PauseFreezesThePlayerAndResumeRestoresItsVelocity()
    {
        Level();
        Hold("D", 5);
        // Pressing P while D is held pauses the game, and the player then stays put for 10 frames.
        Hold("D,P", 1);
        float x = P.transform.position.x;
        Wait(10);
        Assert.Equal(x, P.transform.position.x);
        Assert.True(Shown("Resume"));
        Hold("P", 1);
        Assert.False(Shown("Resume"));
        Hold("D", 5);
        Hold("D,Escape", 1);
        x = P.transform.position.x;
        Program.Click("Resume");
        // Resume restores the walking velocity. The walk covers 1 unit in 25 frames, as WalkJump
        // shows, so one frame at 2 units per second moves x by 0.04.
        Assert.Equal(x + 0.04, P.transform.position.x, 3);
        // Pause is refused while the player is dead and after the director has finished.
        P.isDead = true;
        Hold("P", 1);
        Assert.False(Shown("Resume"));
        P.isDead = false;
        Scenes.director.finished = true;
        Hold("Escape", 1);
        Assert.False(Shown("Resume"));
        Scenes.director.finished = false;
        Hold("P", 1);
        Program.Click("Main Menu");
        Assert.Equal(0, Engine.scene);
    }

    [Fact]
    public void DialogTypesLinesAndHoldsTheGameUntilTheLastOne()
    {
        Level();
        // 60 frames of walking right start a cinematic, during which neither the player nor guard
        // 0 moves.
        Hold("D", 60);
        float x = P.transform.position.x, guardX = Guard(0).transform.position.x;
        Assert.True(Scenes.director.isInCinematic);
        Hold("D,K", 5);
        Assert.Equal(x, P.transform.position.x);
        Assert.Equal(guardX, Guard(0).transform.position.x);
        string first = Scenes.text.text;
        // After 5 frames, the first line is only partly typed, between 2 and 9 characters.
        Assert.True(first.Length > 1 && first.Length < 10);
        Wait(20);
        Hold("K", 1);
        Assert.Equal("P", Scenes.text.text);
        Wait(20);
        Hold("K", 1);
        // K on the last line ends the cinematic, hides the text box and removes the dialog object.
        Assert.False(Scenes.director.isInCinematic);
        Assert.False(P.uiControl.textBox.activeSelf);
        Assert.False(GameObject.Find("Tutorial dialog"));
    }

    [Fact]
    public void TheEndingDialogFollowsTheRunAndFinishes()
    {
        Level();
        Put(43.5f);
        Hold("D", 20);
        // The opening of the ending dialog differs with RunHolder.taintedRun, which killing a
        // guard sets.
        Assert.Equal("N", Scenes.text.text);
        Level();
        GameObject.Find("RunHolder").GetComponent<RunHolder>().taintedRun = true;
        Put(43.5f);
        Hold("D", 20);
        Assert.Equal("B", Scenes.text.text);
        Wait(20);
        Hold("K", 1);
        // Finishing the ending dialog leaves the director finished and paused, with Quit on
        // screen.
        Assert.True(Scenes.director.finished && Scenes.director.isPaused);
        Assert.True(Shown("Quit"));
    }

    [Fact]
    public void CameraFollowsThePlayerWithinItsBounds()
    {
        Level();
        Hold("D", 10);
        // The camera follows the player's x at height 0.5 and z -10, but does not go left of x 0
        // when the player does.
        Assert.Equal(new Vector3(P.transform.position.x, 0.5f, -10), Scenes.cameraMovement.transform.position);
        Hold("A", 30);
        Assert.True(P.transform.position.x < 0);
        Assert.Equal(0, Scenes.cameraMovement.transform.position.x);
    }

    [Fact]
    public void GizmosMarkPointsAndRanges()
    {
        Level();
        // The strings follow the stub Gizmos format, with positions in two decimals and colours in
        // the stub's RGBA text.
        var drawn = Engine.DrawGizmos();
        Assert.Contains($"Sphere (13.00, 0.50, 0.00) radius 0.2 {Color.blue}", drawn);
        Assert.Contains($"Sphere (17.00, 0.50, 0.00) radius 0.2 {Color.red}", drawn);
        Assert.Contains($"WireSphere (0.00, 0.50, 0.00) radius 8 {Color.green}", drawn);
    }
}
