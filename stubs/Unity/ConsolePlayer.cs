// Stand-in for the Unity player (not Unity): runs the first scene, then reads typed commands, one a
// line, and runs at least one frame after each. See README.md for the commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class ConsolePlayer
    {
        /// <summary>Starts the scene and plays the commands from input until it ends or the game quits.</summary>
        public static void Run(string firstScene, TextReader input, string[] args)
        {
            Boot(firstScene, args.Contains("--gamepad"));
            string line;
            while (!Engine.Quitting && (line = input.ReadLine()) != null)
                Execute(line);
            if (!Engine.Quitting)
                Application.Quit();
        }

        /// <summary>Loads the scene and runs half a second of start-up before the first command.</summary>
        public static void Boot(string firstScene, bool gamepad)
        {
            Gamepad.current = gamepad ? new Gamepad() : null;
            SceneManager.LoadScene(firstScene);
            SceneManager.LoadPending();
            Execute("wait 0.5");
        }

        public static void Execute(string line)
        {
            var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
            var frames = 1;
            switch (words[0])
            {
                case "wait":
                    // Here a waited second is always 60 frames, rounded and at least one, so 0.5
                    // gives 30; the Unity player has no fixed frame count per second.
                    frames = Math.Max(1, (int)Math.Round(Number(1) * 60));
                    break;
                case "press":
                case "release":
                    Send(words[1], words[0] == "press");
                    break;
                case "move":
                    Send("Move", new Vector2(Number(1), Number(2)));
                    break;
                case "navigate":
                    Send("Navigate", new Vector2(Number(1), Number(2)));
                    break;
                case "click":
                    var button = Active<Button>(words[1]);
                    button?.GetComponents<ISubmitHandler>().ToList().ForEach(h => h.OnSubmit(new BaseEventData(EventSystem.current)));
                    break;
                case "slide":
                    var slider = Active<Slider>(words[1]);
                    if (slider)
                        slider.value = Number(2);
                    break;
                case "type":
                    var field = Active<TMP_InputField>(words[1]);
                    if (field)
                    {
                        field.text = words.Length > 2 ? words[2] : "";
                        field.onEndEdit.Invoke(field.text);
                    }
                    break;
                case "show":
                    Engine.All().ToList().ForEach(Show);
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine($"[player] unknown command: {line}");
                    break;
            }
            for (var i = 0; i < frames && !Engine.Quitting; i++)
                Engine.Frame();
        }

        static void Send(string action, object value)
        {
            var sent = Engine.All().Select(go => go.GetComponent<PlayerInput>()).Where(p => p).ToList().Count(p => p.Send(action, value));
            if (sent == 0)
                Console.WriteLine($"[player] {action} is not in an enabled action map");
        }

        static T Active<T>(string name) where T : Component
        {
            var found = Engine.All().Where(go => go.name == name && go.activeInHierarchy).Select(go => go.GetComponent<T>()).FirstOrDefault(c => c);
            if (!found)
                Console.WriteLine($"[player] no active {typeof(T).Name} named {name}");
            return found;
        }

        static void Show(GameObject go)
        {
            var depth = 0;
            for (var t = go.transform.parent; t != null; t = t.parent)
                depth++;
            var text = go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<TMP_InputField>()?.text;
            var details = (text == null ? "" : $" \"{text}\"")
                + (go.GetComponent<Slider>() is { } slider ? $" value={slider.value:0.##}" : "")
                + (go.GetComponent<Toggle>() is { } toggle ? (toggle.isOn ? " [x]" : " [ ]") : "")
                + (go.GetComponent<SpriteRenderer>() ? $" at {(Vector2)go.transform.position}" : "");
            Console.WriteLine(new string(' ', depth * 2) + go.name + details);
        }
    }
}
