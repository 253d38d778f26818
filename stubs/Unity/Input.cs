// Stand-in for Unity's Input System package (not Unity): a PlayerInput holding action maps, whose
// actions the console player sends as "Send Messages" does, and a gamepad whose motors print.
using System;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        /// <param name="pressAndRelease">A button whose release is sent too (Unity's Press interaction, "Press And Release").</param>
        public InputAction(string name, bool pressAndRelease = false)
        {
            this.name = name;
            this.pressAndRelease = pressAndRelease;
        }

        public string name { get; }
        internal bool pressAndRelease;
    }

    public class InputActionMap
    {
        internal readonly InputAction[] actions;

        public InputActionMap(string name, params InputAction[] actions)
        {
            this.name = name;
            this.actions = actions;
        }

        public string name { get; }
        public bool enabled { get; private set; }
        public void Enable() => enabled = true;
        public void Disable() => enabled = false;
    }

    public class InputActionAsset
    {
        internal readonly InputActionMap[] maps;

        public InputActionAsset(params InputActionMap[] maps) { this.maps = maps; }

        public InputActionMap FindActionMap(string nameOrId) => maps.FirstOrDefault(m => m.name == nameOrId);
    }

    public class InputValue
    {
        readonly object value;

        internal InputValue(object value) { this.value = value; }

        public bool isPressed => value is bool pressed && pressed;
        public T Get<T>() => (T)value;
    }

    public class PlayerInput : Behaviour
    {
        [SerializeField] public InputActionAsset actions;

        /// <summary>
        /// Sends On&lt;Action&gt; to the components of this object when the action's map is enabled;
        /// a method that takes an InputValue gets one. A button's release is sent only for a
        /// press-and-release action. Tells whether the action was sent.
        /// </summary>
        internal bool Send(string actionName, object value)
        {
            var action = actions.maps.Where(m => m.enabled).SelectMany(m => m.actions).FirstOrDefault(a => a.name == actionName);
            if (action == null || (value is false && !action.pressAndRelease))
                return action != null;
            foreach (var component in gameObject.GetComponents<MonoBehaviour>())
                Engine.Send(component, "On" + actionName, new InputValue(value));
            return true;
        }
    }

    public class Gamepad
    {
        /// <summary>Null unless the console player was started with --gamepad.</summary>
        public static Gamepad current { get; internal set; }

        public void SetMotorSpeeds(float lowFrequency, float highFrequency) =>
            Console.WriteLine($"[rumble] {lowFrequency:0.##} {highFrequency:0.##}");
    }
}
