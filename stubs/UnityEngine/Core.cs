// A stand-in for the Unity engine: its objects, components and coroutines, with only the members
// that src/ calls. It is not the engine; it lets the scripts run in a console host and in tests.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { name = name, gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
    }

    public class MonoBehaviour : Component
    {
        private readonly List<Routine> routines = new List<Routine>();

        /// <summary>Runs the routine up to its first yield; Scene.Frame resumes it.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Routine started = new Routine { body = routine };
            if (started.Step())
            {
                routines.Add(started);
            }
        }

        internal void ResumeCoroutines(float deltaTime)
        {
            foreach (Routine routine in routines.ToArray())
            {
                routine.wait -= deltaTime;
                // The small margin absorbs the rounding of summed float frame times.
                if (routine.wait <= 0.0001f && !routine.Step())
                {
                    routines.Remove(routine);
                }
            }
        }

        private class Routine
        {
            public IEnumerator body;
            public float wait;

            public bool Step()
            {
                if (!body.MoveNext())
                {
                    return false;
                }
                // yield null waits one frame, WaitForSeconds that much game time.
                wait = body.Current is WaitForSeconds delay ? delay.seconds : 0f;
                return true;
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
