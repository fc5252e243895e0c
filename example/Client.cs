//UNITY'S PART FOR ONE CLIENT, IN ITS OWN LOAD CONTEXT: THE SCENES AND PREFABS, BUILT IN CODE WITH BLANK PLACEHOLDER
//ART NAMED AFTER ITS ROLE, AND THE COMMANDS
using System.Reflection;
using Photon.Pun;
using PhotonServer;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// One instance per client. Host builds each in its own load context, so the stubbed engine's
/// statics (scenes, roots, Time, Input, PhotonNetwork) belong to that client alone, while every
/// client shares the Server object Host passes in.
/// </summary>
public class Client
{
    /// <summary>
    /// Layer of the ground. The players' ground mask is 1 &lt;&lt; 8 = 256, and OverlapCircle
    /// accepts a box only if its layer's bit is in the mask, so only objects given this layer count
    /// as ground.
    /// </summary>
    const int GroundLayer = 8;
    /// <summary>
    /// Collects Debug output and show listings between commands; Do returns it and empties it after
    /// each command.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    readonly Sprite[] skins = { Art("Skin0"), Art("Skin1"), Art("Skin2") };
    /// <summary>
    /// Built while the Client is constructed, before any scene loads, so SceneManager.loading is
    /// false and it never joins the scene roots: a template that show never lists and
    /// GameObject.Find never sees.
    /// </summary>
    readonly GameObject listItem = Make("PlayerListItem", ui: true);
    readonly GameObject[] players, pickups;

    /// <summary>
    /// The data path, server and seed are set before the first scene is built. The constructor
    /// registers the scene builders that LoadScene(0) needs, and Debug.log is redirected before
    /// that load so exceptions from the first scene's scripts land in output.
    /// </summary>
    public static Func<string, string> Open(Server server, string folder, int seed)
    {
        Directory.CreateDirectory(folder);
        Application.persistentDataPath = folder;
        PhotonNetwork.server = server;
        // Host passes its client count as the seed (0, then 1, and so on), so each client's
        // Random.Range sequence repeats from run to run.
        Random.InitState(seed);
        Client client = new Client();
        Debug.log = client.output;
        SceneManager.LoadScene(0);
        return client.Do;
    }

    //THE PREFABS, REGISTERED IF PHOTONNETWORK.INSTANTIATE NAMES THEM
    Client()
    {
        typeof(PlayerListItem).GetField("text", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(listItem.AddComponent<PlayerListItem>(), listItem.AddComponent<TMP_Text>());
        // The camera and everything under it are built outside a scene load, so they stay out of
        // the roots. A player copy keeps cam pointing at this same object, because Instantiate
        // only remaps references to objects inside the copied hierarchy.
        GameObject camera = Make("Camera");
        camera.AddComponent<Camera>();
        CameraScript view = camera.AddComponent<CameraScript>();
        view.dampper = 0.3f;
        view.material = new Material { name = "WinFade" };
        view.img = Ui<Image>("WinImage", camera.transform);
        view.img.enabled = false;
        GameObject background = Make("Background", camera.transform);
        // Width 4 gives the background sprite bounds of 4 by 1; the other sprites from Art are 1
        // by 1.
        background.AddComponent<SpriteRenderer>().sprite = Art("Background", 4);
        background.AddComponent<Parallax>().parallaxEffect = 0.5f;
        GameObject effect = Make("HitEffect");
        // Gun pickups carry Bullet (damage 25, speed 20, 5 ammo) and cannon pickups carry Simp
        // Cannon (damage 50, speed 15, 2 ammo); both projectiles share one HitEffect object.
        pickups = new[] { Pickup("GunPickup", Projectile("Bullet", 25, 20, effect), "Gun", 5), Pickup("CannonPickup", Projectile("Simp Cannon", 50, 15, effect), "Cannon", 2) };
        // One prefab per skin, named Player0 to Player2; the index picks both the name and the
        // sprite.
        players = skins.Select((skin, i) => Player(i, camera)).ToArray();
        // List order is the build index: 0 FirstScene, 1 MenuScene, 2 GameScene. Each builder runs
        // inside LoadScene while loading is set, so the objects it makes become roots.
        SceneManager.scenes.AddRange(new (string, Action)[] { ("FirstScene", () => Make("StartScene").AddComponent<StartSceneScript>()), ("MenuScene", MenuScene), ("GameScene", GameScene) });
    }

    static Sprite Art(string name, float width = 1) => new Sprite { name = name, bounds = new Bounds { size = new Vector3(width, 1) } };

    /// <summary>
    /// The parent is set before the position so that x and y are local to it. During a scene load
    /// the new object first lands in the roots, and the parent setter then moves it into the
    /// parent's children.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, bool ui = false)
    {
        GameObject o = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null)
        {
            o.transform.parent = parent;
        }
        o.transform.localPosition = new Vector3(x, y);
        return o;
    }

