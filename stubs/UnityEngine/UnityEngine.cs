//PLAIN STAND-IN FOR THE UNITY ENGINE, NOT UNITY'S CODE: WHAT THE SCRIPTS CALL, AND THE HOST'S FRAME
using System.Collections;
using System.Reflection;
using Numerics = System.Numerics;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    //FALSE FOR NULL AND FOR DESTROYED OBJECTS
    public static implicit operator bool(Object o) => o != null && !o.destroyed;

    public static GameObject Instantiate(GameObject original, Transform parent) => Instantiate(original, original.transform.localPosition, original.transform.localRotation, parent);

    //COPY THE HIERARCHY, FIELDS INTO IT POINT AT THE COPIES; WAKE AN ACTIVE COPY
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
        GameObject copy = original.Copy(copies);
        copies.Values.OfType<Component>().ToList().ForEach(c => c.Remap(copies));
        copy.transform.parent = parent;
        copy.transform.localPosition = position;
        copy.transform.localRotation = rotation;
        Engine.Message(copy, true);
        return copy;
    }

    //TAKES EFFECT AT THE END OF THE FRAME
    public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);

    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

    public static T[] FindObjectsOfType<T>() where T : Object => Engine.Active().SelectMany(g => g.components).OfType<T>().ToArray();
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    public Transform transform;
    internal List<Component> components = new List<Component>();

    //RECTTRANSFORM FOR UI; IN THE SCENE BEING BUILT, ELSE A PREFAB
    public GameObject(string name, params Type[] components)
    {
        this.name = name;
        transform = components.Contains(typeof(RectTransform)) ? AddComponent<RectTransform>() : AddComponent<Transform>();
        if (SceneManager.loading)
        {
            SceneManager.roots.Add(transform);
        }
    }

    public bool activeSelf { get; private set; } = true;

    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// No Awake or OnEnable is sent here, unlike Unity, which sends them at once when the object is
    /// active; in this stub, behaviours are woken only through scene loading, Instantiate and
    /// SetActive.
    /// </summary>
    public T AddComponent<T>() where T : Component, new()
    {
        T c = new T { gameObject = this };
        components.Add(c);
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T[] GetComponents<T>() => components.OfType<T>().ToArray();

    public void SetActive(bool value)
    {
        if (value != activeSelf)
        {
            Engine.Message(this, false);
            activeSelf = value;
            Engine.Message(this, true);
        }
    }

    /// <summary>
    /// A name that no behaviour has is silently ignored in this stub; Unity logs an error by
    /// default when a message finds no receiver.
    /// </summary>
    public void SendMessage(string methodName, params object[] args) => GetComponents<MonoBehaviour>().ToList().ForEach(b => Engine.Send(b, methodName, args));

    //ACTIVE OBJECTS ONLY
    public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);

    internal GameObject Copy(Dictionary<Object, Object> copies)
    {
        GameObject copy = (GameObject)MemberwiseClone();
        copies[this] = copy;
        copy.components = components.Select(c => c.Clone(copy, copies)).ToList();
        copy.transform = (Transform)copies[transform];
        copy.transform.children = transform.children.Select(t => t.gameObject.Copy(copies).transform).ToList();
        return copy;
    }

    internal void Kill()
    {
        Engine.Message(this, false);
        (transform.parent == null ? SceneManager.roots : transform.parent.children).Remove(transform);
        Mark();
    }

    void Mark()
    {
        destroyed = true;
        components.ForEach(c => c.destroyed = true);
        transform.children.ForEach(t => t.gameObject.Mark());
    }
}

public class Component : Object
{
    public GameObject gameObject;

    public Transform transform => gameObject.transform;

    public string tag => gameObject.tag;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    public T GetComponentInChildren<T>() => Engine.Tree(transform).SelectMany(g => g.components).OfType<T>().FirstOrDefault();

    public T GetComponentInParent<T>() => transform.GetComponent<T>() ?? (transform.parent == null ? default : transform.parent.GetComponentInParent<T>());

    internal Component Clone(GameObject owner, Dictionary<Object, Object> copies)
    {
        Component copy = (Component)MemberwiseClone();
        copy.gameObject = owner;
        return (Component)(copies[this] = copy);
    }

