// Stand-in for Unity's coroutines and yield instructions, Time, Input, Debug, Application,
// Random and the script attributes. Written from the game's calls; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    /// <summary>
    /// A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what
    /// its top one waits on, checked by the player after each frame's Updates.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly MonoBehaviour owner;
        object wait;
        int waitFrame;
        float waitStart;
        internal bool done;

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            running.Add(coroutine);
            owner.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        internal void Stop()
        {
            done = true;
            running.Remove(this);
            owner.coroutines.Remove(this);
        }

        /// <summary>Whether what it waits on is met, from the frame after it was yielded.</summary>
        internal bool Ready()
        {
            if (done || Player.frame <= waitFrame) return false;
            switch (wait)
            {
                case WaitForSeconds w: return Time.time >= waitStart + w.seconds - 0.0001f;
                case WaitUntil w: return w.predicate();
                case Coroutine c: return c.done;
                case DG.Tweening.TweenWait w: return w.tween.IsDone;
                default: return true;
            }
        }

        /// <summary>Waiting on time, a frame or a tween: the game goes on without the player.</summary>
        internal bool Busy
        {
            get
            {
                if (done) return false;
                if (wait is Coroutine c) return c.done;
                if (wait is WaitUntil w) return w.predicate();
                return true;
            }
        }

        internal void Advance()
        {
            while (!done && stack.Count > 0)
            {
                var top = stack.Peek();
                bool moved = false;
                Messages.Guard(() => moved = top.MoveNext());
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                wait = top.Current;
                waitFrame = Player.frame;
                waitStart = Time.time;
                return;
            }
            Stop();
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }

        private static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>Wall-clock seconds since the stand-in started, apart from the frames' Time.time.</summary>
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
    }

    public static class Input
    {
        internal static readonly bool[] down = new bool[3];
        internal static readonly bool[] held = new bool[3];
        internal static readonly bool[] up = new bool[3];
        internal static float scroll;

        public static Vector3 mousePosition { get; internal set; } = new Vector3(960f, 540f, 0f);

        public static bool GetMouseButtonDown(int button) => down[button];

        public static bool GetMouseButton(int button) => held[button] || down[button];

        public static bool GetMouseButtonUp(int button) => up[button];

        /// <summary>
        /// Only "Mouse ScrollWheel" is read in this stub, and any other axis name gives 0. Unity
        /// instead reads the axes set up in its Input Manager and throws for a name that is not set
        /// up there.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scroll : 0f;

        internal static void EndFrame()
        {
            Array.Clear(down);
            Array.Clear(up);
            scroll = 0f;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Every level goes to standard error, with a "Warning: " or "Error: " prefix. Unity writes
        /// to its Console and log file instead.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class Application
    {
        /// <summary>
        /// This stub always gives the fixed "1.0". Unity's Application.version gives the version
        /// set in the Player Settings.
        /// </summary>
        public static string version => "1.0";
    }

    /// <summary>Named by a using alias in CardUI; the game draws its numbers from GameRng.</summary>
    public static class Random
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultExecutionOrder : Attribute
    {
        public DefaultExecutionOrder(int order)
        {
            this.order = order;
        }

        public int order { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MinAttribute : Attribute
    {
        public MinAttribute(float min)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }

        public string menuName { get; set; }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
