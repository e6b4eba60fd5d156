// The Unity player's part, not Unity's API: keeps the live MonoBehaviours, sends their messages by
// reflection as the engine does, and runs frames of 1/60 s. The start (stubs/Player) and tests drive it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 60f;
        private static readonly List<Behaviour> Behaviours = new List<Behaviour>();
        private static readonly List<Object> ToDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Queue<Action> MainThread = new Queue<Action>();

        /// <summary>Requests on the real network not answered yet: while there are any, frames pass in real time.</summary>
        internal static int InFlight;

        public static int ExceptionCount { get; private set; }
        public static bool QuitRequested { get; internal set; }

        internal static void Register(Behaviour b) { Behaviours.Add(b); }

        internal static void Unregister(Behaviour b, bool wasActive)
        {
            if (!Behaviours.Remove(b)) return;
            if (wasActive && b.enabled && b.awoken) b.Send("OnDisable");
            if (b.awoken) b.Send("OnDestroy");
        }

        internal static T[] Live<T>() { return Behaviours.OfType<T>().ToArray(); }

        internal static void Destroy(Object obj) { if (!ToDestroy.Contains(obj)) ToDestroy.Add(obj); }

        /// <summary>Runs an action on the main thread at the start of the next frame.</summary>
        public static void Post(Action action) { lock (MainThread) MainThread.Enqueue(action); }

        internal static void Send(Behaviour b, string message, object[] args)
        {
            var key = (b.GetType(), message);
            if (!Methods.TryGetValue(key, out var method))
            {
                for (var t = b.GetType(); t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                Methods[key] = method;
            }
            if (method == null) return;
            try { method.Invoke(b, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        public static void LogException(Exception e)
        {
            ExceptionCount++;
            Console.Error.WriteLine(e);
        }

        /// <summary>Sends a message to every live behaviour whose GameObject is active.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (var b in Behaviours.ToList())
                if (!b.destroyed && b.gameObject.activeInHierarchy) b.Send(message, args);
        }

        public static void RunFrame()
        {
            Time.Advance(FrameTime);
            while (true)
            {
                Action action;
                lock (MainThread) { if (MainThread.Count == 0) break; action = MainThread.Dequeue(); }
                try { action(); } catch (Exception e) { LogException(e); }
            }
            // Start and Update go out one behaviour at a time. A behaviour later in the list may
            // therefore get Start after an earlier one has already had Update in the same frame,
            // while Unity sends every pending Start before any Update of that frame.
            foreach (var b in Behaviours.Where(Updates).ToList())
            {
                if (!Updates(b)) continue;
                if (!b.started) { b.started = true; b.Send("Start"); }
                if (Updates(b)) b.Send("Update");
            }
            Input.EndFrame();
            foreach (var obj in ToDestroy.ToList()) Object.DestroyImmediate(obj);
            ToDestroy.Clear();
        }

        private static bool Updates(Behaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        public static void Run(float seconds)
        {
            for (var i = 0; i < (int)Math.Round(seconds / FrameTime) && !QuitRequested; i++)
            {
                if (InFlight > 0) System.Threading.Thread.Sleep((int)(FrameTime * 1000));
                RunFrame();
            }
        }
    }
}
