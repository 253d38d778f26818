// Stand-in for Unity's Input System package (not Unity): a PlayerInput holding action maps, whose
// actions the console player sends as "Send Messages" does (a disabled map cancels its actions in
// progress), and a gamepad whose motors print.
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
        /// <summary>
        /// The value of the action in progress: a Vector2 that is not zero, or a press-and-release
        /// button's press.
        /// </summary>
        internal object held;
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

        /// <summary>As the Input System does, cancels the map's actions in progress.</summary>
        public void Disable()
        {
            enabled = false;
            foreach (var action in actions.Where(a => a.held != null))
                PlayerInput.Cancel(this, action);
        }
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
            if (action != null)
                Deliver(action, value);
            return action != null;
        }

        void Deliver(InputAction action, object value)
        {
            if (value is false && !action.pressAndRelease)
                return;
            action.held = value is true && action.pressAndRelease || value is Vector2 v && v != Vector2.zero ? value : null;
            foreach (var component in gameObject.GetComponents<MonoBehaviour>())
                Engine.Send(component, "On" + action.name, new InputValue(value));
        }

        /// <summary>
        /// Sends a canceled action, as "Send Messages" does, to the PlayerInputs that hold its map:
        /// a Vector2's zero, a button's release.
        /// </summary>
        internal static void Cancel(InputActionMap map, InputAction action)
        {
            var cancel = action.held is Vector2 ? (object)Vector2.zero : false;
            foreach (var player in Engine.All().Select(go => go.GetComponent<PlayerInput>()).Where(p => p && p.actions.maps.Contains(map)).ToList())
                player.Deliver(action, cancel);
            action.held = null;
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