    internal void Remap(Dictionary<Object, Object> copies)
    {
        foreach (FieldInfo f in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => f.GetValue(this) is Object o && copies.ContainsKey(o)))
        {
            f.SetValue(this, copies[(Object)f.GetValue(this)]);
        }
    }
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started;

    public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

    /// <summary>
    /// In this stub, the routine's first step waits for the next Frame, and every yield, whatever
    /// it yields, waits exactly one frame. Unity runs up to the first yield at once and honours
    /// yield instructions such as WaitForSeconds.
    /// </summary>
    public void StartCoroutine(IEnumerator routine) => Engine.routines.Add((this, routine));
}

public class Transform : Component
{
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;
    //THE HOST WALKS THE CHILDREN
    public List<Transform> children = new List<Transform>();
    internal Transform parentTransform;

    public Transform parent
    {
        get => parentTransform;
        set
        {
            (parentTransform == null ? SceneManager.roots : parentTransform.children).Remove(this);
            (value == null ? SceneManager.roots : value.children).Add(this);
            parentTransform = value;
        }
    }

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation => parent == null ? localRotation : parent.rotation * localRotation;

    public Vector3 right => rotation * new Vector3(1, 0);

    public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation *= Quaternion.Euler(xAngle, yAngle, zAngle);
}

public class RectTransform : Transform { }

//THE HOST'S FRAME, AND THE MESSAGES TO THE SCRIPTS
public static class Engine
{
    internal static List<(MonoBehaviour b, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
    internal static List<(MonoBehaviour b, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
    internal static List<GameObject> doomed = new List<GameObject>();

    public static void Frame()
    {
        Each(null);
        Each("FixedUpdate");
        Physics2D.Step();
        Each("Update");
        routines.RemoveAll(r => !r.b || !Try(r.routine.MoveNext));
        Time.time += Time.deltaTime;
        invokes.Where(i => i.time <= Time.time).ToList().ForEach(i => Send(invokes.Remove(i) && i.b ? i.b : null, i.method));
        doomed.Where(g => g).ToList().ForEach(g => g.Kill());
        doomed.Clear();
        Input.down.Clear();
    }

    //START FOR NEW ONES, THEN THE MESSAGE, TO ENABLED ACTIVE BEHAVIOURS
    static void Each(string message)
    {
        foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b && b.enabled && b.gameObject.activeInHierarchy))
        {
            if (!b.started)
            {
                b.started = true;
                Send(b, "Start");
            }
            Send(b, message);
        }
    }

    //A SCRIPT'S EXCEPTION IS WRITTEN OUT AND THE GAME GOES ON
    static T Try<T>(Func<T> run)
    {
        try
        {
            return run();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return default;
        }
    }

    //TO AN ACTIVE SCENE OBJECT AND ITS ACTIVE CHILDREN: AWAKE (ONCE) AND ONENABLE, OR ONDISABLE
    internal static void Message(GameObject go, bool on)
    {
        if (SceneManager.loading || !go.activeInHierarchy || !SceneManager.roots.Contains(Root(go.transform)))
        {
            return;
        }
        foreach (MonoBehaviour b in Tree(go.transform).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
        {
            Send(on && !b.awoken ? b : null, "Awake");
            b.awoken |= on;
            Send(b.enabled ? b : null, on ? "OnEnable" : "OnDisable");
        }
    }

    //BY NAME, WHATEVER ITS VISIBILITY
    public static void Send(Behaviour b, string message, params object[] args)
    {
        Try(() => b?.GetType().GetMethod(message ?? "", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null));
    }

    static Transform Root(Transform t) => t.parent == null ? t : Root(t.parent);

    internal static IEnumerable<GameObject> Tree(Transform t) => t.gameObject.activeSelf ? t.children.ToList().SelectMany(Tree).Prepend(t.gameObject) : new GameObject[0];

    internal static IEnumerable<GameObject> Active() => SceneManager.roots.ToList().SelectMany(Tree);
}

public static class Physics2D
{
    static List<(BoxCollider2D, BoxCollider2D)> touching = new List<(BoxCollider2D, BoxCollider2D)>();

