using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Turns typed lines into a frame's touches and keys, as a player's finger would: tap, press,
    /// drag, key, tilt, wait, show and prefs. A mistyped line or a name with no active object says so
    /// and runs no frame.
    /// </summary>
    public static class Commands
    {
        public static bool Run(string line)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            string rest = string.Join(" ", words.Skip(1));
            string name = string.Join(" ", words.Skip(1).Take(words.Length - 2));
            float number;
            bool lastIsNumber = float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            switch (words[0].ToLowerInvariant())
            {
                case "tap": if (words.Length > 1) return Tap(rest); break;
                case "press": if (words.Length > 2 && lastIsNumber && number >= 2) return Press(name, (int)number); break;
                case "drag": if (words.Length > 2 && lastIsNumber) return Drag(name, number); break;
                case "key": if (rest.ToLowerInvariant() == "escape") { Key(KeyCode.Escape); return true; } break;
                case "tilt": if (words.Length == 2 && lastIsNumber) { Engine.Acceleration = new Vector3(number, 0, 0); return true; } break;
                case "wait": if (words.Length == 2 && lastIsNumber && number >= 1) { Wait((int)number); return true; } break;
                case "show": if (words.Length == 1) { Show(); return true; } break;
                case "prefs": if (words.Length == 1) { Prefs(); return true; } break;
            }
            Console.WriteLine("unknown command: " + line.Trim()
                + " (tap NAME, press NAME FRAMES, drag NAME PIXELS, key escape, tilt X, wait FRAMES, show, prefs)");
            return false;
        }

        public static void Wait(int frames)
        {
            for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.Step();
        }

        public static void Key(KeyCode key)
        {
            Engine.KeysDown.Add(key);
            Wait(1);
        }

        /// <summary>A touch that begins on the named object and ends there on the next frame.</summary>
        public static bool Tap(string name) { return Press(name, 2); }

        /// <summary>A touch held on the named object for the given number of frames.</summary>
        public static bool Press(string name, int frames)
        {
            Vector2 p;
            if (!Locate(name, out p)) return false;
            for (int i = 0; i < frames && !Engine.QuitRequested; i++)
            {
                TouchPhase phase = i == 0 ? TouchPhase.Began : i == frames - 1 ? TouchPhase.Ended : TouchPhase.Stationary;
                Engine.Touches.Add(new Touch { position = p, phase = phase });
                Engine.Step();
            }
            return true;
        }

        /// <summary>A touch that begins on the named object and moves sideways in steps of at most 10 pixels.</summary>
        public static bool Drag(string name, float pixels)
        {
            Vector2 p;
            if (!Locate(name, out p)) return false;
            int steps = Math.Max(1, (int)Math.Ceiling(Math.Abs(pixels) / 10f));
            Vector2 step = new Vector2(pixels / steps, 0);
            Engine.Touches.Add(new Touch { position = p, phase = TouchPhase.Began });
            Engine.Step();
            for (int i = 0; i < steps && !Engine.QuitRequested; i++)
            {
                p += step;
                Engine.Touches.Add(new Touch { position = p, deltaPosition = step, phase = TouchPhase.Moved });
                Engine.Axes["Mouse X"] = step.x * 0.1f;
                Engine.Step();
            }
            Engine.Touches.Add(new Touch { position = p, phase = TouchPhase.Ended });
            Wait(1);
            return true;
        }

        /// <summary>Where the named active object is on the screen, seen through the GUI Camera.</summary>
        static bool Locate(string name, out Vector2 point)
        {
            point = new Vector2(0, 0);
            GameObject target = GameObject.Find(name);
            Camera cam = Camera.allCameras.FirstOrDefault(c => c.name == "GUI Camera");
            if (target == null || cam == null)
            {
                Console.WriteLine(target == null ? "no active object named " + name : "no GUI Camera in this scene");
                return false;
            }
            BoxCollider box = target.GetComponent<BoxCollider>();
            point = cam.WorldToScreenPoint(box != null ? target.transform.TransformPoint(box.center) : target.transform.position);
            return true;
        }

        /// <summary>The scene's name and every visible label.</summary>
        public static void Show()
        {
            Console.WriteLine("scene " + Application.loadedLevelName);
            foreach (GameObject go in Engine.SceneObjects)
            {
                TextMesh text = go.GetComponent<TextMesh>();
                if (text != null && go.activeInHierarchy) Console.WriteLine("  " + go.name + ": " + text.text);
            }
        }

        public static void Prefs()
        {
            foreach (KeyValuePair<string, string> kv in Engine.Prefs.OrderBy(kv => kv.Key, StringComparer.Ordinal))
                Console.WriteLine("  " + kv.Key + " = " + kv.Value);
        }
    }
}
