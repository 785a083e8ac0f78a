// Stand-in for the Unity engine: objects, components and the other engine members that the scripts call.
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
        public virtual string name { get; set; }

        /// <summary>
        /// Clones the object with its children and components, named "name(Clone)". Fields that referred to
        /// parts of the original point at the clone's parts; everything else stays shared.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            var root = (GameObject)(Object)original;
            var copies = new Dictionary<Object, Object>();
            foreach (var part in Engine.objects.Where(o => Engine.IsUnder(o.transform, root.transform)).ToList())
            {
                var copy = (GameObject)part.MemberwiseClone();
                copies[part] = copy;
                copy.components = part.components.Select(c => (Component)c.MemberwiseClone()).ToList();
                for (int i = 0; i < copy.components.Count; i++)
                    copies[part.components[i]] = copy.components[i];
                Engine.objects.Add(copy);
            }
            foreach (var copy in copies.Values)
                for (var type = copy.GetType(); type != null; type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(copy) is Object value && copies.TryGetValue(value, out var replacement))
                            field.SetValue(copy, replacement);
            var clone = (GameObject)copies[root];
            clone.name += "(Clone)";
            clone.isPrefab = false;
            clone.transform.parent = parent;
            clone.transform.position = position;
            return (T)(Object)clone;
        }

        /// <summary>Removes the game object and its children at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.destroyed.Add((GameObject)obj);
    }

    public class GameObject : Object
    {
        public List<Component> components = new List<Component>();
        public Transform transform;
        public string tag = "Untagged";
        public bool activeSelf = true;
        /// <summary>Set by the host: keeps this object and its children out of the scene, as a prefab asset.</summary>
        public bool isPrefab;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy =>
            activeSelf && !isPrefab && Engine.objects.Contains(this) && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>Adds a component whose serialized lists and arrays start empty rather than null.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            foreach (var field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && field.GetValue(component) == null)
                {
                    if (field.FieldType.IsArray)
                        field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                    else if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                        field.SetValue(component, Activator.CreateInstance(field.FieldType));
                }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>The components of type T on this object and all below it; inactive ones only when asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            Engine.objects.Where(o => Engine.IsUnder(o.transform, transform) && (includeInactive || o.activeInHierarchy)).SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    public class MonoBehaviour : Component
    {
        /// <summary>Calls the named method after delay seconds, then every rate seconds.</summary>
        public void InvokeRepeating(string methodName, float delay, float rate) =>
            Engine.invokes.Add(new Engine.Repeat { behaviour = this, method = methodName, due = Engine.time + delay, rate = rate });
    }

    /// <summary>Position is in world units (screen pixels for UI), kept relative to the parent.</summary>
    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        private Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var keep = position;
                parentTransform = value;
                position = keep;
            }
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) => this.position = position;

        /// <summary>The children, inactive ones included.</summary>
        public IEnumerator GetEnumerator() => Engine.objects.Where(o => o.transform.parent == this).Select(o => o.transform).ToList().GetEnumerator();
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;

        /// <summary>The sprite's size times the local scale, centred on the position.</summary>
        public Bounds bounds =>
            new Bounds(transform.position, new Vector3(sprite.size.x * transform.localScale.x, sprite.size.y * transform.localScale.y));
    }

    public class Sprite : Object
    {
        /// <summary>Size in world units at a scale of 1.</summary>
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    /// <summary>An orthographic camera looking along +z at a screen of a fixed size in pixels.</summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;
        public int pixelWidth = 1080, pixelHeight = 1920;

        /// <summary>The first active camera tagged "MainCamera".</summary>
        public static Camera main => Engine.Active<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");

        private float pixelsPerUnit => pixelHeight / (2 * orthographicSize);

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            var eye = transform.position;
            return new Vector3(eye.x + (point.x - pixelWidth / 2f) / pixelsPerUnit, eye.y + (point.y - pixelHeight / 2f) / pixelsPerUnit, eye.z + point.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            var eye = transform.position;
            return new Vector3((point.x - eye.x) * pixelsPerUnit + pixelWidth / 2f, (point.y - eye.y) * pixelsPerUnit + pixelHeight / 2f, point.z - eye.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 point) => ScreenToWorldPoint(new Vector3(point.x * pixelWidth, point.y * pixelHeight, point.z));
    }

    /// <summary>Set by the host before each frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static HashSet<string> buttonsHeld = new HashSet<string>(), keysDown = new HashSet<string>();

        public static bool GetButton(string buttonName) => buttonsHeld.Contains(buttonName);

        public static bool GetKeyDown(string name) => keysDown.Contains(name);
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        private static string dataPath;

        /// <summary>A per-user folder unless the host points it elsewhere; it is created when asked for.</summary>
        public static string persistentDataPath
        {
            get => Directory.CreateDirectory(dataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "planets")).FullName;
            set => dataPath = value;
        }
    }
}
