// Stand-in for the Unity player loop and its services (Time, Input, Application, PlayerPrefs,
// Screen, QualitySettings). Host is the part the engine plays for a program that has no scene
// files: it steps frames, feeds released keys, axes and GUI button presses, and clears the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
  /// <summary>
  /// Each Step runs frames in a fixed order: Start for new behaviours, FixedUpdate, Update,
  /// OnPreRender on camera objects and OnGUI, with coroutines resumed after the fixed, update and
  /// end-of-frame phases. Released keys and pressed buttons are dropped at the end of the frame. A
  /// pending level load then queues every live root object, and all queued objects are destroyed,
  /// calling OnDisable and OnDestroy on awoken scripts.
  /// </summary>
  public static class Host
  {
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    internal static readonly List<GameObject> pending = new List<GameObject>();
    internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
    internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
    internal static readonly HashSet<string> buttons = new HashSet<string>();
    internal static bool loadPending;
    static int gTick;
    enum Phase { Fixed, Update, EndOfFrame }

    public static int frame { get; private set; }

    // Host input for the next frame: a key released, a GUI button pressed; axes hold until changed.
    public static void KeyUp(KeyCode key) => keysUp.Add(key);
    public static void Press(string buttonLabel) => buttons.Add(buttonLabel);
    public static void SetAxis(string axisName, float value) => axes[axisName] = value;

    // A GameObject kept out of the scene: its scripts wake only in the copies Instantiate makes.
    public static GameObject Prefab(string name) => new GameObject(name) { isPrefab = true };

    // Clears the scene at once and names the level that the host builds next.
    public static void NewScene(string levelName)
    {
      foreach (var g in objects.Where(g => g.transform.parent == null).ToArray()) Kill(g);
      pending.Clear();
      loadPending = false;
      Application.loadedLevelName = levelName;
      keysUp.Clear();
      buttons.Clear();
      axes.Clear();
    }

    public static void Step(float seconds = 1 / 60f, int frames = 1)
    {
      for (var i = 0; i < frames; i++) Frame(seconds);
    }

    static void Frame(float seconds)
    {
      frame++;
      Time.Advance(seconds);
      foreach (var b in Running()) if (!b.started && Valid(b)) { b.started = true; Call(b, "Start"); }
      // FixedUpdate runs exactly once per frame whatever its length, unlike Unity, which runs it
      // as many times as fixedDeltaTime fits into the elapsed time, possibly none.
      Each("FixedUpdate");
      RunCoroutines(Phase.Fixed);
      Each("Update");
      RunCoroutines(Phase.Update);
      foreach (var b in Running()) if (Valid(b) && b.GetComponent<Camera>()) Call(b, "OnPreRender");
      // OnGUI is called once per frame here; Unity calls it once for each GUI event, at least for
      // layout and repaint.
      Each("OnGUI");
      RunCoroutines(Phase.EndOfFrame);
      keysUp.Clear();
      buttons.Clear();
      if (loadPending)
      {
        loadPending = false;
        pending.AddRange(objects.Where(g => g.live && g.transform.parent == null));
      }
      foreach (var g in pending.ToArray()) Kill(g);
      pending.Clear();
    }

    internal static IEnumerable<T> Live<T>() =>
      objects.Where(g => g.live && g.activeInHierarchy).SelectMany(g => g.components.OfType<T>());
    static List<MonoBehaviour> Running() => Live<MonoBehaviour>().Where(b => b.enabled).ToList();
    static bool Valid(MonoBehaviour b) => b.enabled && b.gameObject.live && b.gameObject.activeInHierarchy;

    // Calls the message on every started behaviour that is still enabled and in the scene.
    static void Each(string message)
    {
      foreach (var b in Running()) if (b.started && Valid(b)) Call(b, message);
    }

    // Calls a script's method by name; an IEnumerator result runs as a coroutine.
    internal static bool Call(MonoBehaviour b, string method, object value = null)
    {
      var m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      if (m == null) return false;
      var args = m.GetParameters().Length == 0 ? null : new[] { value };
      if (m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator e) b.StartCoroutine(e);
      return true;
    }

    internal static void Wake(MonoBehaviour b)
    {
      if (!b.awoken)
      {
        b.awoken = true;
        Call(b, "Awake");
      }
      if (b.enabled) Call(b, "OnEnable");
    }

    internal static void Activate(GameObject g, bool on)
    {
      foreach (var b in g.components.OfType<MonoBehaviour>().ToArray())
      {
        if (on) Wake(b);
        else
        {
          if (b.awoken && b.enabled) Call(b, "OnDisable");
          b.StopAllCoroutines();
        }
      }
      foreach (var t in g.transform.children.ToArray()) if (t.gameObject.activeSelf) Activate(t.gameObject, on);
    }

    static void Kill(GameObject g)
    {
      if (g.destroyed) return;
      foreach (var t in g.transform.children.ToArray()) Kill(t.gameObject);
      foreach (var b in g.components.OfType<MonoBehaviour>().ToArray())
      {
        if (b.awoken)
        {
          if (b.enabled && g.activeInHierarchy) Call(b, "OnDisable");
          Call(b, "OnDestroy");
        }
        b.StopAllCoroutines();
      }
      g.destroyed = true;
      g.transform.Attach(null);
      objects.Remove(g);
    }

    internal static void Resume(Coroutine c)
    {
      try
      {
        if (!c.routine.MoveNext()) c.done = true;
      }
      catch
      {
        c.done = true;
        throw;
      }
      if (c.done) return;
      c.wait = c.routine.Current;
      c.frame = frame;
      c.tick = gTick;
      if (c.wait is WaitForSeconds w) c.until = Time.exactTime + w.seconds - 1e-5;
    }

    static bool Ready(Coroutine c, Phase p) => c.wait switch
    {
      Coroutine other => other.done,
      WaitForFixedUpdate => p == Phase.Fixed && gTick > c.tick,
      WaitForEndOfFrame => p == Phase.EndOfFrame && gTick > c.tick,
      WaitForSeconds => p == Phase.Update && frame > c.frame && Time.exactTime >= c.until,
      _ => p == Phase.Update && frame > c.frame,
    };

    static void RunCoroutines(Phase p)
    {
      gTick++;
      for (var moved = true; moved;)
      {
        moved = false;
        foreach (var c in coroutines.ToArray())
        {
          if (c.done || !Ready(c, p)) continue;
          Resume(c);
          moved = true;
        }
        coroutines.RemoveAll(c => c.done);
      }
    }

    // Copies the object with its children and components; fields that point into the copied
    // hierarchy point into the copy.
    internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
    {
      var source = original as GameObject ?? ((Component)original).gameObject;
      var map = new Dictionary<object, Object>();
      var copy = Copy(source, map);
      copy.name = source.name + "(Clone)";
      copy.transform.localPosition = position ?? source.transform.position;
      copy.transform.localRotation = position.HasValue ? rotation : source.transform.rotation;
      foreach (var c in map.Values.OfType<Component>())
      {
        for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
        {
          foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          {
            var v = f.GetValue(c);
            if (v != null && map.TryGetValue(v, out var mapped)) f.SetValue(c, mapped);
          }
        }
      }
      if (copy.activeSelf) Activate(copy, true);
      return map[original];
    }

    static GameObject Copy(GameObject source, Dictionary<object, Object> map)
    {
      var copy = new GameObject(source.name) { tag = source.tag };
      copy.SetActive(source.activeSelf);
      map[source] = copy;
      map[source.transform] = copy.transform;
      copy.transform.localPosition = source.transform.localPosition;
      copy.transform.localRotation = source.transform.localRotation;
      copy.transform.localScale = source.transform.localScale;
      foreach (var c in source.components.Skip(1))
      {
        var k = c.CopyFor(copy);
        copy.components.Add(k);
        map[c] = k;
      }
      foreach (var t in source.transform.children) Copy(t.gameObject, map).transform.Attach(copy.transform);
      return copy;
    }
  }

  public static class Time
  {
    internal static double exactTime;
    public static float time => (float)exactTime;
    public static float deltaTime { get; private set; }
    public static float unscaledDeltaTime { get; private set; }
    /// <summary>
    /// Fixed at Unity's default and read-only here; in Unity it can be set.
    /// </summary>
    public static float fixedDeltaTime => 0.02f;

    internal static void Advance(float seconds)
    {
      deltaTime = unscaledDeltaTime = seconds;
      exactTime += seconds;
    }
  }

  public enum KeyCode { Z, UpArrow, F4 }

  public static class Input
  {
    public static bool GetKeyUp(KeyCode key) => Host.keysUp.Contains(key);
    /// <summary>
    /// The set value comes back at once; Unity smooths keyboard axes toward it over several frames.
    /// </summary>
    public static float GetAxis(string axisName) => Host.axes.TryGetValue(axisName, out var v) ? v : 0;
  }

  public static class Application
  {
    static readonly List<string> gLevels = new List<string>();
    public static string loadedLevelName { get; internal set; } = "";
    public static bool isPlaying => true;
    // Kept for the host: the path of the last screenshot asked for.
    public static string lastScreenshot;

    public static int loadedLevel
    {
      get
      {
        // Indexes follow the order in which level names are first read here, not the build order
        // Unity uses, so LoadLevel(int) takes only indexes already handed out.
        if (!gLevels.Contains(loadedLevelName)) gLevels.Add(loadedLevelName);
        return gLevels.IndexOf(loadedLevelName);
      }
    }

    // The scene is cleared at the end of the frame; the host builds the level named here.
    public static void LoadLevel(string name)
    {
      loadedLevelName = name;
      Host.loadPending = true;
    }
    public static void LoadLevel(int index) => LoadLevel(gLevels[index]);
    public static void CaptureScreenshot(string filename) => lastScreenshot = filename;
  }

  // Values are kept as "i" or "f" and the number, one key a line, in a file.
  public static class PlayerPrefs
  {
    static string gFile;
    static Dictionary<string, string> gValues;

    // Host setting: PLAYERPREFS_FILE, else PlayerPrefs.txt in the working folder.
    public static string file
    {
      get => gFile ??= Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";
      set { gFile = value; gValues = null; }
    }

    static Dictionary<string, string> Values => gValues ??= File.Exists(file)
      ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
      : new Dictionary<string, string>();

    static string Get(string key, char type) =>
      Values.TryGetValue(key, out var v) && v[0] == type ? v.Substring(1) : null;
    static void Set(string key, char type, IFormattable v)
    {
      Values[key] = type + v.ToString(null, CultureInfo.InvariantCulture);
      File.WriteAllLines(file, Values.Select(p => p.Key + "\t" + p.Value));
    }

    public static int GetInt(string key, int defaultValue) =>
      Get(key, 'i') is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
    public static float GetFloat(string key, float defaultValue) =>
      Get(key, 'f') is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
    public static void SetInt(string key, int value) => Set(key, 'i', value);
    public static void SetFloat(string key, float value) => Set(key, 'f', value);

    public static void DeleteAll()
    {
      Values.Clear();
      File.WriteAllLines(file, new string[0]);
    }
  }

  public static class Screen
  {
    public static int width { get; private set; } = 1920;
    public static int height { get; private set; } = 1080;
    public static bool fullScreen { get; private set; }
    public static void SetResolution(int width, int height, bool fullscreen)
    {
      Screen.width = width;
      Screen.height = height;
      fullScreen = fullscreen;
    }
  }

  public static class QualitySettings
  {
    static int gLevel;
    public static int GetQualityLevel() => gLevel;
    public static void SetQualityLevel(int index) => gLevel = index;
  }
}
