// A stand-in for the Unity engine's UI and events: only the members that src/ calls.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase<TCall> where TCall : System.Delegate
    {
        protected readonly List<TCall> calls = new List<TCall>();

        public void AddListener(TCall call) => calls.Add(call);

        public void RemoveListener(TCall call) => calls.Remove(call);

        public void RemoveAllListeners() => calls.Clear();
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke()
        {
            // A copy, so that a listener may add or remove listeners.
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Image : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Slider : Component
    {
        private float current;
        private float min;
        private float max = 1f;

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public float minValue
        {
            get => min;
            // Changing the range re-clamps the value without calling onValueChanged; Unity's
            // Slider calls it when the clamp changes the value.
            set { min = value; SetValueWithoutNotify(current); }
        }

        public float maxValue
        {
            get => max;
            set { max = value; SetValueWithoutNotify(current); }
        }

        /// <summary>Clamped into minValue..maxValue; onValueChanged is called only when it changes.</summary>
        public float value
        {
            get => current;
            set
            {
                float before = current;
                SetValueWithoutNotify(value);
                if (current != before)
                {
                    onValueChanged.Invoke(current);
                }
            }
        }

        public void SetValueWithoutNotify(float input)
        {
            current = Mathf.Clamp(input, min, max);
        }
    }
}
