/*
 * Drives the tour's input from the host's text commands by writing values straight into the
 * InputActions of the scene's TourInputMouse. Those actions are reached through reflection by
 * field name. Run parses a command's arguments and hands them to Drag, Hold or Key. Those methods
 * set a value, run engine frames through Frames so the tour reads it, and then release it. The
 * pointer position in mouse is shared state kept between commands.
 */
using System;
using System.Linq;
using System.Threading;
using App.Tour;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Host
{
    /// <summary>
    /// The keyboard and mouse: the host's commands reach the input actions that the tour's input
    /// reads, as the input settings bound them (by the fields' names).
    /// </summary>
    internal static class TourInput
    {
        private static Vector2 mouse = new Vector2(960, 540);

        public static void Run(string command, string[] a)
        {
            // Every command needs the scene's tour input, so Run fails before parsing anything if
            // there is none.
            var input = UnityEngine.Object.FindObjectOfType<TourInputMouse>() ?? throw new ArgumentException("no tour input");
            switch (command)
            {
                case "drag":
                    // A missing argument throws IndexOutOfRangeException and a bad number throws
                    // FormatException, both out of Run.
                    Drag(Mouse(input, "leftMouse"), Action(input, "mousePositionReference"), float.Parse(a[0]), float.Parse(a[1]));
                    break;
                case "pan":
                    Drag(Mouse(input, "rightMouse"), Action(input, "mousePositionReference"), float.Parse(a[0]), float.Parse(a[1]));
                    break;
                case "clickat":
                    mouse = new Vector2(float.Parse(a[0]), float.Parse(a[1]));
                    Action(input, "mousePositionReference").Set(mouse);
                    // The pointer is moved before the press, so the click lands at the new
                    // position.
                    Hold(Mouse(input, "leftMouse"), true, 0.05f);
                    break;
                case "hover":
                    mouse = new Vector2(float.Parse(a[0]), float.Parse(a[1]));
                    Action(input, "mousePositionReference").Set(mouse);
                    break;
                case "wheel":
                    // Only the wheel's y carries the amount, and Hold sets it back to zero
                    // afterwards.
                    Hold(Action(input, "mouseWheelReference"), new Vector2(0, float.Parse(a[0])), 0.05f);
                    break;
                case "key":
                    Key(input, a[0], a.Length > 1 ? float.Parse(a[1]) : 0.1f);
                    break;
                default:
                    throw new ArgumentException($"unknown command '{command}' (try: help)");
            }
        }

        private static void Key(TourInputMouse input, string key, float seconds)
        {
            switch (key)
            {
                case "exit":
                    // The exit field holds an array of references, and only the first one is
                    // pressed.
                    Hold(((InputActionReference[]) Field(input, "actionExitTour"))[0].action, true, seconds);
                    break;
                case "rotate-left":
                case "rotate-right":
                    Hold(Action(input, "actionRotationTour"), new Vector2(key.EndsWith("left") ? -1 : 1, 0), seconds);
                    break;
                case "move-up":
                case "move-down":
                case "move-left":
                case "move-right":
                    // Substring(5) drops "move-", so "move-up" gives Vector2.up.
                    var direction = key.Substring(5) switch {"up" => Vector2.up, "down" => Vector2.down, "left" => Vector2.left, _ => Vector2.right};
                    Hold(Action(input, "actionMoveTour"), direction, seconds);
                    break;
                default:
                    throw new ArgumentException($"unknown key '{key}'");
            }
        }

        private static void Drag(InputAction button, InputAction position, float dx, float dy)
        {
            position.Set(mouse);
            button.Set(true);
            // The button is down for two frames before the first move.
            Frames(2);
            for (var i = 1; i <= 10; i++)
            {
                // Ten steps each add a tenth of the delta; with dx = 100 the position reaches
                // mouse.x + 10, + 20 and so on up to + 100.
                position.Set(mouse + new Vector2(dx, dy) * (i / 10f));
                Frames(1);
            }
            // The drag's end becomes the start of the next drag or pan.
            mouse += new Vector2(dx, dy);
            button.Set(false);
        }

        public static void Hold<T>(InputAction action, T value, float seconds) where T : struct
        {
            action.Set(value);
            var end = Time.time + seconds;
            // Runs at least one frame, even for zero seconds; with RunFrame's default step of 1/60
            // s, the default key time of 0.1 s takes about six frames.
            do Frames(1); while (Time.time < end);
            // default(T) releases the action: false for a button, a zero vector for an axis.
            action.Set(default(T));
        }

        private static void Frames(int count)
        {
            for (var i = 0; i < count; i++)
            {
                EngineLoop.RunFrame();
                // Paces frames at about 15 ms of wall-clock time; game time still advances by
                // RunFrame's step alone.
                Thread.Sleep(15);
            }
        }

        internal static InputAction Action(object owner, string field) => ((InputActionReference) Field(owner, field)).action;

        /// <summary>
        /// Two hops: the field holds an object whose own mouseReference field is the reference.
        /// </summary>
        private static InputAction Mouse(TourInputMouse input, string field) => Action(Field(input, field), "mouseReference");

        /// <summary>
        /// An unknown name makes GetField give null, so GetValue throws NullReferenceException.
        /// </summary>
        internal static object Field(object owner, string name) =>
            owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
                .GetValue(owner);
    }
}
