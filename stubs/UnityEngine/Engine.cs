// Stand-in for the Unity engine (UnityEngine): maths, clock, input, the application and the
// device services that the scripts call. Nothing is rendered; the host example drives the frames.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    }

    public struct Vector2
    {
        public float x, y;
    }

    public struct Quaternion
    {
        /// <summary>
        /// All four parts are zero here, while Unity's identity has w equal to 1.
        /// </summary>
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Ray
    {
        public Vector3 origin;
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    // No physics: nothing is hit.
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            return false;
        }
    }

    // The screen shows world units one to one.
    public class Camera : Component
    {
        public float aspect = 1;

        public static Camera main
        {
            get
            {
                // Only the first object tagged MainCamera is tried; Unity takes the first enabled
                // camera with that tag.
                GameObject g = GameObject.FindGameObjectWithTag("MainCamera");
                return g == null ? null : g.GetComponent<Camera>();
            }
        }

        public static Camera mainCamera { get { return main; } }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }

        public Ray ScreenPointToRay(Vector3 position) { return new Ray { origin = position }; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class AudioSource : Component
    {
        /// <summary>
        /// Nothing is played here, only the object's name is logged; Unity plays the source's clip.
        /// </summary>
        public void Play() { Debug.Log("Ses: " + name); }
    }

    public static class Time
    {
        static Stopwatch saat = Stopwatch.StartNew();

        /// <summary>
        /// The clock runs on during a frame here, while Unity's Time.time holds the time the frame
        /// started.
        /// </summary>
        public static float time { get { return (float)saat.Elapsed.TotalSeconds; } }

        // The host starts the clock when the game starts.
        public static void Sifirla() { saat.Restart(); }
    }

    public static class Application
    {
        // The host's part: the level asked for, loaded by the host at the end of the frame, and the quit.
        public static int IstenenSeviye = -1;
        public static bool CikisIstendi;

        public static bool isEditor { get { return false; } }
        public static bool isWebPlayer { get { return false; } }

        public static void LoadLevel(int index) { IstenenSeviye = index; }

        public static void Quit() { CikisIstendi = true; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    // The mouse is moved by the host; there is no touch screen.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> degerler = new Dictionary<string, string>();

        public static void SetString(string key, string value) { degerler[key] = value; }

        public static string GetString(string key) { string d; return degerler.TryGetValue(key, out d) ? d : string.Empty; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    // Only a web player asks for a socket policy; there is none here.
    public static class Security
    {
        public static bool PrefetchSocketPolicy(string ip, int atPort, int timeout) { return false; }
    }

    public enum TouchScreenKeyboardType { Default }

    // No on-screen keyboard: none opens (active stays false), and it holds the text it was given.
    public class TouchScreenKeyboard
    {
        public bool active;
        public string text;

        public TouchScreenKeyboard(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            this.text = text;
        }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            return new TouchScreenKeyboard(text, keyboardType, autocorrection, multiline, secure, alert, textPlaceholder);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    // The bridge to Java: finds the C# stand-in of the Java class by its full name and calls its methods by name.
    public class AndroidJavaObject
    {
        protected Type sinif;
        protected object nesne;

        protected AndroidJavaObject() { }

        internal AndroidJavaObject(object nesne) { this.nesne = nesne; sinif = nesne.GetType(); }

        public void Call(string methodName, params object[] args) { Cagir(methodName, args); }

        public T Call<T>(string methodName, params object[] args) { return Donustur<T>(Cagir(methodName, args)); }

        protected object Cagir(string methodName, object[] args)
        {
            MethodInfo m = sinif.GetMethod(methodName);
            return m.Invoke(m.IsStatic ? null : nesne, args);
        }

        protected static T Donustur<T>(object sonuc)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(sonuc);
            return (T)sonuc;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if ((sinif = a.GetType(className)) != null) return;
            throw new Exception("ClassNotFoundException: " + className);
        }

        public T CallStatic<T>(string methodName, params object[] args) { return Donustur<T>(Cagir(methodName, args)); }
    }
}
