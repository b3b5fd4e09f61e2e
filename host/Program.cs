/*
 * Runs the engine on the main thread and feeds it text commands that a background thread reads
 * from the console. Each command is split into words and dispatched by Run to widget, reflection,
 * headset or tour handlers. Settle then keeps running frames and prints the lines of state that
 * appeared or vanished. State is a list of text lines built by Snapshot; shown holds the last
 * printed list, and PrintChanges diffs against it, so the output shows only what changed since the
 * last print.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using TMPro;
using UiKit.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The engine player's part: builds the scene, runs the frame loop and carries out the user's
    /// typed commands between frames, printing what each one changed.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Only the reader thread adds to this and only the main loop takes from it, so commands
        /// run between frames on the engine's thread.
        /// </summary>
        private static readonly BlockingCollection<string> Commands = new BlockingCollection<string>();

        private static int Main(string[] args)
        {
            UnityEngine.Debug.Quiet = !args.Contains("--verbose");
            EngineLoop.Install();
            UnityEngine.XR.Headset.Switch(args.Contains("--headset"));
            Application.urlOpened += url => Console.WriteLine("browser opens " + url);
            if (args.Contains("--scene=performance")) Scene.BuildPerformance();
            else Scene.Build();
            new Thread(ReadCommands) {IsBackground = true}.Start();
            Settle(4000);
            Console.WriteLine("ready (type help)");
            while (Application.ExitCode == null)
            {
                // The 15 ms wait keeps frames running while no command arrives; at most one
                // command runs before each frame.
                if (Commands.TryTake(out var line, 15))
                    Execute(line);
                EngineLoop.RunFrame();
            }
            return Application.ExitCode.Value;
        }

        private static void ReadCommands()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                Commands.Add(line);
            // When input ends, quit is queued, so input piped in from a script ends the run after
            // its last line.
            Commands.Add("quit");
        }

        private static void Execute(string line)
        {
            // Strips a trailing comment, which is # standing alone or followed by whitespace, at
            // the start of the line or after whitespace. 'click Menu Play # start' loses ' #
            // start', while 'click Menu Button#2' keeps its #2 index.
            line = System.Text.RegularExpressions.Regex.Replace(line, @"(^|\s)#(\s.*)?$", "");
            // Words split on whitespace, but a quoted stretch stays inside one word and its quotes
            // are dropped: 'type Search Box "big room"' gives type, Search, Box and big room.
            var words = System.Text.RegularExpressions.Regex.Matches(line, "(\"[^\"]*\"|\\S)+").Select(m => m.Value.Replace("\"", "")).ToArray();
            if (words.Length == 0) return;
            // Prints what changed while the main loop ran idle frames, so the output after the
            // command shows only that command's effects.
            PrintChanges();
            try
            {
                Run(words[0].ToLowerInvariant(), words.Skip(1).ToArray());
            }
            catch (Exception e)
            {
                // Handlers that Call invokes by reflection throw wrapped in
                // TargetInvocationException, and the inner exception is the real error.
                var error = e is TargetInvocationException ? e.InnerException : e;
                // Quiet mode, the default without --verbose, prints only the message. A failed
                // command skips Settle.
                Console.WriteLine("? " + (UnityEngine.Debug.Quiet ? error.Message : error.ToString()));
                return;
            }
            Settle(1000);
        }

        private static void Run(string command, string[] a)
        {
            switch (command)
            {
                case "help":
                    Console.WriteLine(Help);
                    break;
                case "views":
                    foreach (var view in Widgets.OpenViews()) Console.WriteLine(view.GetType().Name);
                    break;
                case "show":
                    foreach (var text in Widgets.Describe(Widgets.View(a[0]))) Console.WriteLine(text);
                    break;
                case "click":
                    Widgets.Click(Widgets.Find<Component>(Widgets.View(a[0]), a[1], c => c is UnityEngine.EventSystems.IPointerClickHandler),
                        a.Length > 3 ? new Vector2(float.Parse(a[2]), float.Parse(a[3])) : Vector2.zero);
                    break;
                case "type":
                    // All words after the input's name are joined with single spaces, so a run of
                    // spaces in unquoted text collapses to one.
                    Widgets.Find<TMP_InputField>(Widgets.View(a[0]), a[1]).text = string.Join(' ', a.Skip(2));
                    break;
                case "submit":
                    var input = Widgets.Find<TMP_InputField>(Widgets.View(a[0]), a[1]);
                    input.onSubmit.Invoke(input.text);
                    input.onEndEdit.Invoke(input.text);
                    break;
                case "set":
                    Set(Widgets.View(a[0]), a[1], a[2]);
                    break;
                case "call":
                    Call(a[0], a[1], a.Skip(2).ToArray());
                    break;
                case "tree":
                    Tree(Widgets.View(a[0]).transform, "");
                    break;
                case "wait":
                    Settle((int) (float.Parse(a[0]) * 1000));
                    break;
                case "quit":
                    Application.Quit(0);
                    break;
                // Headset commands are checked before the default case, so any word not matched
                // here or above goes to TourInput.Run.
                case var vr when Headset.Commands.Contains(vr):
                    Headset.Run(command, a);
                    break;
                default:
                    TourInput.Run(command, a);
                    break;
            }
        }

        private static void Set(Component view, string name, string value)
        {
            // Takes the first Selectable in the view whose object is active and named exactly as
            // given. A Button found this way reaches the default case and throws.
            var widget = view.GetComponentsInChildren<Selectable>().FirstOrDefault(w => w.gameObject.activeInHierarchy && w.name == name)
                         ?? throw new ArgumentException($"no toggle, slider or dropdown '{name}'");
            switch (widget)
            {
                case Toggle toggle:
                    toggle.isOn = bool.Parse(value);
                    break;
                case Slider slider:
                    slider.value = float.Parse(value);
                    break;
                case TMP_Dropdown dropdown:
                    // A value that parses as an integer is always taken as an index. Otherwise the
                    // first option with that exact text is chosen, and FindIndex gives -1 when no
                    // option has it.
                    dropdown.value = int.TryParse(value, out var index) ? index : dropdown.options.FindIndex(o => o.text == value);
                    break;
                default:
                    throw new ArgumentException($"'{name}' is a {widget.GetType().Name}");
            }
        }

        /// <summary>
        /// A public handler of the view, or of an object in it (VIEW:TARGET), as the inspector wires
        /// one to a button.
        /// </summary>
        private static void Call(string where, string name, string[] args)
        {
            var parts = where.Split(':', 2);
            var view = (Component) Widgets.OpenViews().FirstOrDefault(v => v.GetType().Name == parts[0])
                       ?? UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b.GetType().Name == parts[0])
                       ?? throw new ArgumentException($"no open view or scene object '{parts[0]}' (try: views)");
            // 'Open<SettingsView>' splits into Open, SettingsView and an empty string, so a length
            // above one marks a generic call.
            var generic = name.Split('<', '>');
            // A method matches by name, argument count and whether it is generic. For a generic
            // call, the type argument is the first type of that name in BaseView's assembly. Among
            // overloads, the first match wins.
            Func<Component, MethodInfo> method = c => c.GetType().GetMethods()
                .Where(m => m.Name == generic[0] && m.GetParameters().Length == args.Length && m.IsGenericMethodDefinition == generic.Length > 1)
                .Select(m => generic.Length > 1 ? m.MakeGenericMethod(typeof(BaseView).Assembly.GetTypes().First(t => t.Name == generic[1])) : m)
                .FirstOrDefault();
            // With a target, the first part must be a BaseView, and the component is found there
            // by TARGET among those that have a matching method.
            var target = parts.Length == 1 ? view : Widgets.Find<Component>((BaseView) view, parts[1], c => method(c) != null);
            var handler = method(target) ?? throw new ArgumentException($"{target.GetType().Name} has no public {name} taking {args.Length} arguments");
            // Each argument string is converted to its parameter's type: 'call Settings SetVolume
            // 40' passes the int 40 to SetVolume(int). A type that Convert.ChangeType can't reach
            // from a string makes the call throw, and Execute prints the error.
            handler.Invoke(target, handler.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType)).ToArray());
        }

        private static void Tree(Transform t, string indent)
        {
            // Skip(1) drops the first component, which is the object's Transform. An object hidden
            // only by an inactive parent gets no (inactive) mark.
            Console.WriteLine(indent + t.name + (t.gameObject.activeSelf ? "" : " (inactive)") + " [" + string.Join(",", t.GetComponents<Component>().Skip(1).Select(c => c.GetType().Name)) + "]");
            foreach (Transform child in t) Tree(child, indent + "  ");
        }

        /// <summary>
        /// Runs frames for a while, so requests and animations started by a command finish, printing
        /// what changes as it changes (a short-lived change, such as the refused cross, shows too).
        /// </summary>
        private static void Settle(int milliseconds)
        {
            var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            // look starts at MinValue so the first frame already prints. Later prints come at most
            // every 250 ms, and a last one at the end catches changes from the final frames.
            var look = DateTime.MinValue;
            while (DateTime.UtcNow < end && Application.ExitCode == null)
            {
                EngineLoop.RunFrame();
                if (DateTime.UtcNow >= look)
                {
                    PrintChanges();
                    look = DateTime.UtcNow.AddMilliseconds(250);
                }
                Thread.Sleep(15);
            }
            PrintChanges();
        }

        private static void PrintChanges()
        {
            var now = Snapshot();
            Print(now, shown);
            shown = now;
        }

        /// <summary>
        /// The lines last printed. The list starts empty, so the first print lists every line with
        /// +.
        /// </summary>
        private static List<string> shown = new List<string>();

        /// <summary>
        /// Each view contributes a line with its type name alone, then one 'Type: text' line for
        /// each item Describe gives. Lines for playing sounds, backgrounds, cam boxes, active
        /// cameras and the headset follow.
        /// </summary>
        private static List<string> Snapshot() =>
            Widgets.OpenViews().SelectMany(v => Widgets.Describe(v).Prepend("").Select(line => v.GetType().Name + (line == "" ? "" : ": " + line)))
                .Concat(UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => $"sound: {s.clip.name}, volume {s.volume:0.##} (all sound {AudioListener.volume:0.##})"))
                .Concat(UnityEngine.Object.FindObjectsOfType<App.Violation.CamBox>().Select(box => $"background: {(box.IsCubemapReady ? "cubemap" : "none")}, black {box.Black:0.#}, alpha {box.Alpha:0.#}"))
                .Concat(UnityEngine.Object.FindObjectsOfType<UiKit.CamBox.CamBoxView>().Select(box => box.GetComponent<Renderer>().material)
                    .Select(m => $"cam box: black {m.GetFloat("_black"):0.#}, alpha {m.GetFloat("_alpha"):0.#}"))
                .Concat(UnityEngine.Object.FindObjectsOfType<UiKit.Utils.CameraMarker>().Where(m => m.Camera != null && m.Camera.gameObject.activeInHierarchy).Select(m => Camera(m.Camera.transform)))
                .Concat(Headset.State())
                .ToList();

        /// <summary>Where the view is: position, heading (0 along +z, clockwise) and pitch (up positive).</summary>
        public static string Camera(Transform camera)
        {
            // For a head tilted 30 degrees up, eulerAngles.x is 330, DeltaAngle(0, 330) is -30,
            // and the negation prints pitch 30. An x of 20 prints pitch -20, which is down.
            var angles = camera.rotation.eulerAngles;
            return $"camera: at ({camera.position.x:0.0}, {camera.position.y:0.0}, {camera.position.z:0.0}) heading {(int) Math.Round(angles.y)} pitch {(int) Math.Round(-Mathf.DeltaAngle(0f, angles.x))}";
        }

        private static void Print(List<string> after, List<string> before)
        {
            foreach (var line in Minus(before, after)) Console.WriteLine("- " + line);
            foreach (var line in Minus(after, before)) Console.WriteLine("+ " + line);
        }

        /// <summary>The lines of a not in b, counting repeats (two badges may show the same button).</summary>
        private static IEnumerable<string> Minus(List<string> a, List<string> b)
        {
            // Each line of a removes one copy from rest: a = OK, OK, Back and b = OK, Back leave
            // OK. ToList makes the result eager, so the lambda's removals run only once.
            var rest = b.ToList();
            return a.Where(line => !rest.Remove(line)).ToList();
        }

        private const string Help = @"views                          the open views
show VIEW                      a view's texts and widgets
click VIEW BUTTON[#n] [X Y]    click a button (or anything clickable), by its name or the text on it (the n-th such,
                               from 0), at screen pixel X Y (the minimap's image: its 300 px square at the bottom right)
type VIEW INPUT TEXT...        type into an input field
submit VIEW INPUT              submit an input field (Enter)
set VIEW WIDGET VALUE          set a toggle (true/false), slider (number) or dropdown (index or text)
call VIEW[:TARGET] METHOD[<VIEWTYPE>] [ARGS...]
                               call a public handler of the view (or of a scene object, e.g. the
                               XR helper 'test'), or of the object in it named or showing TARGET,
                               as a button or context menu wired in the inspector does
wait SECONDS                   let time pass
drag DX DY                     in a tour: drag with the left mouse button to look around
pan DX DY                      in a tour: drag with the right mouse button
clickat X Y                    in a tour: click the screen at pixel X Y (1920x1080, from the bottom left)
hover X Y                      in a tour: move the mouse there
wheel D                        in a tour: turn the mouse wheel
key NAME [SECONDS]             in a tour: hold a key (exit, move-up/down/left/right, rotate-left/right)
headset on|off                 switch the headset on or off (or start with --headset)
look HEADING PITCH             turn the head (degrees: heading clockwise from +z, pitch up)
aim left|right HEADING PITCH   aim a hand
trigger left|right [SECONDS]   press a hand's trigger
stick left|right X Y [SECONDS] push a hand's stick (-1..1; the left one moves, the right one turns)
minimap left|right down|up     press or release a hand's minimap button
quit                           quit";
    }
}
