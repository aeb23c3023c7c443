// A plain stand-in for the Unity engine: only the members that src/ calls and that stubs/Player
// needs. Nothing is drawn or heard: GUI calls record a line each, sounds and logs are printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component
    {
        public GameObject gameObject;
        public bool enabled = true;

        public Renderer renderer => gameObject.GetComponent<Renderer>();
        public Light light => gameObject.GetComponent<Light>();
        public AudioSource audio => gameObject.GetComponent<AudioSource>();
    }

    public class MonoBehaviour : Component
    {
    }

    public class GameObject
    {
        // The objects of the loaded scene.
        public static List<GameObject> scene = new List<GameObject>();

        public string tag;
        public List<Component> components = new List<Component>();

        public GameObject()
        {
            scene.Add(this);
        }

        public Camera camera => GetComponent<Camera>();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject FindGameObjectWithTag(string tag) => scene.Find(o => o.tag == tag);
    }

    public class Camera : Component
    {
    }

    public class Renderer : Component
    {
    }

    public class Light : Component
    {
        public float range;
        public float intensity;
    }

    public class AudioClip
    {
        // A blank placeholder with a name.
        public string name;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool isPlaying;

        public void Play()
        {
            // Prints the clip's name here, where Unity plays the sound and writes nothing to the
            // console.
            Console.WriteLine("play " + clip.name);
            isPlaying = true;
        }

        public void Stop()
        {
            if (isPlaying)
            {
                Console.WriteLine("stop " + clip.name);
            }
            isPlaying = false;
        }
    }

    public record struct Rect(float x, float y, float width, float height);

    public class GUIStyle
    {
    }

    public static class GUI
    {
        // What this OnGUI pass drew, and where its click is (-1 when none).
        public static List<string> lines = new List<string>();
        public static float clickX = -1;
        public static float clickY = -1;

        static void Record(string kind, Rect position, string text)
        {
            lines.Add($"{kind} ({position.x}, {position.y}, {position.width}, {position.height}) {text.Replace("\n", "\\n")}");
        }

        public static void Label(Rect position, string text, GUIStyle style) => Record("Label", position, text);

        public static void Box(Rect position, string text, GUIStyle style = null) => Record("Box", position, text);

        public static bool Button(Rect position, string text)
        {
            Record("Button", position, text);
            return clickX >= position.x && clickX < position.x + position.width
                && clickY >= position.y && clickY < position.y + position.height;
        }

        public static void BeginGroup(Rect position, string text, GUIStyle style) => Record("Group", position, text);

        public static void EndGroup() => lines.Add("EndGroup");
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 800 by 600 in this stub, where Unity reports the size of the real game window.
        /// </summary>
        public static int width = 800;
        public static int height = 600;
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Cos(float f) => (float)Math.Cos(f);
    }

    public static class Input
    {
        public static bool jumpDown;

        /// <summary>
        /// Only "Jump" is known here and any other name gives false, whereas Unity throws for a
        /// button that is not set up in its input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttonName == "Jump" && jumpDown;

        public static bool GetMouseButtonDown(int button) => button == 0 && GUI.clickX >= 0;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        // Loaded by the player at the end of the frame; -1 when none is asked for.
        public static int levelToLoad = -1;

        public static void LoadLevel(int index) => levelToLoad = index;
    }
}
