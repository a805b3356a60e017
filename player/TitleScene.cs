/*
 * Builds in code the objects the title screen needs and wires the private fields of its components
 * by name through Engine.SetField. Build resets the engine, registers two inactive prefab objects,
 * and puts the manager components on one inactive Managers object. It then creates an inactive
 * Title object, and Child places its children at fixed local positions. WireTitle and Path both
 * rely on Child, which parents to title, so they must run after title is assigned. Activation
 * comes last, once every field is set.
 */
using System;
using NCMB;
using UnityEngine;

// Builds the title scene in code, as the scene file would: the managers object, the title object
// with every serialized field of Scene_Title wired to an object of its own, and the prefabs.
public class TitleScene
{
    public GameObject managers;
    public GameObject title;
    public SceneManager sceneManager;
    public DM dm;
    public Scene_Help help;
    public AudioManager audio;
    public CharacterManager character;
    public NiftyNetwork network;
    public OnlineAccessDialog accessDialog;
    public Scene_Title sceneTitle;
    public TextMesh textHighestArea;
    public TextMesh textHavePoint;
    public GameObject[] animButton;
    public GameObject logo;
    public GameObject racket;
    public GameObject schoolSeriesButton;
    public tk2dSpriteController schoolSeriesCheck;
    public tk2dSprite miniGameIcon;
    public tk2dSprite gachaIcon;
    public tk2dButtonController recommendAppIcon;
    public tk2dSpriteController recommendAppText;

    // Starts afresh, builds the scene, and activates the managers, then the title.
    public static TitleScene Build()
    {
        Engine.Reset();
        TitleScene scene = new TitleScene();

        // Prefab sources stay inactive; the RoginBonus component is what lets Look detect an open
        // login bonus through FindObjectOfType.
        GameObject roginBonus = Inactive("RoginBonusDialog");
        roginBonus.AddComponent<RoginBonus>();
        Engine.RegisterPrefab(roginBonus);
        Engine.RegisterPrefab(Inactive("2018NewYearDialog"));

        // All managers share one object, so they become active together when it is activated.
        scene.managers = Inactive("Managers");
        scene.sceneManager = scene.managers.AddComponent<SceneManager>();
        scene.dm = scene.managers.AddComponent<DM>();
        scene.help = scene.managers.AddComponent<Scene_Help>();
        scene.audio = scene.managers.AddComponent<AudioManager>();
        scene.character = scene.managers.AddComponent<CharacterManager>();
        scene.network = scene.managers.AddComponent<NiftyNetwork>();
        NCMBSettings settings = scene.managers.AddComponent<NCMBSettings>();
        scene.accessDialog = scene.managers.AddComponent<OnlineAccessDialog>();
        // The private fields of NiftyNetwork are set by name, so these strings must match its
        // field names exactly.
        Engine.SetField(scene.network, "ncmbSettings", settings);
        Engine.SetField(scene.network, "accessDialog", scene.accessDialog);

        scene.title = Inactive("Title");
        // One slot per SceneType value; only TITLE is filled, and the others stay null.
        GameObject[] sceneObj = new GameObject[Enum.GetValues(typeof(SceneManager.SceneType)).Length];
        sceneObj[(int)SceneManager.SceneType.TITLE] = scene.title;
        Engine.SetField(scene.sceneManager, "sceneObj", sceneObj);
        // Scene_Title is added before WireTitle so that sceneTitle is set when WireTitle writes
        // its fields.
        scene.sceneTitle = scene.title.AddComponent<Scene_Title>();
        scene.WireTitle(scene.title.AddComponent<SoundManager>());

        // The managers are activated before the title, and both only after every field above is
        // wired.
        scene.managers.SetActive(true);
        scene.title.SetActive(true);
        return scene;
    }

