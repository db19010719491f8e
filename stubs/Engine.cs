// Stand-in of Unity's player loop: not the engine. Each frame is one physics step of 0.02 s of game
// time, played at the wall clock's pace, and what a person would see and hear is printed.
using System.Collections;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 0.02f;
        public static float Time { get; private set; }
        public static readonly List<string> Log = new();
        internal static readonly List<GameObject> Scene = new();
        static readonly List<Pending> Waiting = new();
        static int FrameCount;

        class Pending
        {
            public MonoBehaviour By;
            public IEnumerator Routine;
            public string Method;
            public float Due;
            public int Frame;
        }

        // Plays frames for the given game time.
        public static void Run(float seconds)
        {
            var wallStart = DateTime.Now;
            float timeStart = Time;
            for (int i = 0; i < Math.Round(seconds / Step); i++)
            {
                Frame();
                var wait = wallStart.AddSeconds(Time - timeStart) - DateTime.Now;
                if (wait > TimeSpan.Zero) Thread.Sleep(wait);
            }
        }

        // Empties the scene, as loading a new one does.
        public static void Clear()
        {
            Scene.Clear();
            Waiting.Clear();
            Physics.Contacts.Clear();
            Log.Clear();
            Time = 0;
        }

        static void Frame()
        {
            FrameCount++;
            foreach (var b in Behaviours().Where(b => !b.Started))
            {
                b.Started = true;
                Send(b, "Start");
            }
            foreach (var b in Behaviours()) Send(b, "FixedUpdate");
            Physics.Simulate(Step);
            Time += Step;
            foreach (var b in Behaviours()) Send(b, "Update");
            foreach (var p in Waiting.Where(p => p.Frame < FrameCount && p.Due <= Time + 1e-4f).ToList())
            {
                Waiting.Remove(p);
                if (!p.By.Alive) continue;
                if (p.Routine != null) Resume(p.By, p.Routine);
                else Send(p.By, p.Method);
            }
        }

        static List<MonoBehaviour> Behaviours() =>
            Scene.Where(g => g.activeSelf).SelectMany(g => g.Components.OfType<MonoBehaviour>()).ToList();

        // Calls a script's message by name, private ones too; returns what it returns.
        internal static object Send(MonoBehaviour b, string message, params object[] args)
        {
            var method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null || !b.Alive) return null;
            return method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
        }

        internal static void Resume(MonoBehaviour by, IEnumerator routine)
        {
            // Any yielded value other than WaitForSeconds, null included, resumes on the next
            // frame here; Unity handles other yield instructions, such as a nested routine, in
            // their own ways.
            if (routine.MoveNext())
                Schedule(by, routine, null, routine.Current is WaitForSeconds w ? w.Seconds : 0);
        }

        internal static void Schedule(MonoBehaviour by, IEnumerator routine, string method, float delay) =>
            Waiting.Add(new Pending { By = by, Routine = routine, Method = method, Due = Time + delay, Frame = FrameCount });

        internal static void Print(Object o, string what)
        {
            string line = $"[{Time,6:F2}] {o.name}: {what}";
            Log.Add(line);
            Console.WriteLine(line);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) => Seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    public static class Application
    {
        /// <summary>
        /// The working directory here, unlike Unity, which gives a per-application data folder.
        /// </summary>
        public static string persistentDataPath => Directory.GetCurrentDirectory();
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }
}
