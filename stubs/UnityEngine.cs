// Stand-in for the Unity engine (UnityEngine): only what ImmersiveCompany and its host example call, done plainly.
// One scene; the host steps its frames with Behaviour.RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        // A copy as Unity makes it: fresh components whose own initializers run, public fields copied,
        // references into the copied hierarchy pointing at the copy; then each copy's Awake.
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            var copies = new Dictionary<object, object>();
            GameObject copy = Copy(original, copies);
            copy.transform.SetParent(parent);
            // Only public fields are copied, and lists or arrays stay shared with the original,
            // while Unity also copies private [SerializeField] fields and gives the copy its own
            // collections.
            foreach (var pair in copies.Where(pair => pair.Key is Component && !(pair.Key is Transform)))
            {
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = field.GetValue(pair.Key);
                    field.SetValue(pair.Value, value != null && copies.TryGetValue(value, out object inCopy) ? inCopy : value);
                }
            }
            // Awake runs on every copied component, inactive ones included, while Unity waits for
            // an object to become active before its Awake.
            foreach (Component component in copy.Hierarchy().SelectMany(gameObject => gameObject.components).ToList())
            {
                component.Awaken();
            }
            return copy;
        }

        private static GameObject Copy(GameObject original, Dictionary<object, object> copies)
        {
            // The copy keeps the original's name, while Unity appends "(Clone)" to the copied
            // root's name.
            var copy = new GameObject(original.name) { layer = original.layer };
            copy.SetActive(original.activeSelf);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component component in original.components.Where(component => !(component is Transform)))
            {
                copies[component] = copy.Attach(component.GetType());
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, copies).transform.SetParent(copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Destruction is immediate and calls no OnDestroy, unlike Unity, which calls OnDestroy and
        /// completes destruction after the current frame's update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                return;
            }
            var gameObject = (GameObject)obj;
            gameObject.transform.SetParent(null);
            foreach (GameObject part in gameObject.Hierarchy().ToList())
            {
                GameObject.scene.Remove(part);
                part.destroyed = true;
                part.components.ForEach(partComponent => partComponent.destroyed = true);
            }
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static Action<Component> added;
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(typeof(Transform));
            scene.Add(this);
        }

        /// <summary>
        /// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        internal Component Attach(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Component component = Attach(type);
            // Awake runs even on an inactive GameObject and no OnEnable follows, unlike Unity.
            component.Awaken();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Inactive children are searched too, whereas Unity's GetComponentInChildren skips them by
        /// default.
        /// </summary>
        public T GetComponentInChildren<T>() => Hierarchy().SelectMany(gameObject => gameObject.components).OfType<T>().FirstOrDefault();
        internal IEnumerable<GameObject> Hierarchy() => transform.children.SelectMany(child => child.gameObject.Hierarchy()).Prepend(this);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal void Awaken()
        {
            Call("Awake");
            GameObject.added?.Invoke(this);
        }

        internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // Keeps the local position, as Instantiate with a parent does.
        internal void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }
        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
    }

    public class Behaviour : Component
    {
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        public bool enabled = true;
        private bool started;

        // One frame of the scene: Start once before the first Update, Update, then the coroutines that are due.
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (GameObject gameObject in GameObject.scene.ToList())
            {
                foreach (Behaviour behaviour in gameObject.components.OfType<Behaviour>().ToList())
                {
                    if (behaviour.destroyed || !behaviour.enabled || !gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    if (!behaviour.started)
                    {
                        behaviour.started = true;
                        behaviour.Call("Start");
                    }
                    behaviour.Call("Update");
                }
            }
            // A coroutine started during this frame's Updates that yields null sets resumeAt to
            // the current time, so it resumes again later in this same frame, whereas Unity waits
            // for the next frame; coroutines of inactive objects keep running here, while Unity
            // stops them on deactivation.
            foreach (Coroutine coroutine in coroutines.ToList().Where(coroutine => coroutine.resumeAt <= Time.time && !coroutine.owner.destroyed))
            {
                coroutine.Resume();
            }
        }

        internal void BeginCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            coroutines.Add(coroutine);
            coroutine.Resume();
        }

        private class Coroutine
        {
            public Behaviour owner;
            public IEnumerator routine;
            public float resumeAt;

            public void Resume()
            {
                if (routine.MoveNext()) resumeAt = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f);
                else coroutines.Remove(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs at once up to its first yield, as in Unity.
        public void StartCoroutine(IEnumerator routine) => BeginCoroutine(routine);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// No Awake or OnEnable runs here, unlike Unity's CreateInstance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    /// <summary>
    /// Equality here is exact per component, unlike Unity's ==, which treats nearly equal vectors
    /// as equal.
    /// </summary>
    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => default;
        public static Vector3 up => new Vector3(0, 1, 0);
        public float magnitude => MathF.Sqrt(Dot(this, this));
        public Vector3 normalized => magnitude > 0 ? this / magnitude : zero;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    /// <summary>
    /// Equality is exact here, so q and -q differ, while Unity's == compares by dot product and
    /// treats them as the same rotation.
    /// </summary>
    public record struct Quaternion(float x, float y, float z, float w)
    {
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            axis = axis.normalized;
            float half = angle * Mathf.Deg2Rad / 2, sin = MathF.Sin(half);
            return new Quaternion(axis.x * sin, axis.y * sin, axis.z * sin, MathF.Cos(half));
        }

        // Unity's order: z, then x, then y.
        public static Quaternion Euler(float x, float y, float z) =>
            AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, new Vector3(0, 0, 1));

        public Vector3 eulerAngles => new Vector3(
            Degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
            Degrees(MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
            Degrees(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));

        private static float Degrees(float radians) => (radians / Mathf.Deg2Rad % 360 + 360) % 360;

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion turned = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(turned.x, turned.y, turned.z);
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;
        public static float Abs(float f) => Math.Abs(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color green => new Color(0, 1, 0, 1);
        public static Color operator *(Color c, float f) => new Color(c.r * f, c.g * f, c.b * f, c.a * f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public struct LayerMask
    {
        // The game's layers.
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int> { ["Room"] = 8, ["InteractableObject"] = 9, ["Colliders"] = 11, ["ScanNode"] = 22 };
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        /// <summary>
        /// An unknown name throws here and a repeated name adds its bit twice, whereas Unity skips
        /// unknown names and ORs the bits.
        /// </summary>
        public static int GetMask(params string[] layerNames) => layerNames.Sum(layerName => 1 << layers[layerName]);
    }

    public class Collider : Component { }
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>
        /// Only SphereCollider components are found, at their transform's position with an unscaled
        /// radius, and any other collider type is never hit, unlike Unity.
        /// </summary>
        private static IEnumerable<SphereCollider> Live(int layerMask) => GameObject.scene
            .Where(gameObject => gameObject.activeInHierarchy && (layerMask & 1 << gameObject.layer) != 0)
            .SelectMany(gameObject => gameObject.components.OfType<SphereCollider>());

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Live(layerMask).Where(collider => Vector3.Distance(collider.transform.position, position) <= radius + collider.radius).ToArray();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            direction = direction.normalized;
            foreach (SphereCollider collider in Live(layerMask))
            {
                Vector3 toCentre = collider.transform.position - origin;
                float along = Vector3.Dot(toCentre, direction), missSquared = Vector3.Dot(toCentre, toCentre) - along * along;
                if (missSquared > collider.radius * collider.radius)
                {
                    continue;
                }
                float distance = along - MathF.Sqrt(collider.radius * collider.radius - missSquared);
                if (distance >= 0 && distance <= maxDistance && (hitInfo.collider == null || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { collider = collider, distance = distance };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public List<AudioClip> played { get; } = new List<AudioClip>();
        public bool isPlaying { get; private set; }
        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip);
            isPlaying = true;
        }
        public void Stop() => isPlaying = false;
    }

    public class Material
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors[name];
    }

    public class MeshRenderer : Component
    {
        public Material material { get; } = new Material();
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Both start at zero here, whereas a new Unity camera starts with orthographicSize 5 and
        /// nearClipPlane 0.3.
        /// </summary>
        public float orthographicSize, nearClipPlane;
    }

    public class Canvas : Behaviour
    {
        public float planeDistance;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats[name];
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 point;
                do point = new Vector3(random.NextSingle() * 2 - 1, random.NextSingle() * 2 - 1, random.NextSingle() * 2 - 1);
                while (point.magnitude > 1);
                return point;
            }
        }
    }

    // Reads the plain-text placeholder that stands for the mod's bundle (src/immersivecompanyassets says how).
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            var bundle = new AssetBundle();
            string assetPath = null;
            var levels = new List<GameObject>();
            foreach (string line in File.ReadLines(path).Where(line => line.Trim() != "" && !line.StartsWith("#")))
            {
                string[] words = line.Trim().Split(' ');
                int depth = line.Length - line.TrimStart().Length;
                if (depth == 0)
                {
                    assetPath = words[0];
                    Object asset = words.Length > 1 ? (Object)Activator.CreateInstance(TypeNamed(words[1])) : null;
                    if (asset != null)
                    {
                        asset.name = Path.GetFileNameWithoutExtension(assetPath);
                    }
                    bundle.assets[assetPath] = asset;
                    continue;
                }
                var gameObject = new GameObject(words[0]);
                GameObject.scene.Remove(gameObject); // an asset, not in the scene
                foreach (string word in words.Skip(1))
                {
                    if (word == "inactive") gameObject.SetActive(false);
                    else if (word.StartsWith("@")) gameObject.layer = int.Parse(word.Substring(1));
                    else gameObject.AddComponent(TypeNamed(word));
                }
                levels.RemoveRange(depth - 1, levels.Count - depth + 1);
                levels.Add(gameObject);
                if (depth > 1)
                {
                    gameObject.transform.SetParent(levels[depth - 2].transform);
                }
                else if (bundle.assets[assetPath] == null)
                {
                    bundle.assets[assetPath] = gameObject;
                }
                else
                {
                    Object owner = bundle.assets[assetPath];
                    owner.GetType().GetFields().First(field => field.FieldType == typeof(GameObject)).SetValue(owner, gameObject);
                }
            }
            return bundle;
        }

        private static Type TypeNamed(string name) => typeof(AssetBundle).Assembly.GetTypes().First(type => type.Name == name);

        /// <summary>
        /// Only the exact path written in the file finds an asset, whereas Unity also accepts the
        /// asset's name without its path.
        /// </summary>
        public T LoadAsset<T>(string name) where T : Object => assets.TryGetValue(name, out Object asset) ? asset as T : null;
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        // There is no navmesh here: every point is on it.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        private bool hasPath;
        public Vector3 destination { get; private set; }
        public Vector3 velocity { get; private set; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        // Walks straight to its destination at its speed.
        private void Update()
        {
            Vector3 toGo = hasPath ? destination - transform.position : Vector3.zero;
            float step = Math.Min(speed * Time.deltaTime, toGo.magnitude);
            velocity = toGo.normalized * (step / Time.deltaTime);
            transform.position += toGo.normalized * step;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Above 1 while a level is loaded beside the ship's scene; the host sets it.
        public static int sceneCount { get; set; } = 1;
    }
}

namespace UnityEngine.Rendering
{
    // Named by ImmersiveFinancialsNetManager's imports; nothing in it is called.
    public enum ShadowCastingMode { Off, On }
}
