/*
 * Reads and drives the open views for a user-level caller: View picks an active BaseView by class
 * name, Find resolves a target string to one component inside it by object name or by nearby shown
 * text, Describe renders each widget's current state as one line, and Click sends a pointer click.
 * View names match ignoring case, while object names and texts must match exactly. Failures throw
 * ArgumentException whose message suggests a command to try.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UiKit.Base;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// What a user sees of the open views: their texts and widgets, found by the names of their objects.
    /// </summary>
    internal static class Widgets
    {
        public static IEnumerable<BaseView> OpenViews() =>
            UnityEngine.Object.FindObjectsOfType<BaseView>().Where(v => v.gameObject.activeInHierarchy);

        /// <summary>
        /// If several open views share a class name, the first one found is returned.
        /// </summary>
        public static BaseView View(string name) =>
            OpenViews().FirstOrDefault(v => string.Equals(v.GetType().Name, name, StringComparison.OrdinalIgnoreCase))
            ?? throw new ArgumentException($"no open view '{name}' (try: views)");

        /// <summary>
        /// The n-th (TARGET#n, from 0) active component of the type under the view whose object is
        /// named TARGET, or the nearest one around a text TARGET that the view shows.
        /// </summary>
        public static T Find<T>(BaseView view, string target, Func<T, bool> fits = null) where T : Component
        {
            var parts = target.Split('#');
            // 'Ok#1' matches name or text 'Ok' and takes the second hit. Without '#' the index is
            // 0, and a non-numeric suffix makes int.Parse throw.
            var index = parts.Length > 1 ? int.Parse(parts[1]) : 0;
            bool Fits(T c) => c.gameObject.activeInHierarchy && (fits == null || fits(c));
            var named = view.GetComponentsInChildren<T>().Where(c => Fits(c) && c.name == parts[0]);
            // Climbs from each matching text up to the view and takes the first fitting T under
            // the lowest level that has one, so a label resolves to the button around it.
            var aroundText = view.GetComponentsInChildren<TMP_Text>()
                .Where(t => t.gameObject.activeInHierarchy && t.text == parts[0])
                .Select(t => Ancestors(t.transform, view.transform).Select(a => a.GetComponentsInChildren<T>().FirstOrDefault(Fits)).FirstOrDefault(c => c != null))
                .Where(c => c != null);
            // Name matches come first. Distinct drops a component found both ways, so a button
            // named Ok that also shows 'Ok' counts once, and 'Ok#1' then throws.
            var found = named.Concat(aroundText).Distinct().ToList();
            if (index >= found.Count)
                throw new ArgumentException($"no {typeof(T).Name} '{target}' in {view.GetType().Name} (try: show {view.GetType().Name})");
            return found[index];
        }

        /// <summary>
        /// Yields from, then its parents, up to and including to; if to is not above from, it runs
        /// on to the scene root.
        /// </summary>
        private static IEnumerable<Transform> Ancestors(Transform from, Transform to)
        {
            for (var t = from; t != null; t = t.parent)
            {
                yield return t;
                if (t == to) yield break;
            }
        }

        /// <summary>One line per text and widget of the view, with its value.</summary>
        public static IEnumerable<string> Describe(BaseView view)
        {
            // Texts inside input fields are excluded below, since the input line already shows its
            // value.
            var inputTexts = new HashSet<TMP_Text>(view.GetComponentsInChildren<TMP_InputField>().SelectMany(i => i.GetComponentsInChildren<TMP_Text>()));
            // The parent check leaves out components that belong to a view nested inside this one.
            foreach (var component in view.GetComponentsInChildren<Component>().Where(c => c.gameObject.activeInHierarchy && c.GetComponentInParent<BaseView>() == view))
            {
                var line = component switch
                {
                    TMP_InputField input => $"input {input.name} = \"{input.text}\"",
                    TMP_Dropdown dropdown => $"dropdown {dropdown.name} = {dropdown.value} [{string.Join(", ", dropdown.options.Select(o => o.text))}]",
                    Toggle toggle => $"toggle {toggle.name} = {toggle.isOn}",
                    Slider slider => $"slider {slider.name} = {slider.value:0.##}",
                    UnityEngine.Video.VideoPlayer video when video.isPrepared => $"video {video.name}: {(int) video.time} of {(int) video.length} s",
                    UiKit.MinimapMarker.Marker marker => $"marker {marker.name} at {((RectTransform) marker.transform).anchoredPosition} heading {(360f - marker.transform.localRotation.eulerAngles.z) % 360f:0}",
                    Image image when image.type == Image.Type.Filled => $"progress {image.name} = {image.fillAmount:P0}",
                    Button button => $"button {button.name}{(button.interactable ? "" : " (disabled)")}",
                    TMP_Text text when !string.IsNullOrEmpty(text.text) && !inputTexts.Contains(text) => $"text {text.name}: {text.text}",
                    _ => null
                };
                if (line != null) yield return line;
            }
            // A world marker the view draws with its material (the reticle): the picture it shows.
            foreach (var field in view.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Where(f => f.FieldType == typeof(Material)))
                if (field.GetValue(view) is Material material && material.GetTexture(Shader.PropertyToID("_MainTex")) is Texture picture)
                    yield return $"material {field.Name}: {picture.name}";
        }

        public static void Click(Component clickable, Vector2 position = default) =>
            ((IPointerClickHandler) clickable).OnPointerClick(new PointerEventData(EventSystem.current) {position = position});
    }
}
