// Stand-in for the Unity engine: the scene's objects and the frame loop that a host drives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Repeat
        {
            public MonoBehaviour behaviour;
            public string method;
            public double due;
            public float rate;
        }

        /// <summary>Every live game object, prefabs included, in the order they were made.</summary>
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Repeat> invokes = new List<Repeat>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        private static HashSet<(SpriteRenderer, SpriteRenderer)> touching = new HashSet<(SpriteRenderer, SpriteRenderer)>();
        /// <summary>Seconds since the scene was loaded.</summary>
        internal static double time;

        /// <summary>Empties the scene for a new one.</summary>
        public static void Reset()
        {
            objects.Clear();
            invokes.Clear();
            destroyed.Clear();
            started.Clear();
            touching.Clear();
            time = 0;
        }

        internal static bool IsUnder(Transform child, Transform ancestor) => child != null && (child == ancestor || IsUnder(child.parent, ancestor));

        /// <summary>The components of type T on active game objects.</summary>
        public static List<T> Active<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        /// <summary>
        /// One frame of Time.deltaTime: Start on behaviours not yet started, Update, the InvokeRepeating calls that
        /// are due, OnCollisionEnter2D for sprites whose bounds began to overlap, then removal of destroyed objects.
        /// </summary>
        public static void Frame()
        {
            time += Time.deltaTime;
            var behaviours = Active<MonoBehaviour>();
            foreach (var behaviour in behaviours)
                if (behaviour.gameObject.activeInHierarchy && started.Add(behaviour))
                    Call(behaviour, "Start");
            foreach (var behaviour in behaviours)
                if (behaviour.gameObject.activeInHierarchy)
                    Call(behaviour, "Update");
            foreach (var repeat in invokes.ToList())
                if (repeat.due <= time && repeat.behaviour.gameObject.activeInHierarchy)
                {
                    repeat.due += repeat.rate;
                    Call(repeat.behaviour, repeat.method);
                }
            var renderers = Active<SpriteRenderer>();
            var overlapping = new HashSet<(SpriteRenderer, SpriteRenderer)>();
            for (int i = 0; i < renderers.Count; i++)
                for (int j = i + 1; j < renderers.Count; j++)
                {
                    var pair = (renderers[i], renderers[j]);
                    if (Overlap(renderers[i].bounds, renderers[j].bounds) && overlapping.Add(pair) && !touching.Contains(pair))
                    {
                        Collide(renderers[i].gameObject, renderers[j].gameObject);
                        Collide(renderers[j].gameObject, renderers[i].gameObject);
                    }
                }
            touching = overlapping;
            objects.RemoveAll(o => destroyed.Any(gone => IsUnder(o.transform, gone.transform)));
            destroyed.Clear();
        }

        private static bool Overlap(Bounds a, Bounds b) =>
            Math.Abs(a.center.x - b.center.x) < (a.size.x + b.size.x) / 2 && Math.Abs(a.center.y - b.center.y) < (a.size.y + b.size.y) / 2;

        private static void Collide(GameObject self, GameObject other)
        {
            foreach (var behaviour in self.components.OfType<MonoBehaviour>().ToList())
                Call(behaviour, "OnCollisionEnter2D", new Collision2D { gameObject = other });
        }

        /// <summary>Calls a behaviour's method by name if it has one; an exception is logged and the frame goes on.</summary>
        private static void Call(MonoBehaviour behaviour, string method, params object[] arguments)
        {
            try
            {
                behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, arguments);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }
    }
}
