// Stand-in for the Unity engine (not the real one): the player loop that calls the scripts of the
// running scene. The host program runs it in real time; a test can step it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Player
    {
        public const float fixedDeltaTime = 0.02f;

        /// <summary>The root objects of the running scene.</summary>
        public static readonly List<GameObject> scene = new List<GameObject>();
        internal static bool quit;

        /// <summary>Every object of the scene whose own flag is set, parents before children.</summary>
        public static List<GameObject> Active()
        {
            var found = new List<GameObject>();
            foreach (GameObject root in scene.ToArray())
                Walk(root.transform, found);
            return found;
        }

        static void Walk(Transform transform, List<GameObject> found)
        {
            if (transform.gameObject.active)
                found.Add(transform.gameObject);
            foreach (Transform child in transform.children)
                Walk(child, found);
        }

        /// <summary>The running scripts, each started once before its first update.</summary>
        static List<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> scripts = Active().SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(s => s.enabled).ToList();
            List<MonoBehaviour> starting = scripts.Where(s => !s.started).ToList();
            starting.ForEach(s => s.started = true);
            Send(starting, "Start");
            return scripts;
        }

        static void Send(List<MonoBehaviour> scripts, string message)
        {
            foreach (MonoBehaviour script in scripts)
            {
                MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null && !script.destroyed)
                    method.Invoke(script, null);
            }
        }

        /// <summary>One fixed step: FixedUpdate for every running script, then each Rigidbody moves.</summary>
        public static void Step()
        {
            Send(Scripts(), "FixedUpdate");
            foreach (GameObject body in Active())
            {
                Rigidbody rigidbody = body.GetComponent<Rigidbody>();
                if (rigidbody != null)
                    body.transform.position += rigidbody.velocity * fixedDeltaTime;
            }
        }

        /// <summary>
        /// One frame with its input event: Update, then OnGUI. After a frame in which
        /// Application.Quit was called, every script gets OnApplicationQuit and this returns false.
        /// </summary>
        public static bool Frame(Event input)
        {
            Event.current = input ?? new Event();
            List<MonoBehaviour> scripts = Scripts();
            Send(scripts, "Update");
            GUI.drawn.Clear();
            Send(scripts, "OnGUI");
            if (!quit)
                return true;
            quit = false;
            Send(Scripts(), "OnApplicationQuit");
            return false;
        }

        /// <summary>Runs in real time, a frame at a time with the next input, until Quit.</summary>
        public static void Run(Func<Event> input)
        {
            Stopwatch clock = Stopwatch.StartNew();
            double fixedTime = 0;
            do
            {
                for (; fixedTime <= clock.Elapsed.TotalSeconds; fixedTime += fixedDeltaTime)
                    Step();
                Thread.Sleep(10);
            } while (Frame(input()));
        }
    }
}
