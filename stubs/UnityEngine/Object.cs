// Stand-in for the Unity engine (UnityEngine): the scene objects, components and messages that
// the scripts and the host example use. The host example (example/) plays the engine's loop.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool yok;
        string ad;

        public virtual string name { get { return ad; } set { ad = value; } }

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aBos = ReferenceEquals(a, null) || a.yok;
            bool bBos = ReferenceEquals(b, null) || b.yok;
            if (aBos || bBos) return aBos && bBos;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        /// <summary>
        /// Only a GameObject can be copied here, the rotation is ignored and the copy's name gets
        /// no "(Clone)" suffix, unlike Unity's Instantiate.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject kopya = ((GameObject)original).Kopyala(null);
            kopya.transform.position = position;
            return kopya;
        }

        /// <summary>
        /// Destroyed at once and without any OnDestroy call, unlike Unity, which waits until the
        /// end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject)
                ((GameObject)obj).Yoket();
            else if (obj is Component)
            {
                Component c = (Component)obj;
                c.yok = true;
                c.gameObject.bilesenler.Remove(c);
            }
        }

        // An array of the asked type: GameScene casts it `as TasSp[]`.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> bulunan = new List<Object>();
            foreach (GameObject g in GameObject.sahne)
            {
                if (type.IsInstanceOfType(g)) bulunan.Add(g);
                foreach (Component c in g.bilesenler)
                    if (type.IsInstanceOfType(c)) bulunan.Add(c);
            }
            Array dizi = Array.CreateInstance(type, bulunan.Count);
            for (int i = 0; i < bulunan.Count; i++) dizi.SetValue(bulunan[i], i);
            return (Object[])dizi;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> sahne = new List<GameObject>();
        internal List<Component> bilesenler = new List<Component>();
        public string tag = "Untagged";
        public Transform transform;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool sahnede)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (sahnede) sahne.Add(this);
        }

        // A prefab: an object that is not in the scene.
        public static GameObject Prefab(string name) { return new GameObject(name, false); }

        /// <summary>
        /// No Awake is called on the new component, unlike Unity, which calls it at once on an
        /// active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            bilesenler.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in bilesenler)
                if (c is T) return (T)c;
            return null;
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        // Finds an object by name, or by a path of names from a root ("NickBox/TxtBox").
        public static GameObject Find(string name)
        {
            string[] yol = name.Split('/');
            foreach (GameObject g in sahne)
            {
                if (g.name != yol[0]) continue;
                Transform t = g.transform;
                for (int i = 1; i < yol.Length && t != null; i++) t = t.FindChild(yol[i]);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] bulunan = FindGameObjectsWithTag(tag);
            return bulunan.Length > 0 ? bulunan[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return sahne.FindAll(g => g.tag == tag).ToArray();
        }

        // Calls the method on every behaviour of the object; Unity's SendMessage.
        public void SendMessage(string methodName, object value = null)
        {
            // When a value is given, a receiver that takes no parameters is not called, unlike
            // Unity, which calls it and drops the argument.
            bool alan = false;
            foreach (Component c in bilesenler.ToArray())
                if (c is MonoBehaviour && Cagir(c, methodName, value == null ? new object[0] : new[] { value }))
                    alan = true;
            if (!alan) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // The host's call of a behaviour's message (Start, Update, OnMouseDown...); false when it has none.
        public static bool Cagir(Component c, string metod, params object[] args)
        {
            MethodInfo m = c.GetType().GetMethod(metod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, Array.ConvertAll(args, a => a.GetType()), null);
            if (m == null) return false;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            return true;
        }

        internal GameObject Kopyala(Transform ust)
        {
            GameObject kopya = new GameObject(name, true);
            kopya.tag = tag;
            kopya.bilesenler.Clear();
            foreach (Component c in bilesenler)
            {
                // A shallow copy: fields that refer into the copied hierarchy, and list fields,
                // stay shared with the original, where Unity's Instantiate points them at the
                // clone and copies serialized lists.
                Component k = c.Kopya();
                k.gameObject = kopya;
                kopya.bilesenler.Add(k);
                if (k is Transform)
                {
                    kopya.transform = (Transform)k;
                    kopya.transform.cocuklar = new List<Transform>();
                    kopya.transform.ust = null;
                }
            }
            if (ust != null) kopya.transform.parent = ust;
            foreach (Transform t in transform.cocuklar)
                t.gameObject.Kopyala(kopya.transform);
            return kopya;
        }

        internal void Yoket()
        {
            foreach (Transform t in transform.cocuklar.ToArray()) t.gameObject.Yoket();
            if (transform.ust != null) transform.ust.cocuklar.Remove(transform);
            yok = true;
            foreach (Component c in bilesenler) c.yok = true;
            sahne.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

        internal Component Kopya() { return (Component)MemberwiseClone(); }
    }

    public class MonoBehaviour : Component
    {
        public Camera camera { get { return GetComponent<Camera>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component
    {
        internal Transform ust;
        internal List<Transform> cocuklar = new List<Transform>();
        Vector3 yerel;
        public Vector3 localScale = new Vector3(1, 1, 1);

        // World position: the parent's position plus the local offset.
        public Vector3 position
        {
            // The parent's rotation and localScale are not applied, unlike Unity's world position.
            get { return ust == null ? yerel : ust.position + yerel; }
            set { yerel = ust == null ? value : value - ust.position; }
        }

        public Transform parent
        {
            get { return ust; }
            set
            {
                Vector3 dunya = position;
                if (ust != null) ust.cocuklar.Remove(this);
                ust = value;
                if (ust != null) ust.cocuklar.Add(this);
                position = dunya;
            }
        }

        public Transform FindChild(string name)
        {
            return cocuklar.Find(t => t.name == name);
        }
    }
}
