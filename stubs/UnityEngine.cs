// Stand-in for the Unity engine (UnityEngine, UnityEngine.Events, UnityEngine.SceneManagement):
// only the members the project calls. Objects, lifecycle, coroutines, PlayerPrefs and the text
// layout do their work for real; audio, animation, gizmos, quality and scene loading print.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
#pragma warning disable 660, 661
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }
        public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => (object)a == b || !a && !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Copies the object's whole GameObject tree: references into the tree point into the copy,
        /// others stay; the copy wakes when it is active.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.Clone(null, map);
            foreach (var pair in map.Where(p => p.Key is Component))
            {
                for (Type t = pair.Key.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(Engine.Declared | System.Reflection.BindingFlags.Instance))
                    {
                        // Copies public and protected writable fields, unlike Unity, which copies
                        // serialized fields: public ones and private ones marked SerializeField,
                        // but not plain protected ones.
                        if ((f.IsPublic || f.IsFamily) && !f.IsInitOnly)
                        {
                            f.SetValue(pair.Value, Map(f.GetValue(pair.Key), map));
                        }
                    }
                }
            }
            copy.SetActive(source.activeSelf);
            return (T)map[original];
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object m) ? m : o;
            }
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++)
                {
                    copy.SetValue(Map(a.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(list.GetType());
                foreach (object item in list)
                {
                    copy.Add(Map(item, map));
                }
                return copy;
            }
            return value;
        }

        /// <summary>
        /// Destruction happens at once and sends no OnDestroy, unlike Unity, which defers it to the
        /// end of the frame and calls OnDestroy. A Component argument throws InvalidCastException
        /// here, while Unity removes just that component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var go = (GameObject)obj;
            if (go.activeInHierarchy)
            {
                go.Propagate(false);
            }
            go.transform.SetParent(null);
            foreach (GameObject g in go.Tree().ToList())
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                GameObject.all.Remove(g);
            }
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public readonly RectTransform transform;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            // Every object gets a RectTransform here, while Unity gives a new GameObject a plain
            // Transform.
            transform = (RectTransform)Add(typeof(RectTransform), false);
        }

        internal Component Add(Type type, bool wake)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (wake && activeInHierarchy && c is MonoBehaviour b)
            {
                b.Wake(true);
            }
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)Add(typeof(T), true);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Inactive children are searched too, unlike Unity, whose GetComponentInChildren skips
        /// inactive objects by default.
        /// </summary>
        public T GetComponentInChildren<T>() => Tree().Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

        /// <summary>Finds an object by name, active ones and newer ones first.</summary>
        public static GameObject Find(string name) => all.Where(g => g.name == name).OrderBy(g => g.activeInHierarchy).LastOrDefault();

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
            {
                Propagate(value);
            }
        }

        /// <summary>Awake when first active, then OnEnable; or OnDisable, through the active subtree.</summary>
        internal void Propagate(bool on)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                b.Wake(on);
            }
            foreach (Transform child in transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.Propagate(on);
                }
            }
        }

        internal GameObject Clone(Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name, unlike Unity, which appends (Clone) to the
            // instantiated root.
            var copy = new GameObject(name);
            copy.activeSelf = parent != null && activeSelf;
            copy.transform.SetParent(parent);
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (Component c in components.Skip(1))
            {
                map[c] = copy.Add(c.GetType(), false);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone(copy.transform, map);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public RectTransform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }

        /// <summary>
        /// Keeps localPosition and sends no OnEnable or OnDisable, unlike Unity's SetParent, which
        /// by default keeps the world position and enables or disables behaviours whose active
        /// state changes.
        /// </summary>
        public void SetParent(Transform parent)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }

        /// <summary>
        /// Only translation is applied, with no rotation or scale, unlike Unity.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => parent == null ? localPosition + p : parent.TransformPoint(localPosition + p);
        public Vector3 InverseTransformPoint(Vector3 p) => p - TransformPoint(Vector3.zero);
    }

    public class RectTransform : Transform
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(400, 30);
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }

    public class MonoBehaviour : Component
    {
        bool awoken, live;

        internal void Wake(bool on)
        {
            if (on && !awoken)
            {
                awoken = true;
                Engine.Send(this, "Awake");
            }
            if (awoken && live != on)
            {
                live = on;
                Engine.Send(this, on ? "OnEnable" : "OnDisable");
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = this };
            if (Engine.Step(c))
            {
                Engine.coroutines.Add(c);
            }
            return c;
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal float resumeAt;
        internal int frame = -1;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        /// <summary>
        /// Uses exact equality, unlike Unity, which treats vectors closer than a small epsilon as
        /// equal.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static Vector2 Max(Vector2 a, Vector2 b) => new Vector2(Math.Max(a.x, b.x), Math.Max(a.y, b.y));
        public static Vector2 Min(Vector2 a, Vector2 b) => new Vector2(Math.Min(a.x, b.x), Math.Min(a.y, b.y));
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})");
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
        public float xMin => x;
        public float yMin => y;
        public float xMax => x + width;
        public float yMax => y + height;
        public Vector2 size => new Vector2(width, height);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("[log] " + message);
        public static void LogWarning(object message) => Console.WriteLine("[warning] " + message);
        public static void LogError(object message) => Console.WriteLine("[error] " + message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
    }

    public static class Time
    {
        public static float deltaTime;
        public static float realtimeSinceStartup;
    }

    public static class Application
    {
        public static bool isPlaying => true;

        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit");
            Engine.running = false;
            Console.WriteLine("[app] quit");
        }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) => Console.WriteLine($"[gizmos] {color} line {from} to {to}");
    }

    public static class QualitySettings
    {
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) =>
            Console.WriteLine($"[quality] level {index}" + (applyExpensiveChanges ? ", expensive changes applied" : ", expensive changes on restart"));
    }

    /// <summary>The project's assets by path: its prefabs register here when the engine starts.</summary>
    public static class Resources
    {
        public static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();
        /// <summary>
        /// A path that was not registered throws KeyNotFoundException here, where Unity returns
        /// null.
        /// </summary>
        public static T Load<T>(string path) where T : Object => assets[path].GetComponent<T>();
    }

    public class AudioClip : Object
    {
    }

    public class Font : Object
    {
    }

    public class AudioSource : Component
    {
        public float volume = 1;
        public AudioClip clip;
        public void Play() => PlayOneShot(clip);
        public void PlayOneShot(AudioClip clip) => Console.WriteLine(FormattableString.Invariant($"[audio] {name} plays {clip.name} at volume {volume}"));
    }

    public class Animation : Component
    {
        public void Play(string animation) => Console.WriteLine($"[animation] {name} plays {animation}");
    }

    /// <summary>Kept in memory; Save writes the file in folder, which is read when folder is set.</summary>
    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, string> values;

        static PlayerPrefs() => folder = Directory.GetCurrentDirectory();

        public static string folder
        {
            set
            {
                path = Path.Combine(value, "PlayerPrefs.txt");
                values = File.Exists(path) ? File.ReadLines(path).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
            }
        }

        public static float GetFloat(string key, float defaultValue) => values.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetFloat(string key, float value) => values[key] = value.ToString("R", CultureInfo.InvariantCulture);
        public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        /// <summary>
        /// Only Save writes the file, unlike Unity, which also writes PlayerPrefs to disk on
        /// application quit.
        /// </summary>
        public static void Save() => File.WriteAllLines(path, values.Select(p => p.Key + "\t" + p.Value));
    }

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }

    public struct TextGenerationSettings
    {
        public int fontSize;
        public TextAnchor textAnchor;
        public Vector2 generationExtents;
        public Vector2 pivot;
        public bool richText;
    }

    public struct UIVertex
    {
        public Vector3 position;
    }

    public struct UILineInfo
    {
        public int startCharIdx;
        public float height;
    }

    /// <summary>
    /// Monospaced layout: each glyph advances half the font size, lines are the font size high,
    /// wrapping at the last space; rich-text tags take no width. Four vertices a character, in
    /// string order (invisible ones empty), then one quad more.
    /// </summary>
    public class TextGenerator
    {
        public readonly List<UIVertex> verts = new List<UIVertex>();
        public readonly List<UILineInfo> lines = new List<UILineInfo>();
        internal string text = "";

        public bool Populate(string str, TextGenerationSettings settings)
        {
            text = str;
            verts.Clear();
            lines.Clear();
            float advance = settings.fontSize * 0.5f, height = settings.fontSize, width = settings.generationExtents.x;
            var w = str.Select(c => c == '\n' ? 0 : advance).ToArray();
            if (settings.richText)
            {
                foreach (Match m in Regex.Matches(str, @"</?\w+(=[^>]*)?>"))
                {
                    Array.Fill(w, 0, m.Index, m.Length);
                }
            }
            var starts = new List<int> { 0 };
            float x = 0;
            int space = -1;
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] == '\n')
                {
                    starts.Add(i + 1);
                    x = 0;
                    space = -1;
                    continue;
                }
                if (str[i] != ' ' && w[i] > 0 && width > 0 && x > 0 && x + w[i] > width)
                {
                    int start = space >= 0 ? space + 1 : i;
                    starts.Add(start);
                    x = w.Skip(start).Take(i - start).Sum();
                    space = -1;
                }
                if (str[i] == ' ')
                {
                    space = i;
                }
                x += w[i];
            }
            Vector2 anchor = UI.Text.GetTextAnchorPivot(settings.textAnchor), extents = settings.generationExtents;
            float top = -settings.pivot.y * extents.y + anchor.y * extents.y + (1 - anchor.y) * starts.Count * height;
            float pen = 0;
            for (int l = 0; l < starts.Count; l++, top -= height)
            {
                int end = l + 1 < starts.Count ? starts[l + 1] : str.Length;
                lines.Add(new UILineInfo { startCharIdx = starts[l], height = height });
                int last = starts[l] - 1;
                for (int i = starts[l]; i < end; i++)
                {
                    last = str[i] != ' ' && w[i] > 0 ? i : last;
                }
                pen = -settings.pivot.x * extents.x + anchor.x * (extents.x - w.Skip(starts[l]).Take(last + 1 - starts[l]).Sum());
                for (int i = starts[l]; i < end; i++)
                {
                    float right = str[i] != ' ' && w[i] > 0 ? pen + w[i] : pen, bottom = right > pen ? top - height : top;
                    Quad(pen, right, top, bottom);
                    pen += w[i];
                }
            }
            Quad(pen, pen, top + height, top + height);
            return true;
        }

        void Quad(float left, float right, float top, float bottom)
        {
            verts.Add(new UIVertex { position = new Vector3(left, top, 0) });
            verts.Add(new UIVertex { position = new Vector3(right, top, 0) });
            verts.Add(new UIVertex { position = new Vector3(right, bottom, 0) });
            verts.Add(new UIVertex { position = new Vector3(left, bottom, 0) });
        }

        public void GetVertices(List<UIVertex> vertices)
        {
            vertices.Clear();
            vertices.AddRange(verts);
        }

        public void GetLines(List<UILineInfo> lines)
        {
            lines.Clear();
            lines.AddRange(this.lines);
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            Populate(str, settings);
            return lines.Sum(l => l.height);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0>
    {
        UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> call) => calls += call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Only prints, and every object stays, whereas Unity replaces the loaded scene.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => System.Console.WriteLine("[scene] loads scene " + sceneBuildIndex);
    }
}