    //PLAINLY, THE CIRCLE'S SQUARE
    public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
    {
        return Boxes().FirstOrDefault(b => (layerMask & 1 << b.gameObject.layer) != 0 && Overlap(b.transform.position, b.size, point, new Vector2(radius * 2, radius * 2)));
    }

    static IEnumerable<BoxCollider2D> Boxes() => Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.enabled);

    static bool Overlap(Vector3 a, Vector2 sizeA, Vector3 b, Vector2 sizeB) => Math.Abs(a.x - b.x) < (sizeA.x + sizeB.x) / 2 && Math.Abs(a.y - b.y) < (sizeA.y + sizeB.y) / 2;

    static bool Overlap(BoxCollider2D a, BoxCollider2D b) => Overlap(a.transform.position, a.size, b.transform.position, b.size);

    static float Top(BoxCollider2D b) => b.transform.position.y + b.size.y / 2;

    //MOVE, FALL UNLESS KINEMATIC, LAND ON SOLID COLLIDERS; TELL BOTH OF A NEW OVERLAP
    internal static void Step()
    {
        BoxCollider2D[] boxes = Boxes().ToArray();
        foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
        {
            Vector3 from = rb.transform.position;
            rb.velocity.y -= rb.isKinematic ? 0 : 9.81f * Time.deltaTime;
            rb.transform.position = from + (Vector3)(rb.velocity * Time.deltaTime);
            BoxCollider2D own = rb.GetComponent<BoxCollider2D>();
            foreach (BoxCollider2D other in boxes.Where(o => !rb.isKinematic && rb.velocity.y <= 0 && own && own.enabled && !own.isTrigger && o != own && !o.isTrigger && Overlap(own, o) && from.y - own.size.y / 2 >= Top(o) - 0.01f))
            {
                rb.transform.position = new Vector3(rb.transform.position.x, Top(other) + own.size.y / 2, from.z);
                rb.velocity.y = 0;
            }
        }
        // Only Enter messages are sent, for any overlapping pair of enabled boxes, with or without
        // a Rigidbody2D; Unity also sends Stay and Exit, and needs a Rigidbody2D on one side.
        List<(BoxCollider2D, BoxCollider2D)> now = boxes.SelectMany((a, i) => boxes.Skip(i + 1).Where(b => Overlap(a, b)).Select(b => (a, b))).ToList();
        foreach ((BoxCollider2D a, BoxCollider2D b) in now.Except(touching))
        {
            Touch(a, b);
            Touch(b, a);
        }
        touching = now;
    }

    static void Touch(BoxCollider2D a, BoxCollider2D b)
    {
        bool trigger = a.isTrigger || b.isTrigger;
        a.gameObject.SendMessage(trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? b : new Collision2D { collider = b });
    }
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);

    public static Vector2 up => new Vector2(0, 1);

    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);

    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z = 0) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => new Vector3(0, 0);

    public static Vector3 one => new Vector3(1, 1, 1);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;

    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

    //THE CRITICALLY DAMPED SPRING
    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
    {
        // Unity's version also takes a maximum speed and clamps the result so it never overshoots
        // the target; this one does neither.
        float omega = 2 / Math.Max(0.0001f, smoothTime);
        float x = omega * Time.deltaTime;
        float exp = 1 / (1 + x + 0.48f * x * x + 0.235f * x * x * x);
        Vector3 change = current - target;
        Vector3 temp = (currentVelocity + change * omega) * Time.deltaTime;
        currentVelocity = (currentVelocity - temp * omega) * exp;
        return target + (change + temp) * exp;
    }
}

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    static Numerics.Quaternion Of(Quaternion q) => new Numerics.Quaternion(q.x, q.y, q.z, q.w);

    static Quaternion Of(Numerics.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);

    public static Quaternion operator *(Quaternion a, Quaternion b) => Of(Of(a) * Of(b));

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Numerics.Vector3 r = Numerics.Vector3.Transform(new Numerics.Vector3(v.x, v.y, v.z), Of(q));
        return new Vector3(r.X, r.Y, r.Z);
    }

    public static Quaternion Inverse(Quaternion q) => Of(Numerics.Quaternion.Inverse(Of(q)));

    //Z, THEN X, THEN Y
    public static Quaternion Euler(float x, float y, float z) => Of(Numerics.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180));
}

public struct Color
{
    public float a;
}

