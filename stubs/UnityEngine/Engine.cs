// Stand-in for the Unity engine, not Unity itself: the frame loop. Each frame runs the scripts'
// Start and Update, then the Invokes and coroutines that are due, on a fixed frame time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.05f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<Pending> routines = new List<Pending>();
        internal static double now;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// A pending Invoke, or a running coroutine with its steps.
        /// </summary>
        internal class Pending
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public IEnumerator steps;
        }

        /// <summary>
        /// Loads a scene afresh (no objects, no pending Invokes or coroutines, time at 0): build
        /// creates its objects, and the first frame runs.
        /// </summary>
        public static void LoadScene(Action build)
        {
            roots.Clear();
            behaviours.Clear();
            invokes.Clear();
            routines.Clear();
            now = 0;
            build();
            Frame();
        }

        /// <summary>
        /// Runs frames for that much game time.
        /// </summary>
        public static void RunFrames(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
            {
                Frame();
            }
        }

        internal static void Frame()
        {
            behaviours.RemoveAll(b => b.destroyed);
            foreach (MonoBehaviour b in behaviours.ToArray().Where(b => !b.started && b.gameObject.activeInHierarchy))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.ToArray().Where(b => b.started))
            {
                if (!b.destroyed && b.gameObject.activeInHierarchy)
                {
                    Call(b, "Update");
                }
            }
            now += FrameTime;
            foreach (Pending p in invokes.Where(p => p.due <= now + 1e-6).OrderBy(p => p.due).ToList())
            {
                if (invokes.Remove(p) && !p.owner.destroyed)
                {
                    Call(p.owner, p.method);
                }
            }
            foreach (Pending r in routines.Where(r => r.due <= now + 1e-6).ToList())
            {
                Step(r);
            }
        }

        /// <summary>
        /// Goes on after WaitForSeconds, or after one frame for any other yield; stops once its
        /// object is inactive or destroyed.
        /// </summary>
        internal static void Step(Pending r)
        {
            bool more = false;
            if (r.steps != null && routines.Contains(r) && !r.owner.destroyed && r.owner.gameObject.activeInHierarchy)
            {
                Run(() => more = r.steps.MoveNext());
            }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            r.due = now + (r.steps.Current is WaitForSeconds w ? w.seconds : FrameTime / 2);
        }

        internal static MethodInfo Find(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, name)] = m;
            }
            return m;
        }

        internal static void Call(MonoBehaviour script, string method)
        {
            MethodInfo m = Find(script.GetType(), method);
            if (m != null)
            {
                Run(() => m.Invoke(script, null));
            }
        }

        /// <summary>
        /// As in Unity, an exception in a script is logged and the game goes on.
        /// </summary>
        internal static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError(e is TargetInvocationException t ? t.InnerException : e);
            }
        }
    }
}