    static T Ui<T>(string name, Transform parent) where T : Component, new() => Make(name, parent, ui: true).AddComponent<T>();

    /// <summary>
    /// The assignment's value is the prefab itself; a later prefab with the same name replaces it
    /// in the table.
    /// </summary>
    static GameObject Register(GameObject prefab) => PhotonNetwork.prefabs[prefab.name] = prefab;

    static GameObject Projectile(string name, int damage, float speed, GameObject effect)
    {
        GameObject p = Make(name);
        // Kinematic keeps Physics2D.Step from applying gravity or landing, so only its own
        // velocity moves it; as a trigger, its overlaps arrive as OnTriggerEnter2D.
        p.AddComponent<Rigidbody2D>().isKinematic = true;
        BoxCollider2D box = p.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(0.2f, 0.2f);
        Projectile projectile = p.AddComponent<Projectile>();
        projectile.damage = damage;
        projectile.speed = speed;
        projectile.effect = effect;
        return p;
    }

    static GameObject Pickup(string name, GameObject projectile, string sprite, int ammo)
    {
        GameObject p = Register(Make(name));
        // The PhotonView lets PhotonNetwork.Make stamp the view ID, owner and IsMine on each
        // networked copy.
        p.AddComponent<PhotonView>();
        p.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        SetWeapon weapon = p.AddComponent<SetWeapon>();
        weapon.projectile = projectile;
        weapon.ammo = ammo;
        weapon.gunGraphic = Art(sprite);
        return p;
    }

    GameObject Player(int skin, GameObject camera)
    {
        GameObject p = Register(Make("Player" + skin));
        p.tag = "Player";
        p.AddComponent<PhotonView>();
        p.AddComponent<Rigidbody2D>();
        // Default 1 by 1 box; with the feet 0.5 below the centre, they sit on the box's bottom
        // edge.
        p.AddComponent<BoxCollider2D>();
        PlayerMovement movement = p.AddComponent<PlayerMovement>();
        PlayerStats stats = p.AddComponent<PlayerStats>();
        GameObject graphics = Make("Graphics", p.transform);
        graphics.AddComponent<Animator>();
        stats.playerGraphics = graphics.AddComponent<SpriteRenderer>();
        stats.playerGraphics.sprite = skins[skin];
        stats.dissolveMaterial = new Material { name = "Dissolve" };
        GameObject weapon = Make("Weapon", graphics.transform, 0.9f, 0.3f);
        movement.Weaponsprite = weapon.AddComponent<SpriteRenderer>();
        movement.weapon_Transform = movement.weaponGraphic = weapon.transform;
        movement.PlayerGraphics = graphics.transform;
        movement.feetPos = Make("Feet", p.transform, 0, -0.5f).transform;
        movement.NickNameUI = Make("NickName", p.transform, 0, 1, true).AddComponent<Canvas>();
        Ui<Text>("Text", movement.NickNameUI.transform);
        movement.cam = camera;
        movement.isAlive = true;
        // Example: a player resting on the ground has its centre at y 0.5 and its feet at y 0. The
        // 0.1 radius becomes a 0.2 square, and against the ground box (centre y -0.5, height 1)
        // the gap of 0.5 is under (1 + 0.2) / 2 = 0.6, so the feet count as grounded.
        movement.checkRadius = 0.1f;
        movement.jumpTimeCounter = 0.3f;
        movement.groundLayer = new LayerMask { value = 1 << GroundLayer };
        return p;
    }