    /// <summary>
    /// Creates each serialized object of Scene_Title as a child of title and hands it over through
    /// SetField, so the names passed to SetField must match the field names of Scene_Title.
    /// </summary>
    private void WireTitle(SoundManager soundManager)
    {
        textHighestArea = Child("TextHighestArea", 150, 420, -1).AddComponent<TextMesh>();
        textHavePoint = Child("TextHavePoint", 150, 380, -1).AddComponent<TextMesh>();
        // Four menu buttons, 100 units apart on y from -120 down to -420; Look prints them in this
        // order.
        animButton = new[]
        {
            Child("SingleButton", 0, -120, -1), Child("MultiButton", 0, -220, -1),
            Child("ChallengeButton", 0, -320, -1), Child("EventButton", 0, -420, -1)
        };
        logo = Child("Logo", 0, 520, -5);
        racket = Child("Racket", -500, -500, -0.5f);
        schoolSeriesButton = Child("SchoolSeriesButton", -150, -560, -1);
        schoolSeriesCheck = Child("SchoolSeriesCheck", -110, -520, -2).AddComponent<tk2dSpriteController>();
        miniGameIcon = Child("MiniGameIcon", 120, -560, -2).AddComponent<tk2dSprite>();
        gachaIcon = Child("GachaIcon", 40, -560, -2).AddComponent<tk2dSprite>();
        recommendAppIcon = Child("RecommendAppIcon", 150, -560, -1).AddComponent<tk2dButtonController>();
        recommendAppText = Child("RecommendAppText", 150, -480, -1).AddComponent<tk2dSpriteController>();

        Engine.SetField(sceneTitle, "soundManager", soundManager);
        Engine.SetField(sceneTitle, "textHighestArea", textHighestArea);
        Engine.SetField(sceneTitle, "textHavePoint", textHavePoint);
        Engine.SetField(sceneTitle, "animButton", animButton);
        Engine.SetField(sceneTitle, "charaAnchor", Child("CharaAnchor", 120, -240, -10).transform);
        Engine.SetField(sceneTitle, "logoObj", logo);
        Engine.SetField(sceneTitle, "logoMovePos", Child("LogoMovePos", 0, 260, -5).transform);
        Engine.SetField(sceneTitle, "racketObj", racket);
        Engine.SetField(sceneTitle, "racketMovePos", Child("RacketMovePos", -150, -40, -0.5f).transform);
        Engine.SetField(sceneTitle, "ballObj", Child("Ball", 555, -100, -1));
        // Two iTweenPath children: BallPath0 runs from (555,-100,0) to the origin and BallPath1
        // from the origin to (-555,300,0).
        Engine.SetField(sceneTitle, "ballMovePath", new[] { Path("BallPath0", new Vector3(555, -100, 0), new Vector3(0, 0, 0)), Path("BallPath1", new Vector3(0, 0, 0), new Vector3(-555, 300, 0)) });
        Engine.SetField(sceneTitle, "schoolSeriesButton", schoolSeriesButton);
        Engine.SetField(sceneTitle, "schoolSeriesCheck", schoolSeriesCheck);
        Engine.SetField(sceneTitle, "miniGameIcon", miniGameIcon);
        Engine.SetField(sceneTitle, "gachaIcon", gachaIcon);
        Engine.SetField(sceneTitle, "recommendAppIcon", recommendAppIcon);
        Engine.SetField(sceneTitle, "recommendAppText", recommendAppText);
    }

    /// <summary>
    /// Sets pathName to the object's own name and appends the nodes in the order given.
    /// </summary>
    private iTweenPath Path(string name, params Vector3[] nodes)
    {
        iTweenPath path = Child(name, 0, 0, 0).AddComponent<iTweenPath>();
        path.pathName = name;
        path.nodes.AddRange(nodes);
        return path;
    }

    /// <summary>
    /// Needs title to be set, because it parents the new object to title.transform, so x, y and z
    /// are offsets from the title.
    /// </summary>
    private GameObject Child(string name, float x, float y, float z)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = title.transform;
        child.transform.localPosition = new Vector3(x, y, z);
        return child;
    }

    /// <summary>
    /// The object is deactivated as soon as it is created, so it stays inactive until
    /// SetActive(true) is called.
    /// </summary>
    private static GameObject Inactive(string name)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject;
    }
}
