// Stand-in only: the host's screen and mouse. Runs the frame loop and takes DESIGN.md's commands
// (show, click, hold, hover, leave, type, slide, rclick, key escape, focus, wait, quit), and screen W H (the screen's size).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Reads commands, one a line, until quit or the end of input; then quits as the player does.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            Engine.Frame();
            string line;
            while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
            {
                Execute(line, output);
            }
            Engine.Shutdown();
        }

        public static void Execute(string line, TextWriter output)
        {
            var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#")) return;
            string rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "show":
                    var shown = rest.Length == 0 ? null : Find(rest, output);
                    if (rest.Length == 0 || shown != null) Show(shown, output);
                    return;
                case "wait":
                    Engine.Run(Number(rest));
                    return;
                case "quit":
                    Application.Quit();
                    return;
                case "rclick":
                    Input.PressMouseButton(1);
                    Engine.Frame();
                    return;
                case "key" when rest == "escape":
                    Input.PressKey(KeyCode.Escape);
                    Engine.Frame();
                    return;
                case "focus":
                    Engine.Frame(() => Engine.Focus(rest == "on"));
                    return;
                case "screen":
                    var size = rest.Split(' ');
                    Engine.Frame(() => Screen.SetResolution(int.Parse(size[0]), int.Parse(size[1]), Screen.fullScreenMode));
                    return;
                case "click":
                case "hold":
                case "hover":
                case "leave":
                case "type":
                case "slide":
                    Act(parts[0], rest, output);
                    return;
                default:
                    output.WriteLine($"unknown command: {line}");
                    return;
            }
        }

        private static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        private static void Act(string command, string rest, TextWriter output)
        {
            string targetName = rest;
            string argument = null;
            if (command != "click" && command != "hover" && command != "leave")
            {
                int space = rest.LastIndexOf(' ');
                if (command == "type") space = rest.IndexOf(' ');
                targetName = space < 0 ? rest : rest.Substring(0, space);
                argument = space < 0 ? "" : rest.Substring(space + 1);
            }
            var target = Find(targetName, output);
            if (target == null) return;
            var data = new PointerEventData { button = PointerEventData.InputButton.Left };
            switch (command)
            {
                case "click":
                    Engine.Frame(() =>
                    {
                        EventSystem.PointerDown(target, data);
                        EventSystem.PointerUp(target, data);
                        EventSystem.PointerClick(target, data);
                    });
                    break;
                case "hold":
                    Engine.Frame(() => EventSystem.PointerDown(target, data));
                    Engine.Run(Number(argument));
                    Engine.Frame(() => EventSystem.PointerUp(target, data));
                    break;
                case "hover":
                    Engine.Frame(() => EventSystem.PointerEnter(target, data));
                    break;
                case "leave":
                    Engine.Frame(() => EventSystem.PointerExit(target, data));
                    break;
                case "type":
                    Engine.Frame(() => target.GetComponent<TMP_InputField>().text = argument);
                    break;
                case "slide":
                    Engine.Frame(() => target.GetComponent<Slider>().value = Number(argument));
                    break;
            }
        }

        private static string Plain(string name) => name.EndsWith("(Clone)") ? name.Substring(0, name.Length - 7) : name;

        /// <summary>The first active object whose name, or path of names, ends in the target.</summary>
        public static GameObject Find(string target, TextWriter output = null)
        {
            var names = target.Split('/');
            var found = Ordered().FirstOrDefault(go => go.activeInHierarchy && Matches(go.transform, names));
            if (found == null) output?.WriteLine($"not found: {target}");
            return found;
        }

        private static bool Matches(Transform t, string[] names)
        {
            if (names[^1] != t.gameObject.name && names[^1] != Plain(t.gameObject.name)) return false;
            int i = names.Length - 2;
            for (var p = t.parent; p != null && i >= 0; p = p.parent)
            {
                if (names[i] == p.gameObject.name || names[i] == Plain(p.gameObject.name)) i--;
            }
            return i < 0;
        }

        private static IEnumerable<GameObject> Ordered() =>
            Engine.SceneObjects().Where(go => go.transform.parent == null)
                .SelectMany(go => go.transform.Hierarchy()).Select(t => t.gameObject);

        private static string Path(Transform t) => t.parent == null ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name;

        /// <summary>Prints every active object that shows something: text, button, toggle, slider, sprite, playing audio, an animator away from its default state, a shown skeleton's skin, a volume's saturation, a forced camera ratio.</summary>
        public static void Show(GameObject root, TextWriter output)
        {
            var objects = root == null ? Ordered() : root.transform.Hierarchy().Select(t => t.gameObject);
            foreach (var go in objects.Where(go => go.activeInHierarchy && go.transform.GetComponentsInParent<CanvasGroup>(true).All(g => g.alpha > 0f)))
            {
                var shown = new List<string>();
                foreach (var c in go._components.Where(c => !(c is Behaviour b && !b.enabled) && !(c is Renderer r && !r.enabled) && !(c is Graphic g && g.color.a <= 0f)))
                {
                    switch (c)
                    {
                        case TMP_Text text:
                            shown.Add($"\"{text.text}\"");
                            break;
                        case Text text:
                            shown.Add($"\"{text.text}\"");
                            break;
                        case TMP_InputField field:
                            shown.Add($"input \"{field.text}\"");
                            break;
                        case Button button:
                            shown.Add(button.IsInteractable() ? "[button]" : "[button disabled]");
                            break;
                        case Toggle toggle:
                            shown.Add($"[toggle {(toggle.isOn ? "on" : "off")}{(toggle.IsInteractable() ? "" : " disabled")}]");
                            break;
                        case Slider slider:
                            shown.Add($"[slider {slider.value.ToString("0.###", CultureInfo.InvariantCulture)}]");
                            break;
                        case Image image when image.sprite != null:
                            shown.Add($"<{image.sprite.name}>");
                            break;
                        case SpriteRenderer sprite when sprite.sprite != null:
                            shown.Add($"<{sprite.sprite.name}>");
                            break;
                        case AudioSource audio when audio.isPlaying && audio.clip != null:
                            shown.Add($"playing {audio.clip.name}");
                            break;
                        case Animator animator when animator.runtimeAnimatorController is AnimatorController controller && animator.currentState != controller.defaultState:
                            shown.Add($"({animator.currentState})");
                            break;
                        case Spine.Unity.SkeletonMecanim skeleton when skeleton.Skeleton.Skin != null && skeleton.GetComponent<MeshRenderer>() is { enabled: true }:
                            shown.Add($"[skin {skeleton.Skeleton.Skin}]");
                            break;
                        case Rendering.Volume volume when volume.profile != null && volume.profile.TryGet(out Rendering.Universal.ColorAdjustments colors):
                            shown.Add($"[saturation {colors.saturation.value.ToString(CultureInfo.InvariantCulture)}]");
                            break;
                        case AutoLetterbox.ForceCameraRatio ratio:
                            shown.Add($"[ratio {ratio.ratio.x}:{ratio.ratio.y}]");
                            break;
                    }
                }
                if (shown.Count > 0) output.WriteLine($"{Path(go.transform)}: {string.Join(" ", shown)}");
            }
        }
    }
}
