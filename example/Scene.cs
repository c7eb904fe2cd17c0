// The host's part, not the game: builds in code the scene that Unity would load, with every
// serialized field the scripts read and the buttons wired as the scene wires them.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the objects Host drives. Build fills every field, and a new Scene has none set.
/// </summary>
public class Scene
{
    public GameManager gameManager;
    public UIManager ui;
    public LevelGenerator level;
    public PlayerController player;
    public LineSpawner lineSpawner;
    public Camera camera;

    /// <summary>
    /// A null parent leaves the object at the root.
    /// </summary>
    static GameObject Node(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    // A hidden panel's graphics are off and transparent.
    static T Show<T>(T graphic, bool shown) where T : Graphic
    {
        // Alpha follows the flag, so a colour tween starting from the current colour begins from
        // transparent on a hidden graphic.
        graphic.enabled = shown;
        graphic.color = new Color(1, 1, 1, shown ? 1 : 0);
        return graphic;
    }

    static Text Label(string name, Transform parent, bool shown)
    {
        return Show(Node(name, parent).AddComponent<Text>(), shown);
    }

    static Image Picture(string name, Transform parent, bool shown)
    {
        return Show(Node(name, parent).AddComponent<Image>(), shown);
    }

    /// <summary>
    /// Gives the selectable an Image as its target graphic. A hidden control is neither
    /// interactable nor enabled. When label is true, a child Text named "label" is added.
    /// </summary>
    static T Control<T>(T s, bool shown, bool label) where T : Selectable
    {
        s.image = Show(s.gameObject.AddComponent<Image>(), shown);
        s.interactable = s.enabled = shown;
        if (label) Label("label", s.transform, shown);
        return s;
    }

    /// <summary>
    /// With a null onClick the button has no listener, as for btn_noAds, btn_rate and btn_submit.
    /// </summary>
    static Button Btn(string name, Transform parent, bool shown, Action onClick)
    {
        Button b = Control(Node(name, parent).AddComponent<Button>(), shown, true);
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>
    /// With onTap, the whole panel becomes a button over its own background image. The restart and
    /// game-end panels use this to close on a tap.
    /// </summary>
    static GameObject Panel(string name, Transform parent, bool shown, Action onTap = null)
    {
        GameObject pnl = Node(name, parent);
        Image bg = Show(pnl.AddComponent<Image>(), shown);
        if (onTap == null) return pnl;
        Button tap = pnl.AddComponent<Button>();
        tap.image = bg;
        tap.interactable = tap.enabled = shown;
        tap.onClick.AddListener(onTap);
        return pnl;
    }

    /// <summary>
    /// TextMesh objects sit at the root. Host.Show reads successRate's activeSelf to print it or
    /// "hidden".
    /// </summary>
    static TextMesh Mesh(string name, bool active)
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        return go.AddComponent<TextMesh>();
    }

    /// <summary>
    /// The renderer, body and collider are the components that PlayerController, CustomMotion and
    /// Glass fetch.
    /// </summary>
    static GameObject Obstacle(string name, Transform parent)
    {
        GameObject go = Node(name, parent);
        go.AddComponent<MeshRenderer>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<Collider>();
        return go;
    }

    /// <summary>
    /// References are wired before any frame runs. The Host constructor then runs the first frame,
    /// in which GameManager.Start reads levelGenerator.playerController, assigned further down.
    /// </summary>
    public static Scene Build()
    {
        // A new process: nothing of an earlier scene is left.
        PlayerLoop.Reset();
        // These flags are static, so they outlive any scene and are cleared here.
        GameManager.isRunning = GameManager.isContinueUsed = false;

        Scene s = new Scene();
        s.gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        UIManager ui = s.ui = new GameObject("UIManager").AddComponent<UIManager>();
        LevelGenerator level = s.level = new GameObject("LevelGenerator").AddComponent<LevelGenerator>();
        s.gameManager.uiManager = ui;
        s.gameManager.levelGenerator = level;

        GameObject cam = new GameObject("Main Camera");
        cam.transform.position = new Vector3(0, 0, -10);
        s.camera = cam.AddComponent<Camera>();
        // Height is 2 × 9 = 18 units; with aspect 10/18 the width is 18 × 10 / 18 = 10 units.
        s.camera.orthographicSize = 9f;
        s.camera.aspect = 10f / 18f;
        s.gameManager.cameraController = cam.AddComponent<CameraController>();
        s.gameManager.cameraController.mainCam = s.camera;

        ui.Music = new GameObject("Music");
        ui.Music.AddComponent<AudioSource>();
        // Index 0 is the "on" sprite, and the icon starts with it.
        ui.MusicIcon = new[] { new Sprite("music_on"), new Sprite("music_off") };

        Transform canvas = new GameObject("Canvas").transform;
        // Each container exists before any of its fields is assigned below.
        ui.panels = new UIManager.Panels();
        ui.btns = new UIManager.Buttons();
        ui.imgs = new UIManager.Images();
        ui.txts = new UIManager.Texts();
        ui.inps = new UIManager.InputFields();
        ui.slds = new UIManager.Sliders();

        Transform inGame = (ui.panels.pnl_inGame = Panel("pnl_inGame", canvas, true)).transform;
        Transform bar = Node("bar", inGame).transform;
        ui.imgs.img_bar = Picture("img_bar", bar, true);
        ui.imgs.img_bar.fillAmount = 0;
        ui.txts.txt_lvlStart = Label("txt_lvlStart", bar, true);
        ui.txts.txt_lvlEnd = Label("txt_lvlEnd", bar, true);
        ui.txts.txt_csvCode = Label("txt_csvCode", inGame, true);
        ui.imgs.img_flash = Picture("img_flash", canvas, false);
        // Color.white has alpha 1, so the flash is disabled but opaque, overriding the
        // transparency Picture gave it.
        ui.imgs.img_flash.color = Color.white;

        Transform menu = (ui.panels.pnl_menu = Panel("pnl_menu", canvas, false)).transform;
        Transform menuButtons = Node("menuButtons", menu).transform;
        // The music icon is the music button's first child, as UIManager.OnMusic reads it.
        Button music = Control(Node("btn_music", menuButtons).AddComponent<Button>(), false, false);
        music.onClick.AddListener(ui.OnMusic);
        // The icon is created before the label, so it is child 0. Host.Show reaches it through
        // btn_noAds' parent, whose first child is btn_music.
        Picture("icon_music", music.transform, false).sprite = ui.MusicIcon[0];
        Label("label", music.transform, false);
        ui.btns.btn_noAds = Btn("btn_noAds", menuButtons, false, null);
        Btn("btn_settings", menuButtons, false, ui.openSettingsPanel);
        ui.handAnimation = Node("handAnimation", menu).gameObject;
        ui.handAnimation.SetActive(false);
        ui.buildButton = (ui.btns.btn_buildMode = Btn("btn_buildMode", menu, false, level.OnLevelButtonClick)).gameObject;
        // Resets without a continue: isContinueUsed becomes false and the bar restarts from 0.
        ui.restartButton = Btn("btn_restart", menu, false, () => s.gameManager.resetGame(false)).gameObject;
        ui.fpsIndicator = Label("txt_fps", menu, false).gameObject;
        // These start inactive whatever their shown flag.
        ui.buildButton.SetActive(false);
        ui.restartButton.SetActive(false);
        ui.fpsIndicator.SetActive(false);

        Transform settings = (ui.panels.pnl_settings = Panel("pnl_settings", canvas, false)).transform;
        Slider vibration = ui.slds.sld_vibration = Control(Node("sld_vibration", settings).AddComponent<Slider>(), false, true);
        // The listener ignores the new value and passes the slider itself.
        vibration.onValueChanged.AddListener(v => ui.toggleVibration(vibration));
        ui.imgs.img_vibrationLine = Picture("img_vibrationLine", settings, false);
        ui.imgs.img_vibrationLine.gameObject.SetActive(false);
        Btn("btn_vibration", settings, false, ui.toggleVibrationWithButton);
        ui.btns.btn_restorePurchase = Btn("btn_restorePurchase", settings, false, null);
        Btn("btn_rateUs", settings, false, ui.openRatePanel);
        Btn("btn_closeSettings", settings, false, ui.closeSettingsPanel);

        Transform cont = (ui.panels.pnl_continue = Panel("pnl_continue", canvas, false)).transform;
        ui.txts.txt_continueStage = Label("txt_continueStage", cont, false);
        ui.txts.txt_continueQ = Label("txt_continueQ", cont, false);
        ui.txts.txt_timer = Label("txt_timer", cont, false);
        ui.imgs.img_continueCountDownBar = Picture("img_continueCountDownBar", cont, false);
        // true continues from the lost row; false declines.
        ui.btns.btn_continue = Btn("btn_continue", cont, false, () => ui.closeContinuePanel(true));
        ui.btns.btn_noThanks = Btn("btn_noThanks", cont, false, () => ui.closeContinuePanel(false));

        // A tap anywhere on the restart panel calls closeRestartPanel. The game-end panel does the
        // same with closeEndGamePanel.
        Transform restart = (ui.panels.pnl_restart = Panel("pnl_restart", canvas, false, ui.closeRestartPanel)).transform;
        ui.txts.txt_restartStage = Label("txt_restartStage", restart, false);
        ui.txts.txt_tapToRestart = Label("txt_tapToRestart", restart, false);
        ui.panels.pnl_gameEnd = Panel("pnl_gameEnd", canvas, false, ui.closeEndGamePanel);

        Transform rate = (ui.panels.pnl_rate = Panel("pnl_rate", canvas, false)).transform;
        ui.txts.txt_rate = Label("txt_rate", rate, false);
        ui.txts.txt_review = Label("txt_review", rate, false);
        ui.btns.btn_rate = Btn("btn_rate", rate, false, null);
        ui.btns.btn_submit = Btn("btn_submit", rate, false, null);
        ui.inps.inp_review = Control(Node("inp_review", rate).AddComponent<InputField>(), false, false);
        ui.inps.inp_review.placeholder = Label("placeholder", ui.inps.inp_review.transform, false);
        // Five star buttons: stars 1 to 3 give isReview true, and stars 4 and 5 give false.
        for (int star = 1; star <= 5; star++)
        {
            // Three stars or fewer ask what to make better; more ask for a rating in the store.
            bool isReview = star <= 3;
            // isReview is declared inside the loop, so each lambda captures its own value rather
            // than the last one.
            Btn("btn_star" + star, rate, false, () => ui.SwapRatePopupObjects(isReview));
        }
        Btn("btn_closeRate", rate, false, ui.closeRatePanel);
        // A plain node with no Image, so Host.Open cannot test it.
        ui.panels.pnl_touch = Node("pnl_touch", canvas);

        ui.txts.txt_welcome = Mesh("txt_welcome", true);
        ui.txts.swipeText = Mesh("swipeText", true);
        ui.txts.line25 = Mesh("line25", false);
        ui.txts.line50 = Mesh("line50", false);
        ui.txts.line75 = Mesh("line75", false);
        ui.txts.bestLine = Mesh("bestLine", false);
        ui.txts.successRate = Mesh("successRate", false);

        // The player sits at the root at z 3.5 with its own material, whose colour ColorSwap
        // changes.
        GameObject player = Obstacle("Player", null);
        player.transform.position = new Vector3(0, 0, 3.5f);
        player.GetComponent<MeshRenderer>().material = new Material("player");
        s.player = level.playerController = player.AddComponent<PlayerController>();
        // PlayerController.OnTriggerEnter compares against exactly this object.
        level.finishLine = Obstacle("FinishLine", null);

        // Prefabs are assets, not in the scene: they sit under an inactive root.
        Transform prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        // Seventeen prefab slots, each paired by index with a fractured counterpart.
        // Glass.glassType indexes the fractured array.
        level.obstacles = new GameObject[17];
        level.fracturedObstacles = new GameObject[17];
        for (int i = 0; i < 17; i++)
        {
            level.obstacles[i] = Obstacle("obstacle" + i, prefabs);
            level.obstacles[i].AddComponent<VisibilityTracker>();
            level.fracturedObstacles[i] = Obstacle("fractured" + i, prefabs);
        }
        level.obstacles[5].AddComponent<Hole>();
        // Only prefab 14 carries ColorSwap, the component Host's laser command looks for. Only
        // prefab 5 carries Hole.
        level.obstacles[14].AddComponent<ColorSwap>();
        // ColorSwap.color indexes these six materials.
        level.materials = new Material[6];
        for (int i = 0; i < 6; i++)
            level.materials[i] = new Material("material" + i);
        level.floorMaterial = new Material("floor");
        level.holeMaterial = new Material("hole");
        // CustomMotion.setBoomerangOrFriction indexes these three by its friction value, 0 to 2.
        level.physMats = new[] { new PhysicMaterial("smooth"), new PhysicMaterial("normal"), new PhysicMaterial("rough") };
        level.laserActive = level.wallActive = level.holeActive = true;

        s.lineSpawner = new GameObject("LineSpawner").AddComponent<LineSpawner>();
        s.lineSpawner.levelGenerator = level;
        // Its Collider2D is what Host's "trigger Creator" hands to the line spawner.
        GameObject creator = new GameObject("Creator") { tag = "Creator" };
        creator.AddComponent<Collider2D>();
        return s;
    }
}
