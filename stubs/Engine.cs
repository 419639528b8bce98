// Stand-in for the Unity engine's player loop: loads the scene that Build makes, then runs frames at 60
// per second of game time, with fixed steps and physics at 50 per second, timers and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        public static Action Build;
        public static bool quit;
        internal static bool loading, reload;
        internal static List<(MonoBehaviour b, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static List<(MonoBehaviour b, IEnumerator routine)> nextFrame = new List<(MonoBehaviour, IEnumerator)>(), endOfFrame = new List<(MonoBehaviour, IEnumerator)>();
        static double now, fixedNow;

        internal static IEnumerable<T> Active<T>() =>
            objects.Where(o => o.activeInHierarchy && o.Alive).SelectMany(o => o.components.OfType<T>());

        // Destroys the scene and builds it again; statics survive.
        public static void Load()
        {
            objects.Clear();
            invokes.Clear();
            nextFrame.Clear();
            endOfFrame.Clear();
            loading = true;
            Build();
            loading = false;
            foreach (GameObject o in objects.ToList())
                if (o.activeInHierarchy) o.Activate();
            StartAll();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60) && !quit; i++) Frame();
        }

        public static void Frame()
        {
            now += Time.timeScale / 60.0;
            Time.time = (float)now;
            int steps = 0;
            for (; fixedNow + 0.02 <= now + 1e-9; fixedNow += 0.02) steps++;
            Input.Next(steps > 0);
            StartAll();
            for (int i = 0; i < steps; i++)
            {
                Send("FixedUpdate");
                Physics2D.Step(0.02f);
            }
            Send("Update");
            foreach (var i in invokes.Where(i => i.time <= Time.time).ToList())
                if (invokes.Remove(i) && i.b) i.b.Call(i.method);
            Resume(nextFrame);
            Resume(endOfFrame);
            objects.RemoveAll(o => !o.Alive);
            if (reload)
            {
                reload = false;
                Load();
            }
        }

        static void Send(string message)
        {
            foreach (GameObject o in objects.ToList())
                if (o.activeInHierarchy && o.Alive) o.Send(message);
        }

        // Start runs once, before the first update of a script that is active by then.
        static void StartAll()
        {
            foreach (GameObject o in objects.ToList())
                foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
                    if (!b.started && b.awoken && o.activeInHierarchy)
                    {
                        b.started = true;
                        b.Call("Start");
                    }
        }

        // Runs a coroutine to its next yield: WaitForEndOfFrame resumes it at the end of this frame,
        // anything else in the next frame.
        internal static void Resume(MonoBehaviour b, IEnumerator routine)
        {
            if (routine.MoveNext()) (routine.Current is WaitForEndOfFrame ? endOfFrame : nextFrame).Add((b, routine));
        }

        static void Resume(List<(MonoBehaviour b, IEnumerator routine)> list)
        {
            var due = list.ToList();
            list.Clear();
            foreach (var (b, routine) in due)
                if (b) Resume(b, routine);
        }
    }
}