    /// <summary>
    /// The launcher canvas starts shown, while the menu canvas starts hidden and its start button
    /// inactive.
    /// </summary>
    void MenuScene()
    {
        Launcher launcher = Make("Launcher").AddComponent<Launcher>();
        launcher.launcher = Ui<Canvas>("LauncherCanvas", null);
        launcher.username = Ui<InputField>("username", launcher.launcher.transform);
        launcher.createInput = Ui<InputField>("createInput", launcher.launcher.transform);
        launcher.joinInput = Ui<InputField>("joinInput", launcher.launcher.transform);
        launcher.PlayerSkin = Ui<Image>("PlayerSkin", launcher.launcher.transform);
        launcher.PlayerSkin.sprite = skins[0];
        launcher.sprites = skins;
        launcher.menu = Ui<Canvas>("MenuCanvas", null);
        launcher.menu.enabled = false;
        launcher.RoomName = Ui<Text>("RoomName", launcher.menu.transform);
        launcher.playerListItemContent = Make("Content", launcher.menu.transform, ui: true).transform;
        launcher.playerListItemPrefab = listItem;
        launcher.button = Make("StartButton", launcher.menu.transform, ui: true);
        launcher.button.SetActive(false);
    }

    void GameScene()
    {
        SpawnPlayers spawn = Make("SpawnPlayers").AddComponent<SpawnPlayers>();
        spawn.player = players;
        spawn.pos = new List<Transform> { Make("Spawn0", spawn.transform, -4, 1).transform, Make("Spawn1", spawn.transform, 4, 1).transform };
        SpawnItems items = Make("SpawnItems").AddComponent<SpawnItems>();
        items.items = pickups;
        // Pickup boxes are 0.5 tall, so at y 0.25 their bottom rests on the ground's top at 0;
        // they have no Rigidbody2D, so Physics2D.Step never moves them.
        items.pos = new[] { Make("Item0", items.transform, -2, 0.25f).transform, Make("Item1", items.transform, 2, 0.25f).transform };
        Transform canvas = Ui<Canvas>("Canvas", null).transform;
        Slider slider = Ui<Slider>("HealthBar", canvas);
        slider.gameObject.AddComponent<HealthBar>().slider = slider;
        UIWeapon weapon = Ui<UIWeapon>("UIWeapon", canvas);
        weapon.ammo = Ui<Text>("Ammo", weapon.transform);
        weapon.weaponName = Ui<Text>("WeaponName", weapon.transform);
        weapon.weaponUI = Ui<Image>("WeaponImage", weapon.transform);
        // A default Color has alpha 0, so the weapon image starts invisible and show prints alpha
        // 0.
        weapon.weaponUI.color = new Color();
        Text dead = Ui<Text>("DeadText", canvas);
        dead.text = "YOU DIED";
        dead.enabled = false;
        MenuScript menu = Ui<MenuScript>("MenuScript", canvas);
        menu.menu = Make("Menu", menu.transform, ui: true);
        menu.menu.SetActive(false);
        // A centre at y -0.5 with height 1 puts the ground's top at y 0, spanning x -10 to 10.
        GameObject ground = Make("Ground", null, 0, -0.5f);
        ground.layer = GroundLayer;
        ground.AddComponent<BoxCollider2D>().size = new Vector2(20, 1);
        GameObject platform = Make("FallingPlatform", null, 7, 3);
        // As built, the platform's Rigidbody2D is not kinematic, so Physics2D.Step pulls it down
        // each frame for as long as that holds.
        platform.AddComponent<Rigidbody2D>();
        platform.AddComponent<BoxCollider2D>().size = new Vector2(3, 0.5f);
        platform.AddComponent<FallingPlatform>();
    }

