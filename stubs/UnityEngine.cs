// Stand-in for the Unity engine, the game's host, which does not run here. It holds only the members that src/,
// example/ and tests/ call, a plain frame loop with falling bodies and trigger overlaps, and Engine: the host's
// side, with which example/ lays out the scene and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute {}
    public class Header : Attribute { public Header(string header) {} }
    public class ExecuteInEditMode : Attribute {}

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Vector2
    {
        public float x, y;
        public static implicit operator Vector2(Vector3 v) => new Vector2 { x = v.x, y = v.y };
    }

    public struct Quaternion { public static Quaternion identity => new Quaternion(); }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1, 0, 0);

        public static Color HSVToRGB(float h, float s, float v)
        {
            float c = v * s, x = c * (1 - Math.Abs(h * 6 % 2 - 1)), m = v - c;
            (float r, float g, float b) = ((int)(h * 6) % 6) switch
            {
                0 => (c, x, 0f), 1 => (x, c, 0f), 2 => (0f, c, x), 3 => (0f, x, c), 4 => (x, 0f, c), _ => (c, 0f, x)
            };
            return new Color(r + m, g + m, b + m);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Max(float a, float b) => Math.Max(a, b);
        /// <summary>
        /// Math.Clamp throws when min is greater than max; Unity's Mathf.Clamp does not throw.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Clamp01(float value) => Clamp(value, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        /// <summary>
        /// NextDouble stays below 1, so max is never returned here, while Unity's float
        /// Random.Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time { public static float time, deltaTime; }

    public enum KeyCode { A }

    // The host sets these for each frame; the frame's presses are cleared after it.
    public static class Input
    {
        public static bool mouseDown, mouseHeld;
        public static Vector3 mousePosition;
        public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        /// <summary>
        /// The button argument is ignored, so every button reads the one simulated button, unlike
        /// Unity, which tracks each button separately.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => mouseDown;
        public static bool GetMouseButton(int button) => mouseHeld;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    // Saved at once to a file in the working folder.
    public static class PlayerPrefs
    {
        const string path = "PlayerPrefs.txt";

        static Dictionary<string, int> Read() => File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Read().GetValueOrDefault(key);
        public static void DeleteAll() => File.Delete(path);

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> all = Read();
            all[key] = value;
            File.WriteAllLines(path, all.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

    public static class Gizmos
    {
        public static Color color;
        public static List<(Color color, Vector3 center, Vector3 size)> drawn = new List<(Color, Vector3, Vector3)>();
        public static void DrawWireCube(Vector3 center, Vector3 size) => drawn.Add((color, center, size));
    }

    public class Object
    {
        internal bool destroyed;

        // A destroyed object compares equal to null.
        static Object Live(Object o) => o is null || o.destroyed ? null : o;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(Live(a), Live(b));
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// The rotation argument is ignored here, while Unity applies it; this Quaternion holds no
        /// values, unlike Unity's four-component identity.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            T clone = Instantiate(original, parent);
            (clone as GameObject ?? (clone as Component).gameObject).transform.position = position;
            return clone;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Engine.Clone(original as GameObject ?? (original as Component).gameObject, map);
            foreach(KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component))
            {
                Engine.CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            copy.transform.SetParent(parent, false);
            Engine.Activate(new List<GameObject> { copy });
            return (T)map[original];
        }

        public static void Destroy(GameObject obj) => Engine.destroyQueue.Add(obj);

        public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string name;
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool prefab;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.created.Add(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { internal bool started; }

    // World position; a child keeps its offset from its parent.
    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            // Only parent positions add up here; parent rotation and scale are ignored, unlike
            // Unity.
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            if(worldPositionStays)
            {
                position = world;
            }
        }
    }

    public class Material
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color color) => colors[name] = color;
        public Color GetColor(string name) => colors[name];
    }

    public class Renderer : Component
    {
        Material instance;
        public Material material => instance ??= new Material();
    }

    public class SpriteRenderer : Renderer { public Color color; }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true once played, while in Unity a non-looping system stops when it
        /// finishes.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Rigidbody : Component { public Vector3 velocity { get; set; } }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        internal abstract Vector3 Extents { get; }

        internal bool Overlaps(Collider other)
        {
            Vector3 d = transform.position - other.transform.position;
            Vector3 e = Extents + other.Extents;
            // Colliders are tested as axis-aligned boxes with no centre offset or transform scale,
            // unlike Unity, which scales colliders and uses each one's real shape.
            return Math.Abs(d.x) < e.x && Math.Abs(d.y) < e.y && Math.Abs(d.z) < e.z;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 Extents => size * 0.5f;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        /// <summary>
        /// A sphere is tested as a cube with half-size equal to the radius, so it overlaps at
        /// corners where Unity's sphere would not.
        /// </summary>
        internal override Vector3 Extents => Vector3.one * radius;
    }

    // The host's side: the scenes, the live objects and the frame loop.
    public static class Engine
    {
        public static List<Action> scenes = new List<Action>();
        internal static int sceneToLoad = -1;
        internal static List<GameObject> objects = new List<GameObject>(), created = new List<GameObject>(), destroyQueue = new List<GameObject>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static List<T> Live<T>() => objects.SelectMany(g => g.components).OfType<T>().ToList();

        // A prefab and its children stay out of the scene until instantiated.
        public static GameObject Prefab(GameObject gameObject)
        {
            gameObject.prefab = true;
            return gameObject;
        }

        // Sets a serialized field by name, as the scene loader does.
        public static void Set(Component component, string field, object value)
        {
            for(Type t = component.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo info = t.GetField(field, declared);
                if(info != null)
                {
                    info.SetValue(component, value);
                    return;
                }
            }
            throw new MissingFieldException(component.GetType().Name, field);
        }

        public static void Step()
        {
            // deltaTime is a fixed 1/60 s every frame, where Unity measures real frame time.
            Time.deltaTime = 1 / 60f;
            Time.time += Time.deltaTime;
            Physics();
            foreach(MonoBehaviour behaviour in Live<MonoBehaviour>())
            {
                if(!behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
                Send(behaviour, "Update");
            }
            LeanTween.Step();
            while(destroyQueue.Count > 0)
            {
                Remove(destroyQueue[0]);
                destroyQueue.RemoveAt(0);
            }
            Input.mouseDown = false;
            Input.keysDown.Clear();
            if(sceneToLoad >= 0)
            {
                Load();
            }
        }

        public static void DrawGizmos()
        {
            Gizmos.drawn.Clear();
            Live<MonoBehaviour>().ForEach(b => Send(b, "OnDrawGizmos"));
        }

        static void Load()
        {
            Action build = scenes[sceneToLoad];
            sceneToLoad = -1;
            objects.Where(g => g.transform.parent is null).ToList().ForEach(Remove);
            created.Clear();
            build();
            Activate(created.Where(g => g.transform.parent is null && !g.prefab).ToList());
        }

        static IEnumerable<GameObject> Tree(GameObject root) => root.transform.children.SelectMany(c => Tree(c.gameObject)).Prepend(root);

        internal static void Activate(List<GameObject> roots)
        {
            List<GameObject> all = roots.SelectMany(Tree).ToList();
            objects.AddRange(all);
            all.ForEach(g => Message(g, "Awake"));
        }

        static void Remove(GameObject root)
        {
            List<GameObject> all = Tree(root).Where(g => !g.destroyed).ToList();
            all.ForEach(g => Message(g, "OnDestroy"));
            foreach(GameObject g in all)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                objects.Remove(g);
            }
            root.transform.SetParent(null);
        }

        internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach(Component component in source.components.Skip(1))
            {
                map[component] = copy.AddComponent(component.GetType());
            }
            foreach(Transform child in source.transform)
            {
                Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        // Public and serialized fields; references into the cloned hierarchy point at the copies.
        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for(Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach(FieldInfo field in t.GetFields(declared).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))))
                {
                    object value = field.GetValue(from);
                    // A reference value that is not a mapped Object, such as an array or list, is
                    // shared between the original and the copy here, while Unity's Instantiate
                    // gives the copy its own.
                    field.SetValue(to, value is Object o && map.TryGetValue(o, out Object copy) ? copy : value);
                }
            }
        }

        // Messages are found by name, the most derived declaration winning.
        static void Send(Component component, string name, params object[] args)
        {
            if(!messages.TryGetValue((component.GetType(), name), out MethodInfo method))
            {
                for(Type t = component.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(name, declared);
                }
                messages[(component.GetType(), name)] = method;
            }
            method?.Invoke(component, args);
        }

        static void Message(GameObject gameObject, string name, params object[] args)
        {
            gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, name, args));
        }

        // Bodies fall under gravity; a body's collider that starts overlapping a trigger sends OnTriggerEnter to both.
        static void Physics()
        {
            // Only trigger overlaps are found. Solid colliders never stop a body, and no
            // OnTriggerExit, OnTriggerStay or collision message is sent, unlike Unity.
            List<Collider> triggers = Live<Collider>().Where(c => c.isTrigger).ToList();
            foreach(Rigidbody body in Live<Rigidbody>())
            {
                body.velocity += Vector3.up * (-9.81f * Time.deltaTime);
                body.transform.position += body.velocity * Time.deltaTime;
                foreach(Collider own in body.gameObject.components.OfType<Collider>())
                {
                    foreach(Collider trigger in triggers.Where(t => t.gameObject != body.gameObject))
                    {
                        if(!own.Overlaps(trigger))
                        {
                            touching.Remove((own, trigger));
                        }
                        else if(touching.Add((own, trigger)))
                        {
                            Message(trigger.gameObject, "OnTriggerEnter", own);
                            Message(body.gameObject, "OnTriggerEnter", trigger);
                        }
                    }
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // Loads at the end of the frame, from the scenes the host registered.
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
    }
}
