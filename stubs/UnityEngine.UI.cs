// Stand-in for Unity's UI package (UnityEngine.UI): only the members the project calls. Setting a
// Slider's value or a Toggle's isOn fires onValueChanged; a Graphic whose text changed is rebuilt
// by the frame loop into its VertexHelper.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        public readonly List<UIVertex> vertices = new List<UIVertex>();
        public void Clear() => vertices.Clear();
        public void AddUIVertexQuad(UIVertex[] verts) => vertices.AddRange(verts);
    }

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public readonly VertexHelper mesh = new VertexHelper();
        internal bool dirty = true;
        public RectTransform rectTransform => transform;
        /// <summary>
        /// Fixed at 1 here, whereas Unity's Text derives it from its canvas.
        /// </summary>
        public float pixelsPerUnit => 1;
        public Vector2 PixelAdjustPoint(Vector2 point) => point;
        public void SetVerticesDirty() => dirty = true;

        protected virtual void UpdateGeometry()
        {
            dirty = false;
            OnPopulateMesh(mesh);
        }

        internal void Rebuild() => UpdateGeometry();

        protected virtual void OnPopulateMesh(VertexHelper toFill) => toFill.Clear();
    }

    public class Image : Graphic
    {
    }

    public class Text : Graphic
    {
        protected string m_Text = string.Empty;
        protected bool m_DisableFontTextureRebuiltCallback;
        public Font font = new Font();
        public int fontSize = 14;
        public TextAnchor alignment;
        public bool supportRichText = true;
        TextGenerator m_TextCache, m_LayoutCache;
        public TextGenerator cachedTextGenerator => m_TextCache ??= new TextGenerator();
        public TextGenerator cachedTextGeneratorForLayout => m_LayoutCache ??= new TextGenerator();

        public virtual string text
        {
            get => m_Text;
            set
            {
                if (m_Text != value)
                {
                    m_Text = value;
                    SetVerticesDirty();
                }
            }
        }

        public virtual float preferredHeight =>
            cachedTextGeneratorForLayout.GetPreferredHeight(m_Text, GetGenerationSettings(new Vector2(rectTransform.rect.size.x, 0))) / pixelsPerUnit;

        public TextGenerationSettings GetGenerationSettings(Vector2 extents) => new TextGenerationSettings
        {
            fontSize = fontSize, textAnchor = alignment, generationExtents = extents, pivot = rectTransform.pivot, richText = supportRichText
        };

        public static Vector2 GetTextAnchorPivot(TextAnchor anchor) => new Vector2((int)anchor % 3 * 0.5f, 1 - (int)anchor / 3 * 0.5f);

        /// <summary>The lines as the last layout broke them.</summary>
        internal IEnumerable<string> Lines()
        {
            var lines = cachedTextGenerator.lines;
            string s = cachedTextGenerator.text;
            for (int l = 0; l < lines.Count; l++)
            {
                int start = lines[l].startCharIdx, end = l + 1 < lines.Count ? lines[l + 1].startCharIdx : s.Length;
                yield return s.Substring(start, end - start).TrimEnd(' ', '\n');
            }
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
            cachedTextGenerator.Populate(m_Text, GetGenerationSettings(rectTransform.rect.size));
            var verts = cachedTextGenerator.verts;
            for (int i = 0; i + 4 < verts.Count; i += 4)
            {
                toFill.AddUIVertexQuad(verts.GetRange(i, 4).ToArray());
            }
        }
    }

    public struct Navigation
    {
        public enum Mode
        {
            None = 0, Automatic = 3
        }

        public Mode mode;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Navigation navigation = new Navigation { mode = Navigation.Mode.Automatic };
    }

    public class Button : Selectable
    {
        public readonly UnityEvent onClick = new UnityEvent();
    }

    /// <summary>A control with a value; setting a new one fires onValueChanged.</summary>
    public class Selectable<T> : Selectable
    {
        protected T m_Value;
        public readonly UnityEvent<T> onValueChanged = new UnityEvent<T>();

        protected void Set(T value)
        {
            if (!Equals(m_Value, value))
            {
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Toggle : Selectable<bool>
    {
        public bool isOn { get => m_Value; set => Set(value); }
    }

    public class Slider : Selectable<float>
    {
        /// <summary>
        /// There is no clamping here, unlike Unity's Slider, which keeps value between minValue and
        /// maxValue (0 to 1 by default); so setting 2 keeps 2.
        /// </summary>
        public float value { get => m_Value; set => Set(value); }
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// A plain field: assigning text fires no event here, unlike Unity's InputField, whose text
        /// setter invokes onValueChanged.
        /// </summary>
        public string text = string.Empty;
    }
}
