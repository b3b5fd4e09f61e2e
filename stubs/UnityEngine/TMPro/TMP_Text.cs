// Stand-in for TextMesh Pro text: holds the text and its style; nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles
    {
        Normal = 0,
        Bold = 1,
        Italic = 2
    }

    public enum TextAlignmentOptions
    {
        Left = 513,
        Center = 514,
        Right = 516
    }

    public class TMP_FontAsset : ScriptableObject
    {
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = "";
        [SerializeField] private TMP_FontAsset m_fontAsset;
        [SerializeField] private float m_fontSize = 36f;
        [SerializeField] private FontStyles m_fontStyle;
        [SerializeField] private TextAlignmentOptions m_textAlignment = TextAlignmentOptions.Left;
        [SerializeField] private Color32 m_outlineColor = new Color32(0, 0, 0, 255);
        [SerializeField] private float m_outlineWidth;
        private Material m_fontMaterial;

        public virtual string text
        {
            get => m_text;
            set => m_text = value;
        }

        public TMP_FontAsset font
        {
            get => m_fontAsset;
            set => m_fontAsset = value;
        }

        public float fontSize
        {
            get => m_fontSize;
            set => m_fontSize = value;
        }

        public FontStyles fontStyle
        {
            get => m_fontStyle;
            set => m_fontStyle = value;
        }

        public TextAlignmentOptions alignment
        {
            get => m_textAlignment;
            set => m_textAlignment = value;
        }

        public Color32 outlineColor
        {
            get => m_outlineColor;
            set => m_outlineColor = value;
        }

        public float outlineWidth
        {
            get => m_outlineWidth;
            // Only the field changes, unlike TMP, whose setter also writes the width into the font
            // material's outline property.
            set => m_outlineWidth = value;
        }

        /// <summary>The text's own copy of its font material, made when first read.</summary>
        public Material fontMaterial => m_fontMaterial ??= new Material(Shader.Find("TextMeshPro/Distance Field"));
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