    string Do(string command)
    {
        // After Application.Quit, every command returns empty text without running.
        if (Application.hasQuit)
        {
            return "";
        }
        // At most three parts, so type keeps the spaces in its text: "type joinInput room one"
        // sets that field to "room one".
        string[] words = command.Split(' ', 3);
        try
        {
            switch (words[0])
            {
                case "step":
                    // Server messages are handled before the frame's scripts run, so callbacks and
                    // copies queued by other clients take effect in this same step.
                    PhotonNetwork.Service();
                    Engine.Frame();
                    break;
                case "click":
                    // The first behaviour on an active object whose type has a public method of
                    // that name picks the object. The message then goes to every behaviour on that
                    // object through Engine.Send, which finds methods of any visibility. With no
                    // match, First throws, and the catch turns that into a can't line.
                    Object.FindObjectsOfType<MonoBehaviour>().First(b => b.GetType().GetMethod(words[1]) != null).gameObject.SendMessage(words[1]);
                    break;
                case "type":
                    GameObject.Find(words[1]).GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
                    break;
                // The key name must be a KeyCode member such as Space or Escape; any other name
                // throws and is reported by the catch.
                case "press" or "release":
                    (words[0] == "press" ? (Action<KeyCode>)Input.Press : Input.Release)(Enum.Parse<KeyCode>(words[1]));
                    break;
                case "show":
                    output.WriteLine($"{SceneManager.GetActiveScene().name}, cursor {Cursor.lockState}{(Cursor.visible ? "" : " hidden")}, connected {PhotonNetwork.IsConnected}, in lobby {PhotonNetwork.InLobby}");
                    SceneManager.roots.ForEach(t => Show(t, 1));
                    break;
            }
        }
        catch (Exception e)
        {
            output.WriteLine($"can't {command}: {e.Message}");
        }
        // Checked after the command, so the step in which a script quits reports "quits" once, and
        // later calls stop at the first check.
        if (Application.hasQuit)
        {
            output.WriteLine("quits");
        }
        string text = output.ToString();
        // Emptied so the next command returns only its own output.
        output.GetStringBuilder().Clear();
        return text;
    }

    //EACH ACTIVE OBJECT WITH ITS POSITION AND WHAT IT SHOWS
    void Show(Transform t, int depth)
    {
        // An inactive object hides its whole subtree.
        if (t.gameObject.activeSelf)
        {
            Vector3 p = t.position;
            // Roots get two spaces of indent and each level adds two more. The 0.## format prints
            // 1.5 as 1.5, 2 as 2 and 0.333 as 0.33.
            output.WriteLine($"{new string(' ', 2 * depth)}{t.gameObject.name} ({p.x:0.##}, {p.y:0.##}){string.Concat(t.gameObject.GetComponents<Component>().Select(What))}");
            t.children.ForEach(child => Show(child, depth + 1));
        }
    }

    /// <summary>
    /// The first matching arm wins. A RectTransform prints only when its x scale is not 1, an
    /// Animator only after SetBool has made its table, and other components add nothing.
    /// </summary>
    static string What(Component c) => c switch
    {
        RectTransform r when r.localScale.x != 1 => $" scale {r.localScale.x}",
        Text t => $" \"{t.text}\"{Hidden(t)}",
        TMP_Text t => $" \"{t.text}\"",
        InputField f => $" [{f.text}]",
        Image i => $" image {i.sprite?.name} alpha {i.color.a}{Fade(i.material)}{Hidden(i)}",
        Slider s => $" health {s.value}/{s.maxValue}",
        SpriteRenderer r => $" sprite {r.sprite?.name}{Fade(r.material)}",
        Animator a when a.bools != null => string.Concat(a.bools.Select(b => $" {b.Key} {b.Value}")),
        Canvas v => " canvas" + Hidden(v),
        _ => ""
    };

    static string Hidden(Behaviour b) => b.enabled ? "" : " (hidden)";

    /// <summary>
    /// A null material prints nothing; a material whose _Fade was never set prints 0, since
    /// GetFloat gives 0 for missing names.
    /// </summary>
    static string Fade(Material m) => m == null ? "" : $" _Fade {m.GetFloat("_Fade"):0.##}";
}
