// A stand-in for the Unity engine's own part: it loads a scene's fields, then runs the scripts'
// lifecycle, frames and coroutines, as the engine does. The example host and the tests drive it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Scene
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly List<GameObject> objects = new List<GameObject>();

        public Scene()
        {
            Application.quitRequested = false;
        }

        public IReadOnlyList<GameObject> gameObjects => objects;

        public GameObject Add(string name)
        {
            GameObject gameObject = new GameObject(name);
            objects.Add(gameObject);
            return gameObject;
        }

        public GameObject Find(string name) =>
            objects.Find(o => o.name == name) ?? throw new ArgumentException($"no object named {name}");

        /// <summary>Sets a serialized field, public or private, as loading the scene does.</summary>
        public static void Set(Object script, string field, object value)
        {
            FieldInfo info = script.GetType().GetField(field, Members)
                ?? throw new ArgumentException($"{script.GetType().Name} has no field {field}");
            info.SetValue(script, value);
        }

        /// <summary>Awake on every script, then Start on every script.</summary>
        public void Start()
        {
            Call(Scripts(), "Awake");
            Call(Scripts(), "Start");
        }

        /// <summary>One frame: Update on the scripts of active objects, then their coroutines resume.</summary>
        public void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            MonoBehaviour[] active = Scripts().Where(s => s.gameObject.activeSelf).ToArray();
            Call(active, "Update");
            foreach (MonoBehaviour script in active)
            {
                script.ResumeCoroutines(deltaTime);
            }
        }

        /// <summary>OnDestroy on every script, as the engine does on quitting.</summary>
        public void Destroy()
        {
            Call(Scripts(), "OnDestroy");
        }

        private MonoBehaviour[] Scripts() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();

        private static void Call(IEnumerable<MonoBehaviour> scripts, string method)
        {
            foreach (MonoBehaviour script in scripts)
            {
                // The lifecycle methods are private in the scripts, so they are found by name.
                script.GetType().GetMethod(method, Members, Type.EmptyTypes)
                    ?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }
    }
}