public struct Bounds
{
    public Vector3 size;
}

public struct LayerMask
{
    public int value;

    public static implicit operator int(LayerMask mask) => mask.value;
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public bool isKinematic;
    public RigidbodyInterpolation2D interpolation;
}

public enum RigidbodyInterpolation2D { None }

public class Collider2D : Behaviour
{
    public bool isTrigger;
}

public class BoxCollider2D : Collider2D
{
    public Vector2 size = new Vector2(1, 1);
}

public class Collision2D
{
    public Collider2D collider;
}

public class Sprite : Object
{
    public Bounds bounds;
}

public class Material : Object
{
    Dictionary<string, float> floats = new Dictionary<string, float>();

    public void SetFloat(string name, float value) => floats[name] = value;

    public float GetFloat(string name) => floats.GetValueOrDefault(name);
}

public class SpriteRenderer : Component
{
    public Sprite sprite;
    public Material material;

    public Bounds bounds => sprite.bounds;
}

public class Animator : Behaviour
{
    //MADE ON FIRST USE, SO THAT COPIES SHARE NONE
    public Dictionary<string, bool> bools;

    public void SetBool(string name, bool value) => (bools ??= new Dictionary<string, bool>())[name] = value;
}

public class Camera : Behaviour { }

public class Canvas : Behaviour
{
    public RenderMode renderMode;
    public Camera worldCamera;
}

public enum RenderMode { ScreenSpaceOverlay, WorldSpace }

public static class Input
{
    static HashSet<KeyCode> held = new HashSet<KeyCode>();
    internal static HashSet<KeyCode> down = new HashSet<KeyCode>();

    public static bool GetKey(KeyCode key) => held.Contains(key);

    public static bool GetKeyDown(KeyCode key) => down.Contains(key);

    /// <summary>
    /// The axis name is ignored: any name gives the horizontal keys, +1 for D or the right arrow,
    /// -1 for A or the left arrow, and 0 for both or neither. Unity reads the named axis from its
    /// input settings.
    /// </summary>
    public static float GetAxisRaw(string axisName) => (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1 : 0);

    //THE HOST'S KEYS: DOWN IN THE FIRST FRAME HELD
    public static void Press(KeyCode key) => (held.Add(key) ? down : held).Add(key);

    public static void Release(KeyCode key) => held.Remove(key);
}

public enum KeyCode { A, D, LeftArrow, RightArrow, Space, Escape, Mouse0 }

public static class Cursor
{
    public static CursorLockMode lockState;
    public static bool visible = true;
}

public enum CursorLockMode { None, Locked }

public static class Application
{
    public static string persistentDataPath;
    public static bool hasQuit;

    /// <summary>
    /// This stub only sets a flag that Client.Do checks; Unity's Quit ends the player.
    /// </summary>
    public static void Quit() => hasQuit = true;
}

public static class Time
{
    public static float time;

    /// <summary>
    /// Fixed at 0.02 seconds, so Time.time advances 0.02 per Frame; Unity's deltaTime is the length
    /// of the last frame.
    /// </summary>
    public static float deltaTime => 0.02f;
}

public static class Random
{
    static System.Random random = new System.Random();

    public static void InitState(int seed) => random = new System.Random(seed);

    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
}

public static class Debug
{
    //THE CONSOLE, WHICH THE HOST READS
    public static TextWriter log = Console.Out;

    public static void LogException(Exception exception) => log.WriteLine($"{exception.GetType().Name}: {exception.Message}");
}

//PUBLIC FIELDS AS JSON; BAD TEXT THROWS ARGUMENTEXCEPTION
public static class JsonUtility
{
    /// <summary>
    /// Newtonsoft writes public properties too and skips private fields marked SerializeField,
    /// whereas Unity's JsonUtility writes public and SerializeField fields but no properties.
    /// </summary>
    public static string ToJson(object obj) => JsonConvert.SerializeObject(obj);

    public static T FromJson<T>(string json)
    {
        try
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
        catch (JsonException e)
        {
            throw new ArgumentException(e.Message);
        }
    }
}

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header) { }
}

public class RangeAttribute : Attribute
{
    public RangeAttribute(float min, float max) { }
}

public class SerializeField : Attribute { }
