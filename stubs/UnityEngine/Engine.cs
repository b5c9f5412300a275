// Stand-in for the Unity player loop: the host advances frames with Engine.Step, which runs
// Start, FixedUpdate, the 2D physics step, Update, Invoke, coroutines and animators.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        internal static int frame;
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Pending
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due;
        }

        /// <summary>Runs whole frames of 1/60 s for the given time, at least one.</summary>
        public static void Step(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++)
                Frame();
        }

        /// <summary>Sends a message such as OnApplicationQuit to every live MonoBehaviour.</summary>
        public static void SendToAll(string method, object value = null)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b is MonoBehaviour mb && b.live)
                    Call(mb, method, value, true);
        }

        /// <summary>Calls a method of a MonoBehaviour by name, without arguments.</summary>
        public static void Invoke(MonoBehaviour target, string method)
        {
            // Unity's Invoke needs a parameterless method, but here a method with one parameter is
            // called too, with that parameter's default value.
            Call(target, method, null, false);
        }

        /// <summary>For the host: every object of the scene, in the order they were made.</summary>
        public static List<GameObject> Objects()
        {
            return GameObject.all.ToList();
        }

        /// <summary>For the host: an object by name or path, an active one first, else a hidden
        /// one.</summary>
        public static GameObject FindAny(string path)
        {
            return GameObject.Find(path, false) ?? GameObject.Find(path, true);
        }

        /// <summary>For the host: calls a method on every MonoBehaviour of an object, active or
        /// not.</summary>
        public static void CallAll(GameObject go, string method, object value)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb)
                    Call(mb, method, value, true);
        }

        static void Frame()
        {
            frame++;
            Time.time += FrameTime;
            foreach (MonoBehaviour mb in Live())
                if (!mb.started && mb.live)
                {
                    mb.started = true;
                    Call(mb, "Start", null, false);
                }
            foreach (MonoBehaviour mb in Live())
                if (mb.live)
                    Call(mb, "FixedUpdate", null, false);
            Physics2D.Simulate(FrameTime);
            foreach (MonoBehaviour mb in Live())
                if (mb.live && mb.started)
                    Call(mb, "Update", null, false);
            foreach (Pending p in invokes.Where(p => p.due <= Time.time + 1e-4f).ToList())
            {
                invokes.Remove(p);
                if (!p.owner.gameObject.destroyed)
                    Call(p.owner, p.method, null, false);
            }
            foreach (Coroutine co in coroutines.ToList())
                if (coroutines.Contains(co) && co.lastFrame < frame && co.resumeAt <= Time.time + 1e-4f)
                    Advance(co);
            foreach (Behaviour b in behaviours.ToArray())
                if (b.live && b.enabled)
                {
                    if (b is Animator animator)
                        animator.Tick(FrameTime);
                    else if (b is Animation animation)
                        animation.Tick(FrameTime);
                }
            Input.EndFrame();
        }

        static List<MonoBehaviour> Live()
        {
            return behaviours.OfType<MonoBehaviour>().Where(mb => mb.live && mb.enabled).ToList();
        }

        internal static void Advance(Coroutine co)
        {
            co.lastFrame = frame;
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                coroutines.Remove(co);
                return;
            }
            // Any yielded value other than WaitForSeconds, such as a nested IEnumerator, waits
            // only one frame here, while Unity waits for a nested routine to finish.
            co.resumeAt = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
        }

        /// <summary>Awake and OnEnable for the active part of a newly activated subtree, parent
        /// first; objects that an earlier Awake deactivated are skipped.</summary>
        internal static void Activate(GameObject root)
        {
            foreach (GameObject go in root.Subtree(false))
                foreach (Component c in go.components.ToArray())
                    if (go.activeInHierarchy)
                        Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b))
                return;
            if (!b.awoken)
            {
                b.awoken = true;
                behaviours.Add(b);
                if (b is MonoBehaviour mb)
                    Call(mb, "Awake", null, false);
            }
            if (b.enabled && !b.live && b.gameObject.activeInHierarchy && !b.gameObject.destroyed)
                EnableComponent(b);
        }

        internal static void EnableComponent(Behaviour b)
        {
            b.live = true;
            if (b is MonoBehaviour mb)
                Call(mb, "OnEnable", null, false);
            else
                b.EngineEnable();
        }

        internal static void DisableComponent(Component c)
        {
            if (!(c is Behaviour b) || !b.live)
                return;
            b.live = false;
            if (b is MonoBehaviour mb)
            {
                coroutines.RemoveAll(co => co.owner == mb);
                Call(mb, "OnDisable", null, false);
            }
            else
                b.EngineDisable();
        }

        internal static void Disable(GameObject root)
        {
            foreach (GameObject go in root.Subtree(false).ToList())
                foreach (Component c in go.components.ToArray())
                    DisableComponent(c);
        }

        internal static void Forget(Component c)
        {
            if (c is Behaviour b)
            {
                b.live = false;
                behaviours.Remove(b);
            }
            coroutines.RemoveAll(co => co.owner == c);
            invokes.RemoveAll(p => p.owner == c);
        }

        /// <summary>Calls a message method by name, as Unity does; an exception is reported and
        /// the frame goes on.</summary>
        internal static void Call(MonoBehaviour mb, string name, object value, bool withArgument)
        {
            MethodInfo m = Lookup(mb.GetType(), name);
            if (m == null)
                return;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new object[] { withArgument && value != null ? value : DefaultOf(ps[0].ParameterType) };
            try
            {
                m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        static object DefaultOf(Type t)
        {
            return t.IsValueType ? Activator.CreateInstance(t) : null;
        }

        internal static MethodInfo Lookup(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null)
                    break;
            }
            methods[(type, name)] = found;
            return found;
        }

        static void Report(Exception e)
        {
            Console.WriteLine("error: " + e);
        }
    }

    public static class Time
    {
        public static float time;
        /// <summary>
        /// Always 1/60 s here, while in Unity deltaTime follows the real frame time and
        /// fixedDeltaTime defaults to 0.02 s.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime; } }
        public static float fixedDeltaTime { get { return Engine.FrameTime; } }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
