using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the main menu (scene 0) and the level (scene 1) in code, as the engine's scenes would.
/// Art is left blank. Layers: 3 ground, 6 player, 7 guards.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Each mask must match the layer number set in Solid (3), BuildPlayer (6) and Guard (7). The
    /// queries test the bit 1 &lt;&lt; layer.
    /// </summary>
    public const int GroundMask = 1 << 3, PlayerMask = 1 << 6, EnemyMask = 1 << 7;

    public static Player player;
    public static UIControl ui;
    public static TutorialDirector director;
    public static CameraMovement cameraMovement;
    public static MainMenu menu;
    public static TextMeshProUGUI text;
    public static readonly List<GameObject> guards = new List<GameObject>();

    public static void Register()
    {
        Engine.RegisterScene(0, BuildMainMenu);
        Engine.RegisterScene(1, BuildLevel);
    }

    private static void BuildMainMenu()
    {
        var runHolder = new GameObject("RunHolder").AddComponent<RunHolder>();
        menu = new GameObject("Main menu").AddComponent<MainMenu>();
        menu.runHolder = runHolder;
        menu.tutorial = Make("Tutorial", 0, 0, menu.transform);
        menu.plane = Make("Fade plane", 0, 0, menu.transform);
        menu.animator = menu.plane.AddComponent<Animator>();
        AddButton("Play", menu.transform, menu.StartGame);
        AddButton("Quit", menu.transform, menu.QuitGame);
        AddButton("Continue", menu.tutorial.transform, menu.Continue);
        AddButton("Back", menu.tutorial.transform, menu.Back);
        // These are hidden only after their buttons exist. Until a panel is shown again, click and
        // the status list skip its buttons.
        menu.tutorial.SetActive(false);
        menu.plane.SetActive(false);
    }

    private static void BuildLevel()
    {
        // Cleared on each build, so loading the level again lists only the new guards.
        guards.Clear();
        // The floor spans x -5 to 50 with its top at y 0, so a body 1 tall placed at y 0.5 rests
        // on it.
        Solid(Make("Floor", 22.5f, -0.5f), 55, 1);
        Solid(Make("Wall", 29.25f, 0.3f), 0.5f, 0.6f);
        var platform = Make("Platform", 9, 0.65f);
        Solid(platform, 2, 0.1f);
        // The effector's offset stays 0, so the platform stops only bodies falling onto it from
        // above.
        platform.AddComponent<Platform>().pEffector = platform.AddComponent<PlatformEffector2D>();

        ui = BuildHud();
        director = Make("Director", 45, 1.5f).AddComponent<TutorialDirector>();
        Box(director.gameObject, 1, 3).isTrigger = true;
        director.uiControl = ui;
        director.end = Make("End panel", 0, 0, ui.transform);
        text = Make("Text", 0, 0, ui.textBox.transform).AddComponent<TextMeshProUGUI>();
        var escMenu = ui.gameObject.AddComponent<ESCMenu>();
        escMenu.game = director;
        AddButton("Resume", ui.escMenu.transform, escMenu.ResumeGame);
        AddButton("Restart", ui.escMenu.transform, escMenu.RestartGame);
        AddButton("Main Menu", ui.escMenu.transform, escMenu.MainMenu);
        AddButton("Quit", ui.escMenu.transform, escMenu.QuitGame);
        AddButton("Restart", ui.deadMenu.transform, escMenu.RestartGame);
        AddButton("Main Menu", ui.deadMenu.transform, escMenu.MainMenu);
        AddButton("Main Menu", director.end.transform, escMenu.MainMenu);
        AddButton("Quit", director.end.transform, escMenu.QuitGame);

        // BuildPlayer reads director and ui, so it must come after both are built.
        player = BuildPlayer();
        escMenu.playerControlls = player.controlls;
        Dialog<DialogTutorialOne>("Tutorial dialog", 3, 1.5f, text, "Hold A or D to walk.", "Press K to strike.");
        // Both endings sit near y 50, far above the floor, so the player never walks into them.
        director.good = Dialog<DialogSystem>("Good ending", 45, 50, text, "Nobody was hurt.");
        director.bad = Dialog<DialogSystem>("Bad ending", 47, 50, text, "Blood was spilled.");
        director.good.goingToFinish = director.bad.goingToFinish = true;

        var potion = Make("Potion", 5, 0.3f);
        Box(potion, 0.4f, 0.4f).isTrigger = true;
        potion.AddComponent<Potion>();

        var patroller = Guard("Patrolling guard", 15, 2, true, false);
        patroller.isPatroling = true;
        patroller.patrolPoint1 = Make("Point 1", 13, 0.5f).transform;
        patroller.patrolPoint2 = Make("Point 2", 17, 0.5f).transform;
        foreach (var point in new[] { patroller.patrolPoint1, patroller.patrolPoint2 })
        {
            var gizmo = point.gameObject.AddComponent<PointsGizmos>();
            gizmo.color = point == patroller.patrolPoint1 ? 1 : 2;
            gizmo.size = 0.2f;
        }
        Guard("Post guard", 24, 2, true, true);
        var shooter = Guard("Ranged guard", 34, 1, false, true);
        shooter.aggresiveRange = 7;
        // The muzzles sit 0.6 either side of the guard at x 34 and, being its children, move with
        // it.
        shooter.patrolPoint1 = Make("Muzzle right", 34.6f, 0.5f, shooter.transform).transform;
        shooter.patrolPoint2 = Make("Muzzle left", 33.4f, 0.5f, shooter.transform).transform;
        shooter.bullet = Make("Bullet", 0, 0);
        Box(shooter.bullet, 0.2f, 0.1f).isTrigger = true;
        var bullet = shooter.bullet.AddComponent<Bullet>();
        bullet.speed = 6;
        bullet.sr = shooter.bullet.AddComponent<SpriteRenderer>();
        bullet.rb = shooter.bullet.AddComponent<Rigidbody2D>();
        // No gravity, so a fired bullet keeps a straight line.
        bullet.rb.gravityScale = 0;
        // The template is hidden so physics and the bullet count skip it; Instantiate makes active
        // copies.
        shooter.bullet.SetActive(false);

        cameraMovement = Make("Camera", 0, 0).AddComponent<CameraMovement>();
        cameraMovement.player = player.gameObject;
        cameraMovement.maxX = 45;
        cameraMovement.maxY = 5;
        cameraMovement.lockCamera = true;
        // Panels are hidden last, after their buttons are added, so all four start closed.
        foreach (var panel in new[] { ui.escMenu, ui.deadMenu, ui.textBox, director.end })
            panel.SetActive(false);
    }

    private static UIControl BuildHud()
    {
        var hud = Make("HUD", 0, 0).AddComponent<UIControl>();
        GameObject[] hp = new GameObject[6], timer = new GameObject[6];
        for (var i = 0; i < 6; i++)
        {
            hp[i] = Make("HP point", 0, 0, hud.transform);
            timer[i] = Make("Timer point", 0, 0, hud.transform);
            // Timer points start off, while the HP points stay lit: six, to match the player's hp
            // of 6.
            timer[i].SetActive(false);
        }
        (hud.hpPoint1, hud.hpPoint2, hud.hpPoint3, hud.hpPoint4, hud.hpPoint5, hud.hpPoint6) = (hp[0], hp[1], hp[2], hp[3], hp[4], hp[5]);
        (hud.timerPoint1, hud.timerPoint2, hud.timerPoint3, hud.timerPoint4, hud.timerPoint5, hud.timerPoint6) = (timer[0], timer[1], timer[2], timer[3], timer[4], timer[5]);
        hud.potionText = Make("Potion text", 0, 0, hud.transform).AddComponent<TextMeshProUGUI>();
        hud.textBox = Make("Text box", 0, 0, hud.transform);
        hud.hpAnim = Make("HP bar", 0, 0, hud.transform).AddComponent<Animator>();
        hud.timerAnim = Make("Timer bar", 0, 0, hud.transform).AddComponent<Animator>();
        hud.escMenu = Make("ESC menu", 0, 0, hud.transform);
        hud.deadMenu = Make("Dead menu", 0, 0, hud.transform);
        return hud;
    }

    private static Player BuildPlayer()
    {
        var body = Make("Player", 0, 0.5f);
        body.layer = 6;
        var p = body.AddComponent<Player>();
        p.hp = 6;
        p.timeToMorph = GlobalVariables.METAMORPH_TIME;
        p.numberOfPotions = 1;
        p.enemyMask = EnemyMask;
        p.game = director;
        p.uiControl = ui;
        p.bodyCollider = Box(body, 0.5f, 1);
        p.rb = body.AddComponent<Rigidbody2D>();
        p.spriteRenderer = body.AddComponent<SpriteRenderer>();
        p.animator = body.AddComponent<Animator>();
        // The slash stays a hidden template; Status looks for an active copy by the name
        // Instantiate gives it.
        p.slash = Make("Slash", 0, 0);
        p.slash.AddComponent<SpriteRenderer>();
        p.slash.SetActive(false);
        p.controlls = body.AddComponent<PlayerControlls>();
        p.controlls.player = p;
        p.controlls.groundMask = GroundMask;
        // Feet at world y 0 is the bottom of the player's box, which is 1 tall and centred at y
        // 0.5.
        p.controlls.feet = Make("Feet", 0, 0, body.transform).transform;
        return p;
    }

    private static Enemy Guard(string name, float x, int hp, bool melee, bool facingLeft)
    {
        var body = Make(name, x, 0.5f);
        body.layer = 7;
        guards.Add(body);
        var guard = body.AddComponent<Enemy>();
        guard.hp = hp;
        guard.isMelee = melee;
        guard.speed = 2;
        guard.attackRange = 0.5f;
        guard.attackSize = 0.3f;
        guard.aggresiveRange = 0.6f;
        guard.maxAttackAnticipation = 0.3f;
        guard.maxAttackRecolection = 0.2f;
        guard.maxAttackSpeed = 0.9f;
        guard.game = director;
        guard.groundMask = GroundMask;
        guard.playerMask = PlayerMask;
        guard.bodyCollider = Box(body, 0.5f, 1);
        guard.rb = body.AddComponent<Rigidbody2D>();
        guard.spriteRenderer = body.AddComponent<SpriteRenderer>();
        guard.spriteRenderer.flipX = facingLeft;
        guard.animator = body.AddComponent<Animator>();
        return guard;
    }

    private static T Dialog<T>(string name, float x, float y, TextMeshProUGUI textDisplay, params string[] lines) where T : DialogSystem, new()
    {
        var trigger = Make(name, x, y);
        var dialog = trigger.AddComponent<T>();
        dialog.bc = Box(trigger, 1, 3);
        dialog.bc.isTrigger = true;
        dialog.game = director;
        dialog.textDisplay = textDisplay;
        dialog.text = lines;
        return dialog;
    }

    private static GameObject Make(string name, float x, float y, Transform parent = null)
    {
        var made = new GameObject(name);
        made.transform.position = new Vector3(x, y, 0);
        // Position is set before the parent, and setting the parent keeps the world position, so x
        // and y are world coordinates.
        made.transform.parent = parent;
        return made;
    }

    private static BoxCollider2D Box(GameObject target, float width, float height)
    {
        var box = target.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        return box;
    }

    private static void Solid(GameObject ground, float width, float height)
    {
        ground.layer = 3;
        Box(ground, width, height);
    }

    private static void AddButton(string name, Transform parent, Action onClick)
    {
        Make(name, 0, 0, parent).AddComponent<Button>().onClick.AddListener(onClick);
    }
}
